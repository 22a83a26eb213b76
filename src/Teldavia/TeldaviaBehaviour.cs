/*
 * Base class for the game's components. It adds delayed calls run as coroutines, log helpers that
 * prefix the active scene and object name, and a quit flag that subclasses check to skip teardown
 * while the application closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Teldavia
{
    public class TeldaviaBehaviour : MonoBehaviour
    {

        protected bool isApplicationQuitting;

        /// <summary>
        /// Built on coroutines and WaitForSeconds, so the delay uses scaled time, and the call is
        /// dropped if this object is disabled or destroyed first.
        /// </summary>
        protected void Invoke(float delay, Action action)
        {
            StartCoroutine(CoDelayedAction(delay, action));
        }
        protected void Invoke<T>(float delay, Action<T> action, T param)
        {
            StartCoroutine(CoDelayedAction(delay, action, param));
        }

        IEnumerator CoDelayedAction(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        IEnumerator CoDelayedAction<T>(float delay, Action<T> action, T param)
        {
            yield return new WaitForSeconds(delay);
            action(param);
        }


        #region LOGGING
        protected void LogError(string msg)
        {
            Debug.LogErrorFormat("Cena: {0} | GameObject: {2} => {1}", SceneManager.GetActiveScene().name, msg, gameObject.name);
        }

        protected void LogWarning(string msg)
        {
            Debug.LogWarningFormat("Cena: {0} | GameObject: {2} => {1}", SceneManager.GetActiveScene().name, msg, gameObject.name);
        }
        protected void Log(string msg)
        {
            Debug.LogFormat("Cena: {0} | GameObject: {2} => {1}", SceneManager.GetActiveScene().name, msg, gameObject.name);
        }
        #endregion

        protected virtual void OnApplicationQuit()
        {
            // Unity calls this before objects are disabled on quit, so OnDisable overrides can
            // already see the flag.
            isApplicationQuitting = true;
        }
    }
}
