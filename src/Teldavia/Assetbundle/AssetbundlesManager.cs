using Teldavia.Network;
using Teldavia.Persistence;
using Teldavia.UI.Assetbundle;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
namespace Teldavia.Assetbundle
{
    public class AssetbundlesManager : PersistentSingleton<AssetbundlesManager>
	{
        AssetbundlesVersion _remoteBundlesVersion;

        [SerializeField] Image _progressBar;
        [SerializeField] Text _progressText;
        [SerializeField] RectTransform _flix;

        AssetBundle _lastLoadedBundle = null;
        AssetBundle _episodeBundle = null;
        AssetBundle _essentialBundle = null;

        public delegate void AssetbundleDownloaded(AssetBundle bundle);
        public event System.Action OnEssentialsDownloaded;

        IEnumerator Start()
        {
            yield return StartCoroutine(LoadRemoteBundlesVersion());
            yield return StartCoroutine(LoadEssentialBundle());
        }

        public IEnumerator LoadEssentialBundle()
        {
            Singleton<FeedbackUI>.Instance.SetText("Carregando...").SetButtons(false, false, false, false).Show();
            yield return StartCoroutine(LoadFromFileOrDownload("essentials"));
            if (_lastLoadedBundle == null)
            {
                Singleton<FeedbackUI>.Instance.SetButtons(true, false, false, false).SetOKFeedback(() => 
                {
                    Singleton<AssetbundlesSettings>.Instance.OpenAssetbundlesSettingsPanel();
                }).SetText("Pacote Básico de dados extras não encontrado. Não é possível continuar.").Show();
                yield break;
            }

            _essentialBundle = _lastLoadedBundle;
            _lastLoadedBundle = null;

            _essentialBundle.LoadAllAssets();

            Singleton<FeedbackUI>.Instance.Close();

            if (OnEssentialsDownloaded != null)
            {
                OnEssentialsDownloaded();
            }
        }

        IEnumerator LoadRemoteBundlesVersion()
        {
            string rawJson = Singleton<PersistenceManager>.Instance.GetString("bundles.json");
            if (!string.IsNullOrEmpty(rawJson))
            {
                _remoteBundlesVersion = JsonConvert.DeserializeObject<AssetbundlesVersion>(rawJson);
            }
            else
            {
                _remoteBundlesVersion = new AssetbundlesVersion();
            }
            string url = GetBundleURL("bundles.json");
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                request.timeout = 10;
                yield return request.SendWebRequest();

                if (request.isHttpError || request.isNetworkError)
                {
                    Log(request.error);
                    Log(request.downloadHandler.text);
                    Singleton<FeedbackUI>.Instance.ShowNetworkMsg(request.error + " (" + request.responseCode + ")");
                    yield return new WaitForSeconds(3);
                    Singleton<FeedbackUI>.Instance.Close();
                }
                else
                {
                    rawJson = request.downloadHandler.text;
                    if(rawJson[0] != '{')
                    {
                        rawJson = rawJson.Remove(0,1);
                    }
                    Singleton<PersistenceManager>.Instance.SetString("bundles.json", rawJson);
                    _remoteBundlesVersion = JsonConvert.DeserializeObject<AssetbundlesVersion>(rawJson);
                }
            }
        }

        public bool HasEssentialsLoaded()
        {
            return File.Exists(GetLocalBundleFilePath("essentials"));
        }

        public IEnumerator UpdateAssetbundle(string assetBundleName, System.Action<bool> callback = null)
        {
            string url = GetBundleURL(assetBundleName);
            string remoteHash = GetBundleRemoteHash(assetBundleName);
            string bundleFilePath = GetLocalBundleFilePath(assetBundleName);
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                _progressBar.fillAmount = 0;
                _progressText.text = string.Format("{0} (V{2}) - {1}%", assetBundleName, 0, remoteHash);
                _flix.anchoredPosition = new Vector2(0, -3);
                _flix.gameObject.SetActive(true);
                request.timeout = 180;

                request.SendWebRequest();

                while (!request.isDone)
                {
                    _progressBar.fillAmount = request.downloadProgress;
                    _progressText.text = string.Format("Atualizando {0} (V{2}) - {1:0.0}%", assetBundleName, request.downloadProgress * 100, remoteHash);
                    _flix.anchoredPosition = new Vector2(request.downloadProgress * Camera.main.scaledPixelWidth, -3);
                    yield return null;
                }
                _flix.anchoredPosition = new Vector2(0, -3);
                _flix.gameObject.SetActive(false);
                _progressBar.fillAmount = 0;
                _progressText.text = "";


                if (request.isHttpError || request.isNetworkError)
                {
                    Log(request.error);
                    Log(request.downloadHandler.text);
                    _lastLoadedBundle = null;

                    Singleton<FeedbackUI>.Instance.ShowNetworkMsg(request.error);
                    yield return new WaitForSeconds(3);
                    Singleton<FeedbackUI>.Instance.Close();

                    if (callback != null)
                    {
                        callback(false);
                    }
                    yield break;
                }
                File.WriteAllBytes(bundleFilePath, request.downloadHandler.data);
                Singleton<PersistenceManager>.Instance.SetString(assetBundleName, remoteHash);

                if (callback != null)
                {
                    callback(true);
                }
            }
        }

        public string GetBundleName(TeldaviaScene scene)
        {
            return (Helper.GameID().ToString().Replace("Teldavia", "g") + scene.ToString()).ToLower();
        }

        string GetBundleURL(string assetBundleName)
        {
            string assetbundlesURL = Singleton<ConnectionManager>.Instance.connectionConfig.assetbundlesURL;

            string platform = string.Empty;

#if PLATFORM_STANDALONE_WIN
            platform = "StandaloneWindows/";
#elif PLATFORM_ANDROID
            platform = "Android/";
#endif // PLATFORM_STANDALONE_WIN
            return assetbundlesURL + platform + assetBundleName;
        }

        IEnumerator LoadFromFileOrDownload(string assetBundleName)
        {
            Log("Bundles Loaded: " + string.Join("; ", AssetBundle.GetAllLoadedAssetBundles().Select(s => s.name).ToArray()));

            string remoteHash = GetBundleRemoteHash(assetBundleName);
            string bundleFilePath = GetLocalBundleFilePath(assetBundleName);

            print("bundle path: " + bundleFilePath);

            if (File.Exists(bundleFilePath))
            {
                if (_lastLoadedBundle != null)
                {
                    _lastLoadedBundle.Unload(true);
                }
                Log("Carregando assetbundle: Hash:" + remoteHash + " -> " + bundleFilePath);
                _lastLoadedBundle = AssetBundle.LoadFromFile(bundleFilePath);

                yield break;
            }

            string url = GetBundleURL(assetBundleName);
            Log("Baixando assetbundle: Hash:" + remoteHash);
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                _progressBar.fillAmount = 0;
                _progressText.text = string.Format("{0} (V{2}) - {1}%", assetBundleName, 0, remoteHash);
                _flix.anchoredPosition = new Vector2(0, -3);
                _flix.gameObject.SetActive(true);
                request.timeout = 180;

                request.SendWebRequest();

                while (!request.isDone)
                {
                    _progressBar.fillAmount = request.downloadProgress;
                    _progressText.text = string.Format("Atualizando {0} (V{2}) - {1:0.0}%", assetBundleName, request.downloadProgress * 100, remoteHash);
                    _flix.anchoredPosition = new Vector2(request.downloadProgress * Camera.main.scaledPixelWidth, -3);
                    yield return null;
                }
                _flix.anchoredPosition = new Vector2(0, -3);
                _flix.gameObject.SetActive(false);
                _progressBar.fillAmount = 0;
                _progressText.text = "";


                if (request.isHttpError || request.isNetworkError)
                {
                    Log(request.error);
                    Log(request.downloadHandler.text);

                    Singleton<FeedbackUI>.Instance.ShowNetworkMsg(request.error + " (" + request.responseCode + ")");
                    yield return new WaitForSeconds(3);
                    Singleton<FeedbackUI>.Instance.Close();

                    _lastLoadedBundle = null;

                    yield break;
                }

                if (_lastLoadedBundle != null)
                {
                    _lastLoadedBundle.Unload(true);
                }

                _lastLoadedBundle = AssetBundle.LoadFromMemory(request.downloadHandler.data);
                File.WriteAllBytes(bundleFilePath, request.downloadHandler.data);
                Singleton<PersistenceManager>.Instance.SetString(assetBundleName, remoteHash);
            }
        }

        public string GetLocalBundleFilePath(string assetBundleName)
        {
            string directory = Path.Combine(Application.persistentDataPath, "bundles");
            if (!Directory.Exists(directory)) { Directory.CreateDirectory(directory); }

            return Path.Combine(directory, assetBundleName);
        }

        public string GetBundleRemoteHash(string assetBundleName)
        {
            return (string)_remoteBundlesVersion.GetType().GetProperty(assetBundleName).GetValue(_remoteBundlesVersion, null);
        }

        public string GetBundleLocalHash(string assetBundleName)
        {
            return Singleton<PersistenceManager>.Instance.GetString(assetBundleName);
        }
        public bool IsBundleUpdated(string assetBundleName)
        {
            return GetBundleLocalHash(assetBundleName).Equals(GetBundleRemoteHash(assetBundleName));
        }

        public IEnumerator GetSceneBundle(TeldaviaScene bundleScene, AssetbundleDownloaded callback)
        {
            
            string bundleName = GetBundleName(bundleScene);

            if (_episodeBundle != null)
            {
                if (_episodeBundle.name.Equals(bundleName))
                {
                    if (callback != null)
                    {
                        callback(_episodeBundle);
                    }
                    yield break;
                }
                print("tirando bundle da memoria: " + _episodeBundle.name + "    M:" + System.GC.GetTotalMemory(true).ToString());
                _episodeBundle.Unload(true);
                _episodeBundle = null;
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                print("Apos  M:" + System.GC.GetTotalMemory(true).ToString());
            }

            yield return StartCoroutine(LoadFromFileOrDownload(bundleName));
            _episodeBundle = _lastLoadedBundle;
            _lastLoadedBundle = null;
            if (callback != null)
            {
                callback(_episodeBundle);
            }



        }

        public List<string> GetAllBundlesNames()
        {
            if (_remoteBundlesVersion == null)
            {
                return null;
            }

            var ret = _remoteBundlesVersion.GetType().GetProperties().Select(p => p.Name).ToList();
            ret.RemoveAll(e => e.StartsWith("g5"));
            return ret;
        }

    }
}
