/*
 * Plays ambient sound while something is inside a trigger volume. Entering starts RandomPlay;
 * leaving stops it and disables every target source. RandomPlay repeatedly picks a random source
 * and a random SFX, plays the clip if that source is idle, and waits a random time between the two
 * intervals. The auto-disable flags make the area react only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Teldavia;

[RequireComponent(typeof(Collider))]
public class AudioArea : TeldaviaBehaviour
{
    public bool canInteract = true;
    public bool autoDisableOnEnter;
    public bool autoDisableOnExit;
    public Color corGizmo = new Color(0f, 0.5f, 0.5f, .2f);

    [SerializeField]
    private AudioSource[] _targets;
    [SerializeField]
    private SFX[] _sfxs;
    [SerializeField, Tooltip("PlayOneShot ou Play")]
    private bool _oneShot;
    [SerializeField]
    private bool _loop;
    [SerializeField, Tooltip("Intervalo máximo entre sorteio de audios. Se o valor for <0.1, o audio nunca será trocado"), Range(0, 10)]
    private float _maxInterval;
    [SerializeField, Tooltip("Intervalo mínimo entre sorteio de audios. Se o valor for <0.1, o audio nunca será trocado"), Range(0, 10)]
    private float _minInterval;
    private Coroutine audioPlayCo;

    void Awake()
    {
        // Moves the object onto layer 20 on Awake, replacing whatever layer it had in the scene.
        gameObject.layer = 20;
    }

    void OnTriggerEnter()
    {
        if (!canInteract) return;

        Play();
        if (autoDisableOnEnter) canInteract = false;
    }
    void OnTriggerExit()
    {
        if (!canInteract) return;
        Stop();
        if (autoDisableOnExit) canInteract = false;
    }
    public void Play()
    {
        if(audioPlayCo != null)StopCoroutine(audioPlayCo);
        audioPlayCo = StartCoroutine(RandomPlay());
    }

    public void Stop()
    {
        if(audioPlayCo != null)StopCoroutine(audioPlayCo);
        audioPlayCo = null;
        foreach(AudioSource source in _targets)
        {
            if (source.isPlaying)
            {
                source.Stop();
            }
            source.enabled = false;
        }
    }

    private IEnumerator RandomPlay()
    {
        while (true)
        {
            AudioSource target = Helper.GetRandom(_targets);
            if (target == null)
            {
                LogError("AudioArea sem targets: " + gameObject.name);
                break;
            }

            target.enabled = true;

            AudioClip clip = AudioManager.Instance.GetClip(Helper.GetRandom(_sfxs));
            // A source that is already playing is left alone this round, so a looping clip is not
            // cut off by a new pick.
            if (!target.isPlaying)
            {

                target.loop = _loop;
                if (_oneShot)
                {
                    target.PlayOneShot(clip);
                }
                else
                {
                    target.clip = clip;
                    target.Play();
                }
                if (!_loop)
                {
                    // Non-looping sources are disabled again once the clip's length has passed.
                    Invoke(clip.length, () => { target.enabled = false; });
                }
            }
            // If either interval is below 0.1, the loop plays once and ends. Otherwise, for
            // example, min 2 and max 5 waits a random 2 to 5 seconds between picks.
            if (_maxInterval < 0.1f || _minInterval < 0.1f) break;
            yield return new WaitForSeconds(UnityEngine.Random.Range(_minInterval, _maxInterval));
        }
        audioPlayCo = null;
    }
}
