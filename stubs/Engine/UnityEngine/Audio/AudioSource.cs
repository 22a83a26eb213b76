// Stand-in for UnityEngine.AudioSource (Unity engine): playback state only, timed by the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [SerializeField] float m_Volume = 1;
        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public bool loop;
        bool playing;
        float time, oneShotLeft;

        public List<AudioClip> oneShots { get; } = new List<AudioClip>();
        public bool isPlaying => playing || oneShotLeft > 0;

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            time = 0;
            playing = clip != null;
        }

        /// <summary>
        /// volumeScale is ignored and no sound plays; only the clip list and the longest remaining
        /// clip length are tracked.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShots.Add(clip);
            oneShotLeft = Math.Max(oneShotLeft, clip.length);
        }

        public void Stop() { playing = false; oneShotLeft = 0; }

        void Update()
        {
            float dt = Time.deltaTime;
            oneShotLeft = Math.Max(0, oneShotLeft - dt);
            if (!playing) return;
            time += dt;
            if (clip == null) playing = false;
            else if (time >= clip.length) { if (!loop) playing = false; else if (clip.length > 0) time %= clip.length; }
        }

        void OnDisable() => Stop();
    }
}
