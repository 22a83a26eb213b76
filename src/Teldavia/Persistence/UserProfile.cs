/*
 * The signed-in user and the progress map. Online, the map comes from the server and a copy is kept
 * on the device; offline, that copy is used; a guest starts a new map each time. The remote event is
 * raised, always in a later frame, when the map is in after a login or a concept update.
 */
using System;
using System.Collections;
using System.Linq;
using Teldavia.Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Teldavia.Persistence
{
    public class UserProfile : PersistentSingleton<UserProfile>
    {
        public LoginInfo loginInfo;
        /// <summary>
        /// Starts as a blank map from NewConceptMap, so star counts and GetFirstAvailableEpisode
        /// work before any login.
        /// </summary>
        public ConceptMap conceptMap = NewConceptMap();
        public UnityEvent OnConceptChanged = new UnityEvent();
        public event Action OnConceptMapUpdatedByRemoteEvent;

        string _user;

        public bool IsGuest { get { return loginInfo != null && loginInfo.role == "guest"; } }
        public bool IsStudent { get { return loginInfo != null && loginInfo.role == "Aluno"; } }
        /// <summary>
        /// Online means the login reply carried status code OK, and a missing status or any other
        /// code counts as offline.
        /// </summary>
        bool IsOnline { get { return loginInfo != null && loginInfo.status != null && loginInfo.status.code == ConnectionResponse.OK; } }

        public void SetLoginInfo(string user, string pass, LoginInfo info)
        {
            _user = user;
            loginInfo = info;

            // Guest is tested first, so a guest is never saved or sent to the server, and this
            // branch raises no remote event.
            if (IsGuest)
            {
                conceptMap = NewConceptMap();
            }
            else if (IsOnline)
            {
                // Only an online login stores the profile, with the MD5 of the password, and the
                // remote event waits for the server's reply.
                PersistenceManager.Instance.SaveLocalUserProfile(user, info, PersistenceManager.Instance.GetMD5Hash(pass));
                ConnectionManager.Instance.GetConceptMap(info, RemoteConceptMapReceived);
            }
            else
            {
                conceptMap = PersistenceManager.Instance.LoadLocalConceptMap(user) ?? NewConceptMap();
                // CoRaiseRemoteEvent puts the event off by one frame, so listeners that subscribe
                // right after this call still get it.
                StartCoroutine(CoRaiseRemoteEvent());
            }
        }

        //map == null: servidor inacessivel, fica a copia local
        void RemoteConceptMapReceived(ConceptMap map)
        {
            if (map == null)
            {
                LogError("Mapa de conceitos não recebido do servidor, usando a cópia local.");
                // After UpdateConcept, SaveAndSend has already saved the local copy, so falling
                // back to it keeps the new score.
                map = PersistenceManager.Instance.LoadLocalConceptMap(_user) ?? NewConceptMap();
            }
            conceptMap = map;
            // The map in use is stored again, so the next offline login starts from it.
            PersistenceManager.Instance.SaveLocalConceptMap(_user, conceptMap);
            RaiseRemoteEvent();
        }

        IEnumerator CoRaiseRemoteEvent()
        {
            yield return null;
            RaiseRemoteEvent();
        }

        void RaiseRemoteEvent()
        {
            if (OnConceptMapUpdatedByRemoteEvent != null)
            {
                OnConceptMapUpdatedByRemoteEvent();
            }
        }

        //estrelas = nota de cada desafio, de 0 a 3
        public int GetTotalStars()
        {
            // Sums every challenge score of every entry, including episode "0".
            return conceptMap.episodes.Values.Sum(e => e.GetConcepts().Sum());
        }

        public int GetStarsInCurrentEpisode()
        {
            Scene scene = SceneManager.GetActiveScene();
            Episode episode;
            if (!scene.isEpisode() || !conceptMap.episodes.TryGetValue(scene.EpisodeID().ToString(), out episode))
            {
                return 0;
            }
            return episode.GetConcepts().Sum();
        }

        public string GetFirstAvailableEpisode()
        {
            // Scans episodes 1 to 32 and returns the first allowed one that still holds a 0 score.
            // If there is none, it returns the last allowed one, and if none is allowed, "1". With
            // episodes 1 and 2 allowed and only 2 holding a 0, the answer is "2".
            string last = "1";
            for (int i = 1; i <= 32; i++)
            {
                Episode episode;
                if (!conceptMap.episodes.TryGetValue(i.ToString(), out episode) || !IsAllowed(i, episode)) continue;

                if (episode.GetConcepts().Contains(0)) return i.ToString();
                last = i.ToString();
            }
            return last;
        }

        //mesma regra do MapBtn
        bool IsAllowed(int level, Episode episode)
        {
            // A guest is held to episode 1.
            if (IsGuest && level > 1) return false;
            return episode.releaseType != EpisodeLiberationTypes.BLOCK_BY_CONCEPT && episode.releaseType != EpisodeLiberationTypes.BLOCK_BY_TEACHER;
        }

        public void UpdateEnergyCubes()
        {
            // Saves and sends with no callback, so no remote event follows.
            SaveAndSend(null);
        }

        public void UpdateConcept(string episode, int challengeIndex, int concept, DateTime startDate)
        {
            conceptMap.episodes[episode].SetConcept(challengeIndex, concept, startDate.ToString());
            // Listeners of OnConceptChanged hear at once, before the save, while the remote event
            // comes later: after the server's reply when online, or one frame later when offline.
            OnConceptChanged.Invoke();

            if (IsOnline)
            {
                SaveAndSend(RemoteConceptMapReceived);
            }
            else
            {
                SaveAndSend(null);
                StartCoroutine(CoRaiseRemoteEvent());
            }
        }

        //convidado nao guarda nada; offline guarda so a copia local
        void SaveAndSend(Action<ConceptMap> callback)
        {
            // Nothing is stored before a login or for a guest.
            if (IsGuest || loginInfo == null) return;

            PersistenceManager.Instance.SaveLocalConceptMap(_user, conceptMap);
            if (IsOnline)
            {
                ConnectionManager.Instance.SendConceptMap(loginInfo, conceptMap, callback);
            }
        }

        static ConceptMap NewConceptMap()
        {
            ConceptMap map = new ConceptMap();
            // Builds 33 entries keyed "0" to "32", with only "1" open on first access and the rest
            // blocked by concept.
            for (int i = 0; i <= 32; i++)
            {
                Episode episode = new Episode();
                episode.CreateEmptyEpisodeData();
                episode.releaseType = i == 1 ? EpisodeLiberationTypes.ALLOW_BY_FIRST_ACCESS : EpisodeLiberationTypes.BLOCK_BY_CONCEPT;
                map.episodes.Add(i.ToString(), episode);
            }
            return map;
        }
    }
}
