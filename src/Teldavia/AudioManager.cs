/*
 * Keeps one audio controller alive across scenes. On Awake and on every later active-scene change,
 * it reapplies the saved volumes and picks a background track by scene type. Volumes are kept on a
 * 0–100 scale and divided by 100 for Unity. Scripts register tagged AudioSources so that channel
 * volume changes reach them. Enemy aggro events switch between combat and game music through a
 * shared counter, and dialogue mode lowers background music to a tenth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Teldavia.Persistence;
using DG.Tweening;

namespace Teldavia
{
    /// <summary>
    /// The negative order makes this component's Awake and OnEnable run before those of scripts
    /// with the default order in the same scene.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class AudioManager : PersistentSingleton<AudioManager>
    {
        #region AUDIO_SOURCES
        [SerializeField]AudioSource _sfxAS; //only one instance, for SFX
        [SerializeField]AudioSource _sfxSustainAS; //only one instance, for SFX
        [SerializeField]AudioSource _bgmAS; //only one instance, for BGM
        [SerializeField]AudioSource _bgfxAS; //only one instance, for BGFX
        [SerializeField]AudioSource _sfxUI;

        [SerializeField] AudioPool _audioPool;

        const float _minVolume = 0;
        /// <summary>
        /// Settings are stored from 0 to 100, and dividing by this gives the AudioSource volume,
        /// e.g. 80 becomes 0.8.
        /// </summary>
        const float _maxVolume = 100;

        /// <summary>
        /// AddAudioSource and RemoveAudioSource route a source by its GameObject tag; a source with
        /// none of these three tags is ignored.
        /// </summary>
        const string _bgmChannelTag = "SOUND_BGM_CHANNEL";
        const string _dialogueChannelTag = "SOUND_DIALOGUE_CHANNEL";
        const string _sfxChannelTag = "SOUND_SFX_CHANNEL";

        [SerializeField] List<AudioSource> _bgmASList;
        [SerializeField] List<AudioSource> _dialogueASList;
        [SerializeField] List<AudioSource> _sfxASList;

        Coroutine trackSustainCo;

        /// <summary>
        /// Number of Zorgs currently in aggro. Combat music starts when it leaves 0, and game music
        /// returns when it falls back to 0.
        /// </summary>
        int _zorgsAggro;
        bool _dialogueMode;

        /// <summary>
        /// Last applied channel volumes on the 0–100 scale, used for newly registered sources and
        /// as fade targets.
        /// </summary>
        float _currentBGMVolume;
        float _currentSFXVolume;
        float _currentDialogueVolume;

        #endregion
        /// <summary>
        /// initialize singleton
        /// </summary>
        #region SETUP

        protected override void Awake()
        {
            base.Awake();

            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

            InitializeVolume();
            SetSceneBGM();
        }

        private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
        {
            InitializeVolume();
            SetSceneBGM();
        }



        /// <summary>
        /// The new source gets the current channel volume at once, e.g. SFX at 50 gives 0.5. There
        /// is no duplicate check, so registering a source twice stores two entries, and
        /// RemoveAudioSource removes one entry per call.
        /// </summary>
        public void AddAudioSource(AudioSource audioSource)
        {
            string tag = audioSource.tag;
            if(tag == _bgmChannelTag)
            {
                _bgmASList.Add(audioSource);
                audioSource.volume = _currentBGMVolume / _maxVolume;
            }
            else if(tag == _sfxChannelTag)
            {
                _sfxASList.Add(audioSource);
                audioSource.volume = _currentSFXVolume / _maxVolume;
            }
            else if(tag == _dialogueChannelTag)
            {
                _dialogueASList.Add(audioSource);
                audioSource.volume = _currentDialogueVolume / _maxVolume;
            }
        }

        /// <summary>
        /// The list is looked up by the tag the source has now, so a source whose tag changed since
        /// registration stays in its old list.
        /// </summary>
        public void RemoveAudioSource(AudioSource audioSource)
        {
            string tag = audioSource.tag;
            if(tag == _bgmChannelTag)
            {
                _bgmASList.Remove(audioSource);
            }
            else if (tag == _sfxChannelTag)
            {
                _sfxASList.Remove(audioSource);
            }
            else if (tag == _dialogueChannelTag)
            {
                _dialogueASList.Remove(audioSource);
            }
        }

        /// <summary>
        /// Scene type is decided by the Helper checks; any scene that is not an episode, map or
        /// login stops background music.
        /// </summary>
        private void SetSceneBGM()
        {
            Scene scene = SceneManager.GetActiveScene();
            if(Helper.isEpisode(scene))
            {
                PlayBGM(SFX.TRACK_GAME);
            }
            else if(Helper.isMap(scene))
            {
                PlayBGM(SFX.TRACK_MAP);
            }
            else if(Helper.isLogin(scene))
            {
                PlayBGM(SFX.TRACK_LOGIN);
            }
            else
            {
                _bgmAS.Stop();
            }
        }

        /// <summary>
        /// The lists are recreated on each enable, which drops every source registered before.
        /// </summary>
        void OnEnable()
        {
            _bgmASList = new List<AudioSource>();
            _dialogueASList = new List<AudioSource>();
            _sfxASList = new List<AudioSource>();

            Zorg.StartAggro += Zorg_OnStartAggro;
            Zorg.StopAggro += Zorg_OnStopAggro;
        }

        void OnDisable()
        {
            if (isApplicationQuitting)
                return;

            Zorg.StartAggro -= Zorg_OnStartAggro;
            Zorg.StopAggro -= Zorg_OnStopAggro;
        }
        #endregion

        #region Public
        public AudioClip GetClip(SFX sfx)
        {
            return _audioPool.GetSFX(sfx);
        }

        /// <summary>
        /// Crossfades through one sequence: fade out over 0.3 s, swap the clip and play at 0.3 s,
        /// then fade in over 0.3 s. The target is the BGM volume, or a tenth of it in dialogue
        /// mode, e.g. 80 gives 0.8 or 0.08.
        /// </summary>
        public void PlayBGM(SFX sfx)
        {
            Sequence seq = DOTween.Sequence();

            seq.Append(_bgmAS.DOFade(0, .3f));

            seq.InsertCallback(0.3f, () =>
             {
                 _bgmAS.clip = _audioPool.GetSFX(sfx);
                 _bgmAS.Play();
             });

            float vol = _dialogueMode ? PersistenceManager.Instance.GetFloat("S_VOLUME_BGM", _maxVolume) * 0.1f : _currentBGMVolume;
            seq.Append(_bgmAS.DOFade(vol / _maxVolume, 0.3f));

            seq.Play();
        }
        public void PlayUISFX(SFX sfx)
        {
            // Only one UI sound plays at a time: anything still playing on the UI source is cut
            // before the new one starts.
            if (_sfxUI.isPlaying)
            {
                _sfxUI.Stop();
            }
            _sfxUI.PlayOneShot(_audioPool.GetSFX(sfx));
        }
        public void PlaySFX(SFX sfx, Transform t = null)
        {
            // This moves the one shared SFX source, so a sound still playing on it moves too.
            if (t != null)
                _sfxAS.transform.position = t.position;

            _sfxAS.PlayOneShot(_audioPool.GetSFX(sfx));
        }
        public void PlaySFX(SFX sfx, AudioSource aSource)
        {
            aSource.PlayOneShot(_audioPool.GetSFX(sfx));
            
        }
        public void PlaySFXSustain(SFX sfx, Transform t = null)
        {
            // With a transform, the source is placed there and followed each frame, and any
            // previous follow coroutine is stopped first. Without a transform, an earlier follow
            // keeps running.
            if (t != null)
            {
                _sfxSustainAS.transform.position = t.position;
                if (trackSustainCo != null)
                    StopCoroutine(trackSustainCo);
                trackSustainCo = StartCoroutine(TrackToSustain(t));
            }

            _sfxSustainAS.DOKill();
            _sfxSustainAS.clip = _audioPool.GetSFX(sfx);
            _sfxSustainAS.volume = 0;
            _sfxSustainAS.Play();
            _sfxSustainAS.DOFade(_currentSFXVolume / _maxVolume, 0.5f);
        }

        /// <summary>
        /// maxVol is an AudioSource volume from 0 to 1, not the 0–100 setting scale.
        /// </summary>
        public void PlaySFXSustain(SFX sfx, AudioSource audioSource, float maxVol = 1)
        {
            audioSource.DOKill();
            audioSource.clip = _audioPool.GetSFX(sfx);
            audioSource.volume = 0;
            audioSource.Play();
            audioSource.DOFade(maxVol, 0.5f);
        }

        public void StopSFXSustain()
        {
            // The source stops only after the 0.5 s fade completes, while the follow coroutine
            // stops at once.
            _sfxSustainAS.DOFade(0, 0.5f).OnComplete(() => _sfxSustainAS.Stop());
            if (trackSustainCo != null)
                StopCoroutine(trackSustainCo);
            trackSustainCo = null;
        }
        public void StopSFXSustain(AudioSource audioSource)
        {
            audioSource.DOFade(0, 0.5f).OnComplete(() => audioSource.Stop());
        }

        IEnumerator TrackToSustain(Transform t)
        {
            // Endless loop; it ends only through StopCoroutine in PlaySFXSustain or
            // StopSFXSustain.
            while (true)
            {
                _sfxSustainAS.transform.position = t.position;
                yield return null;
            }
        }

        /// <summary>
        /// callback com teardown do bgm de combat pro trecho sem aggro
        /// </summary>
        /// <param name="obj"></param>
        private void Zorg_OnStopAggro(Zorg obj)
        {
            // Clamped at 0 so that an extra stop event cannot make the counter negative. Example:
            // with two Zorgs in aggro, the first stop leaves 1 and changes nothing; the second
            // reaches 0, and the game track starts 2 s later unless a new aggro has begun.
            _zorgsAggro--;

            if (_zorgsAggro <= 0)
            {
                _zorgsAggro = 0;

                Invoke(2f, () => { if (_zorgsAggro == 0) PlayBGM(SFX.TRACK_GAME); });
            }
        }

        /// <summary>
        /// callback com setup do bgm de combat
        /// </summary>
        /// <param name="obj"></param>
        private void Zorg_OnStartAggro(Zorg obj)
        {
            // Only the first aggro (counter at 0) switches tracks, so more Zorgs joining do not
            // restart the combat music.
            if(_zorgsAggro == 0)
            {
                PlayBGM(SFX.TRACK_COMBAT);
            }

            _zorgsAggro++;
        }

        public void StopAll()
        {
            // The background and sustain sources fade for 0.3 s before stopping; the others stop
            // immediately.
            _bgmAS.DOFade(0, 0.3f).OnComplete(() => _bgmAS.Stop());
            _sfxUI.Stop();
            _sfxAS.Stop();
            _sfxSustainAS.DOFade(0, 0.3f).OnComplete(() => _sfxSustainAS.Stop());
            _bgfxAS.Stop();
        }

        public void SetDialogueMode()
        {
            _dialogueMode = true;

            // Reads the saved BGM setting (100 if none) and applies a tenth of it, e.g. 60 becomes
            // 6, which is 0.06 on the sources.
            float vol = PersistenceManager.Instance.GetFloat("S_VOLUME_BGM", _maxVolume);
            vol *= 0.1f;

            SetBGMVolume(vol);
        }
        public void SetNormalMode()
        {
            _dialogueMode = false;

            SetBGMVolume(PersistenceManager.Instance.GetFloat("S_VOLUME_BGM", _maxVolume));
        }

        public void InitializeVolume()
        {
            float volume;
            volume = PersistenceManager.Instance.GetFloat("S_VOLUME_MASTER", _maxVolume);
            SetMasterVolume(volume);

            volume = PersistenceManager.Instance.GetFloat("S_VOLUME_BGM", _maxVolume);
            SetBGMVolume(volume);

            volume = PersistenceManager.Instance.GetFloat("S_VOLUME_SFX", _maxVolume);
            SetSFXVolume(volume);

            volume = PersistenceManager.Instance.GetFloat("S_VOLUME_DIALOGUE", _maxVolume);
            SetDialogueVolume(volume);
        }

        public void SetMasterVolume(float volume)
        {
            AudioListener.volume = volume / _maxVolume;
        }

        public void SetBGMVolume(float volume)
        {
            _currentBGMVolume = volume;

            if (_bgmASList == null)
                return;

            volume /= _maxVolume;
            for (int i = 0; i < _bgmASList.Count; i++)
            {
                // Sources that were destroyed without being removed compare equal to null, so they
                // are reported instead of set.
                if (_bgmASList[i] != null)
                {
                    _bgmASList[i].volume = volume;
                }
                else
                {
                    LogError("[Audio Manager] BGM AS nao deve ser null");
                }
            }
        }

        public void SetDialogueVolume(float volume)
        {
            _currentDialogueVolume = volume;

            if (_dialogueASList == null)
                return;

            volume /= _maxVolume;
            for (int i = 0; i < _dialogueASList.Count; i++)
            {
                if (_dialogueASList[i] != null)
                {
                    _dialogueASList[i].volume = volume;
                }
                else
                {
                    LogError("[Audio Manager] Dialogue AS nao deve ser null");
                }
            }
        }

        public void SetSFXVolume(float volume)
        {
            _currentSFXVolume = volume;

            if (_sfxASList == null)
                return;

            volume /= _maxVolume;
            for (int i = 0; i < _sfxASList.Count; i++)
            {
                if (_sfxASList[i] != null)
                {
                    _sfxASList[i].volume = volume;
                }
                else
                {
                    LogError("[Audio Manager] SFX AS nao deve ser null");
                }
            }
        }

        #endregion
    }
}
