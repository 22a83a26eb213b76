/*
 * Handles HUD buttons. Exit fades the camera and then loads the login scene from the map, or the
 * map scene from any other scene. Settings opens the tablet's map settings on the map, or the
 * player's tablet settings elsewhere.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Teldavia.UI.HUD
{
    public class BtnsHandlerHUD : MonoBehaviour
	{
        public void ExitBtnHandler()
        {
            // The scene load runs in the fade callback, so it starts only after the half-second
            // fade.
            Singleton<CameraFade>.Instance.FadeIn(() =>
            {
                if (SceneManager.GetActiveScene().isMap())
                {
                    Singleton<SceneLoader>.Instance.LoadLogin();
                }
                else
                {
                    Singleton<SceneLoader>.Instance.LoadMap();
                }
            }, .5f);
        }

        public void OpenSettingsBtnHandler()
        {
            if (SceneManager.GetActiveScene().isMap())
            {
                Challenge.UI.Tablet.instance.OpenSettingsOnMap();
            }
            else
            {
                PlayerController.instance.OpenTabletSettings();
            }
        }


    }
}
