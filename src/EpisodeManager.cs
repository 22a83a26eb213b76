/*
 * Places the hero at an episode start, or at one chosen challenge, and points the hint system at
 * that challenge. Awake loads the hero prefab from the persisted path and spawns it at the
 * PlayerStartPos marker. In later episodes it also sets Flix beside the hero. SetStartChallenge
 * moves both of them to a challenge marker and activates it. Reset fills the marker array from the
 * manager's children.
 */
using UnityEngine;
using Teldavia;

public class EpisodeManager : MonoBehaviour {
    private static EpisodeManager _instance;
    [SerializeField]
    private Transform[] _challengesPosRef;
    [SerializeField]
    private int[] _hintIndex;
    private bool _justOneChallenge;

    public static EpisodeManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<EpisodeManager>();
            }
            if (_instance == null)
            {
                Debug.LogError("EpisodeManager não configurado nessa cena. Verifique 'ComingFromMap'");
            }
            return EpisodeManager._instance;
        }
    }

    private void Awake()
    {
        Object hero = Resources.Load(Teldavia.Singleton<Teldavia.Persistence.PersistenceManager>.Instance.GetString("HERO_PATH"));
        Vector3 startPos = GameObject.FindGameObjectWithTag("PlayerStartPos").transform.position;
        Instantiate(hero, startPos, Quaternion.identity);

        PlayerController.instance.transform.LookAt(startPos - new Vector3(0, 0, 1));
        if (Teldavia.Helper.EpisodeID(UnityEngine.SceneManagement.SceneManager.GetActiveScene()) > 0)
        {
            // Flix is offset one unit left and one unit back. For example, a start at (5,0,5) puts
            // it at (4,0,4). Episode ids of 0 or below skip this step.
            startPos += Vector3.left + Vector3.back;
            Teldavia.Flix.instance.SetPosition(startPos);
        }
    }

    public bool JustOneChallenge()
    {
        return _justOneChallenge;
    }
    public void Reset()
    {
        _challengesPosRef = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only inactive children are stored; an active child leaves a null slot at its index.
            if (!transform.GetChild(i).gameObject.activeInHierarchy)
            {
                _challengesPosRef[i] = transform.GetChild(i);
            }
        }
    }
    public void SetStartChallenge(int challengeLoading)
    {
        _justOneChallenge = true;
        // challengeLoading is 1-based: passing 1 uses marker 0 and _hintIndex[0].
        challengeLoading--;
        _challengesPosRef[challengeLoading].gameObject.SetActive(true);
        Vector3 startPos = _challengesPosRef[challengeLoading].position;
        PlayerController.instance.SetPosition(startPos);
        startPos += Vector3.left + Vector3.back;
        Teldavia.Flix.instance.SetPosition(startPos);
        NextStageHintController.Instance.SetStage(_hintIndex[challengeLoading]);
    }
}
