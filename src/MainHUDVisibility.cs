/*
 * Keeps one HUD object alive across scene loads and shows its HUD parts only in map or episode
 * scenes. Awake destroys any duplicate; the first one kept stays loaded and re-checks the active
 * scene each time it changes.
 */
using Teldavia;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainHUDVisibility : TeldaviaBehaviour {

    [SerializeField] GameObject[] _hudObjs;

    void Awake() {
        // A newly loaded copy that is not the instance FindObjectOfType returns destroys itself,
        // so only one subscribes to scene changes.
        if (FindObjectOfType<MainHUDVisibility>().GetInstanceID() != GetInstanceID()) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        }

    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1) {
        // The object is switched off while the parts change and on again afterwards, so components
        // under it go through OnDisable and OnEnable.
        gameObject.SetActive(false);
        var activeScene = SceneManager.GetActiveScene();

        bool setActive = Helper.isMap(activeScene) || Helper.isEpisode(activeScene);

        for (int i = 0; i < _hudObjs.Length; i++) {
            _hudObjs[i].SetActive(setActive);
        }

        gameObject.SetActive(true);
    }
}
