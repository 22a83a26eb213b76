/*
 * Fades a full-screen canvas group in and out with DOTween, and blocks UI input while the screen
 * is covered. FadeIn saves and disables the current event system. FadeOut re-enables that saved
 * system when its tween completes, so each fade-in should be followed by a fade-out. Every change
 * of active scene starts a half-second fade-out on its own.
 */
using Teldavia;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class CameraFade : Singleton<CameraFade>
{
    public CanvasGroup canvasGroup;
    private EventSystem _currentES;

    private void Awake()
    {
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        FadeOut(0.5f);
    }

    public void FadeIn(float time = 0.5f)
    {
        _currentES = EventSystem.current;
        EventSystem.current.enabled = false;
        
        canvasGroup.DOFade(1f, time);
    }

    public void FadeOut(float time = 0.5f)
    {
        canvasGroup.DOFade(0f, time).OnComplete(EnableEventSystem);
    }

    public void FadeIn(Action callback, float time = 0.5f)
    {
        _currentES = EventSystem.current;
        EventSystem.current.enabled = false;
        
        canvasGroup.DOFade(1f, time).OnComplete(() =>
        {
            callback?.Invoke();
        });
    }

    public void FadeOut(Action callback, float time = 0.5f)
    {
        canvasGroup.DOFade(0f, time).OnComplete(() =>
        {
            EnableEventSystem();

            callback.Invoke();
        });
    }

    void EnableEventSystem()
    {
        // Nothing is re-enabled if no fade-in has saved an event system yet.
        if(_currentES != null)
            _currentES.enabled = true;
    }
}
