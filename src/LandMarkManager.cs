/*
 * Shows a marker where the player was sent and hides it on arrival. It does this by subscribing to
 * the player's start-move and reach-destination events while enabled.
 */
using Teldavia;
using UnityEngine;

public class LandMarkManager : TeldaviaBehaviour {

    private static LandMarkManager _instance;
    [SerializeField]
    private Transform _moveMark;

    protected bool _isLoadingNewScene = false;

    public static LandMarkManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<LandMarkManager>();
            }
            return LandMarkManager._instance;
            
        }
    }

    void OnEnable() {
        PlayerController.instance.OnReachDestination.AddListener(RemoveMarks);
        PlayerController.instance.OnStartMove.AddListener(SetMoveMark);
        SceneLoader.Instance.BeforeLoadScene += OnBeforeSceneLoad;
    }

    void OnBeforeSceneLoad()
    {
        _isLoadingNewScene = true;
        // Before a scene change it drops every subscription at once and sets the loading flag, so
        // OnDisable skips its own cleanup.
        SceneLoader.Instance.BeforeLoadScene-= OnBeforeSceneLoad;
        PlayerController.instance.OnReachDestination.RemoveListener(RemoveMarks);
        PlayerController.instance.OnStartMove.RemoveListener(SetMoveMark);
    }

    void OnDisable()
    {
        if (isApplicationQuitting || _isLoadingNewScene) return;

        PlayerController.instance.OnReachDestination.RemoveListener(RemoveMarks);
        PlayerController.instance.OnStartMove.RemoveListener(SetMoveMark);
        SceneLoader.Instance.BeforeLoadScene -= OnBeforeSceneLoad;
    }

    void SetMoveMark(Vector3 newPosition)
    {
        _moveMark.position = newPosition + (Vector3.up*.15f );
        // Toggling off and then on re-runs the marker's enable handling even when it is already
        // visible, for example on a second click before arrival.
        _moveMark.gameObject.SetActive(false);
        _moveMark.gameObject.SetActive(true);
    }

    public void PointerUp()
    {
    }

    void RemoveMarks()
    {
        _moveMark.gameObject.SetActive(false);
    }
}
