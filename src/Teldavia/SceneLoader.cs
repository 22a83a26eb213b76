/*
 * Routes every scene change. Login and map load synchronously by build index, while an episode is
 * fetched as a bundle and loaded asynchronously behind a loading dialog with no buttons. Each path
 * first raises BeforeLoadScene so listeners can detach from persistent objects, then stops all
 * audio. Loading at a given challenge keeps the index until the next active-scene change and then
 * hands it to EpisodeManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Teldavia.Assetbundle;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Teldavia
{
    public class SceneLoader : PersistentSingleton<SceneLoader>
    {
        [Serializable]
        public class ProgressEvent : UnityEvent<float> { }

        public delegate void LoadingSceneEventHandler();
        public event LoadingSceneEventHandler BeforeLoadScene;
    
        /// <summary>
        /// Challenge index held between LoadScene(scene, index) and the next active-scene change.
        /// </summary>
        int _challengeLoading;

        IEnumerator LoadSceneFromAssetBundle(TeldaviaScene teldaviaScene)
        {
            // The callback gets null on failure, which undoes the caller's fade (so input works
            // again) and shows a dialog with only an OK button that returns to the map.
            yield return Singleton<AssetbundlesManager>.Instance.GetSceneBundle(teldaviaScene, (bundle) =>
                        {
                            if(bundle != null)
                            {
                                StartCoroutine(InternalLoadScene(bundle));
                            }
                            else
                            {
                                Singleton<CameraFade>.Instance.FadeOut();
                                Singleton<FeedbackUI>.Instance.SetButtons(true, false, false, false)
                                                              .SetOKFeedback(() => LoadMap())
                                                              .SetText("Falha ao carregar episódio")
                                                              .Show();
                            }
                        });
        }

        IEnumerator InternalLoadScene(AssetBundle bundle)
        {
            Singleton<FeedbackUI>.Instance.SetText("Carregando...").SetButtons(false, false, false, false).Show();
            // Waits one frame so the loading dialog can appear before the load starts.
            yield return null;
            // Loads the bundle's first scene path, so the bundle must hold at least one scene.
            var asyncOp = SceneManager.LoadSceneAsync(bundle.GetAllScenePaths()[0]);

            yield return asyncOp;
            Singleton<FeedbackUI>.Instance.Close();
        }

        /// <summary>
        /// carrega a tela de login
        /// </summary>
        public void LoadLogin()
        {
            // Listeners run unguarded here, so an exception in one stops the login load; LoadMap
            // catches and logs such exceptions instead.
            if (BeforeLoadScene != null)
            {
                BeforeLoadScene();
            }

            Singleton<AudioManager>.Instance.StopAll();
            SceneManager.LoadScene((int)TeldaviaScene.Login);
        }

        /// <summary>
        /// carrega o mapa de episodio
        /// </summary>
        public void LoadMap()
        {
            try
            {
                if (BeforeLoadScene != null)
                {
                    BeforeLoadScene();
                }
            }
            catch(Exception e)
            {
                LogError("LoadMap() during events: " + e.Message + " \n\nInner:" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
            }

            Singleton<AudioManager>.Instance.StopAll();
            SceneManager.LoadScene((int)TeldaviaScene.Map);
        }
        /// <summary>
        /// carrega um episodio
        /// </summary>
        public void LoadScene(TeldaviaScene scene)
        {
            if (BeforeLoadScene != null)
            {
                BeforeLoadScene();
            }

            Singleton<AudioManager>.Instance.StopAll();
            // Clears the static dialogue collection before the new episode loads.
            ShowDialogAction.dialogueItemCollection = null;
            StartCoroutine(LoadSceneFromAssetBundle(scene));
        }

        public void LoadScene(TeldaviaScene scene, int challengeIndex)
        {
            _challengeLoading = challengeIndex;
            // Subscribed before the load starts so the handler catches the scene change the load
            // causes. It stays subscribed until the next active-scene change, whichever scene that
            // is.
            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

            LoadScene(scene);
        }

        private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
        {
            // Unsubscribes first so the index is applied once per call.
            SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;

            EpisodeManager.instance.SetStartChallenge(_challengeLoading);
        }
    }
}
