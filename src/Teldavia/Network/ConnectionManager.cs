/*
 * Talks to the game's server with JSON over HTTP. The addresses come from Resources/connection.json.
 * Every call runs as a coroutine on this object and answers through its callback, with null when
 * the server cannot be reached or the reply cannot be read.
 */
using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Teldavia.Network
{
    [Serializable]
    public class ConnectionConfig
    {
        public string serverURL;
        public string assetbundlesURL;
    }

    public class ConnectionManager : PersistentSingleton<ConnectionManager>
    {
        public ConnectionConfig connectionConfig;

        protected override void Awake()
        {
            base.Awake();
            connectionConfig = JsonConvert.DeserializeObject<ConnectionConfig>(Resources.Load<TextAsset>("connection").text);
        }

        //callback(null) quando o servidor nao responde
        public void DoLogin(string user, string pass, Action<LoginInfo> callback)
        {
            string json = JsonConvert.SerializeObject(new { user, pass });
            StartCoroutine(CoSend(Post(connectionConfig.serverURL + "/login", json), true, callback));
        }

        public void GetConceptMap(LoginInfo info, Action<ConceptMap> callback)
        {
            StartCoroutine(CoSend(UnityWebRequest.Get(ConceptsURL(info)), false, callback));
        }

        //o servidor devolve o mapa como ficou guardado
        public void SendConceptMap(LoginInfo info, ConceptMap map, Action<ConceptMap> callback)
        {
            StartCoroutine(CoSend(Post(ConceptsURL(info), JsonConvert.SerializeObject(map)), false, callback));
        }

        string ConceptsURL(LoginInfo info)
        {
            return info.api.TrimEnd('/') + "/concepts?token=" + Uri.EscapeDataString(info.token ?? "");
        }

        UnityWebRequest Post(string url, string json)
        {
            UnityWebRequest request = new UnityWebRequest(url, "POST")
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json)),
                downloadHandler = new DownloadHandlerBuffer()
            };
            request.SetRequestHeader("Content-Type", "application/json");
            return request;
        }

        //acceptHttpError: o login responde com LoginInfo (status e mensagem) mesmo em erro HTTP
        IEnumerator CoSend<T>(UnityWebRequest request, bool acceptHttpError, Action<T> callback) where T : class
        {
            T result = null;
            using (request)
            {
                request.timeout = 10;
                yield return request.SendWebRequest();

                if (request.isNetworkError || (request.isHttpError && !acceptHttpError))
                {
                    LogError(request.url + ": " + request.error);
                }
                else
                {
                    try
                    {
                        result = JsonConvert.DeserializeObject<T>(request.downloadHandler.text);
                    }
                    catch (Exception e)
                    {
                        LogError(request.url + ": " + e.Message);
                    }
                }
            }
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
