/*
 * Requests the E0 scene as soon as this object is enabled, and reports the intro's start and any
 * skip to analytics. Skipping fades the camera and requests E0 again.
 */
using UnityEngine;
using Teldavia;

public class IntroTutorialLoader : MonoBehaviour
{

    void Start()
    {
        AnalyticsManager.Instance.SendStartIntro();
    }

    private void OnEnable()
    {
        SceneLoader.Instance.LoadScene(Teldavia.TeldaviaScene.E0);
    }

    public void SkipIntro()
    {
        AnalyticsManager.Instance.SendSkipIntro(Time.timeSinceLevelLoad);
        CameraFade.Instance.FadeIn(() => { SceneLoader.Instance.LoadScene(Teldavia.TeldaviaScene.E0); });
    }
}
