/*
 * Fades the camera and quits the application from the fade's completion callback.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour {

	public void Quit()
    {
        CameraFade.Instance.FadeIn(()=> { Application.Quit(); });
    }
}
