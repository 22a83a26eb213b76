/*
 * Keeps the HUD's star and energy-cube counters current and shows connection health as a colour
 * and a ping-time label. The counters refresh on enable, on every active-scene change, and through
 * the concept-changed and cube-consumed events. Connection health uses two coroutines that share
 * m_pingOk: a ping that sets the flag when the round-trip time is in range, and a five-second
 * timeout that turns the image red if the flag is still false. The timeout then restarts both
 * coroutines, so the check repeats for as long as the component runs.
 */
using Teldavia.Persistence;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
namespace Teldavia.UI.HUD
{
    public class TVHUDController : TeldaviaBehaviour
	{
        [SerializeField] TextMeshProUGUI _starsAmount;
        [SerializeField] TextMeshProUGUI _cubeAmount;
        [SerializeField] Image _connectionHealthImage;

        /// <summary>
        /// These yield instructions are created once and reused for every wait instead of being
        /// allocated each cycle.
        /// </summary>
        WaitForSeconds m_timeout = new WaitForSeconds(5);
        WaitForSeconds m_pingWait = new WaitForSeconds(0.1f);

        [SerializeField] TextMeshProUGUI m_pingTimeLbl;

        Coroutine m_connectionTimeout, m_connectionPing;
        private bool m_pingOk;
        private Ping m_ping;

        private void Start()
        {
            StartConnectionHealthVerification();
        }

        private void OnEnable()
        {
            // Each subscription here has a matching removal in OnDisable.
            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
            CollectableEnergyCube.OnCubeConsumed += CubesChanged;
            Singleton<UserProfile>.Instance.OnConceptChanged.AddListener(ConceptChanged);
            ConceptChanged();
            CubesChanged();
            // Stopping before starting discards any ping and timeout pair that is already running,
            // so only one pair is active.
            StopConnectionHealthVerification();
            StartConnectionHealthVerification();
        }

        private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
        {
            ConceptChanged();
            CubesChanged();
            StopConnectionHealthVerification();
            StartConnectionHealthVerification();
        }

        private void OnDisable()
        {

            // While isApplicationQuitting is set, OnDisable returns before touching the singletons
            // or stopping coroutines.
            if (isApplicationQuitting)
            {
                return;
            }

            SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
            CollectableEnergyCube.OnCubeConsumed -= CubesChanged;
            Singleton<UserProfile>.Instance.OnConceptChanged.RemoveListener(ConceptChanged);
            StopConnectionHealthVerification();

        }

        void ConceptChanged()
        {
            _starsAmount.text = Singleton<UserProfile>.Instance.GetStarsInCurrentEpisode().ToString();
        }

        void CubesChanged()
        {
            _cubeAmount.text = Singleton<UserProfile>.Instance.conceptMap.energyCubes.ToString();
        }

        void StartConnectionHealthVerification()
        {
            if (m_connectionPing != null)
            {
                StopCoroutine(m_connectionPing);
            }
            if (m_connectionTimeout != null)
            {
                StopCoroutine(m_connectionTimeout);
            }

            // The flag is reset so the new timeout cannot see the previous ping's result.
            m_pingOk = false;

            m_connectionPing = StartCoroutine(ConnectionHealthPing());
            m_connectionTimeout = StartCoroutine(ConnectionHealthTimeout());

        }

        void StopConnectionHealthVerification()
        {
            if (m_connectionPing != null)
            {
                StopCoroutine(m_connectionPing);
                m_ping.DestroyPing();
            }
            if (m_connectionTimeout != null)
            {
                StopCoroutine(m_connectionTimeout);
            }
            m_connectionPing = null;
            m_connectionTimeout = null;

            m_pingOk = false;
        }

        IEnumerator ConnectionHealthTimeout()
        {
            // If the ping has not finished or reported an in-range time within five seconds, the
            // image fades to red over one second, ignoring time scale.
            yield return m_timeout;
            if (!m_pingOk)
            {
                _connectionHealthImage.CrossFadeColor(Color.red, 1, true, false);
            }

            // Restarting here makes the health check repeat roughly every five seconds.
            StopConnectionHealthVerification();
            StartConnectionHealthVerification();
        }


        IEnumerator ConnectionHealthPing()
        {
            // The ping is also kept in m_ping so StopConnectionHealthVerification can destroy it
            // if this coroutine is stopped mid-wait.
            var ping = m_ping = new Ping("8.8.8.8");

            while (!ping.isDone)
            {
                yield return m_pingWait;
            }

            // A time of 42 gives the label "Ok 42"; a time of zero or less gives "- -".
            m_pingTimeLbl.text = string.Format("{0} {1}", ping.isDone && ping.time > 0 ? "Ok" : "-", ping.isDone && ping.time > 0 ? ping.time.ToString() : "-");

            m_pingOk = true;
            // Times from 1001 to 4999 fade the image to yellow and times from 1 to 999 fade it to
            // green. A time of exactly 1000, 5000 or more, or zero or less clears the flag
            // instead, so the pending timeout turns the image red.
            if (ping.time > 1000 & ping.time < 5000)
            {
                _connectionHealthImage.CrossFadeColor(Color.yellow, 1, true, false);
            }
            else if (ping.time > 0 && ping.time < 1000)
            {
                _connectionHealthImage.CrossFadeColor(Color.green, 1, true, false);
            }
            else
            {
                m_pingOk = false;
            }

            ping.DestroyPing();
        }

        public void ShowPing()
        {
            // This toggles the ping label between shown and hidden.
            m_pingTimeLbl.gameObject.SetActive(!m_pingTimeLbl.gameObject.activeInHierarchy);
        }
    }
}
