/*
 * Drives the dialogue box. Show writes the text, can fade in with a sound, switches audio to
 * dialogue mode for voiced lines, plays the clip with the speaking and listening animations, and
 * can wait until the line is closed. Close either just marks the line done when keepOpen was set,
 * or fades the box out through CoHide. _closed is the shared flag: Show clears it, and Close or
 * CoHide sets it again. _target, set by SetTarget, stays set across later Show calls and decides
 * whether Flix animations run.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace Teldavia.UI{
    public class Dialog : TeldaviaBehaviour {
    #region SERIALIZED FIELDS
        [SerializeField]
        TextMeshProUGUI _text;
        [SerializeField]
        CanvasGroup _canvasGroup;
        [SerializeField]
        AudioSource _audioSource;
    #endregion
    #region PRIVATE FIELDS
        /// <summary>
        /// Starts true so the box counts as closed before any Show.
        /// </summary>
        bool _closed = true;
        /// <summary>
        /// When true, Close leaves the box visible and only marks the line as read.
        /// </summary>
        bool _keepOpen;
    #endregion

        /// <summary>
        /// Seconds per fade; each frame changes alpha by deltaTime divided by this, so at 60 fps a
        /// fade takes about 15 frames.
        /// </summary>
        readonly float fadeOutTime = 0.25f;
        readonly float fadeInTime = 0.25f;

    #region STATIC
        public static Dialog instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<Dialog>();
                }

                return _instance;
            }
        }
        static Dialog _instance;
    #endregion
        void Start() {
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _closed = true;
        }
        Transform _target;
        /// <summary>
        /// When the target is Flix, places Flix three units from the player on the side it already
        /// stands on, then turns the two toward each other; Flix at x=10 and the player at x=4
        /// gives fp.x = 6, so Flix goes to x=7.
        /// </summary>
        public IEnumerator SetTarget(Transform t) {
            _target = t;

            if (_target.GetInstanceID() == Flix.instance.transform.GetInstanceID()) {
                Vector3 fp = Flix.instance.transform.position - PlayerController.instance.transform.position;

                Vector3 placeBetween = Vector3.right * 3;

                if (fp.x < 0) {
                    placeBetween *= -1;
                }

                fp = PlayerController.instance.transform.position + placeBetween;
                yield return Flix.instance.MoveTowardsPosition(fp);

                Flix.instance.LookAt(PlayerController.instance.transform.position);
                PlayerController.instance.transform.DOLookAt(fp, 0.7f);
            }
        }

        /// <summary>
        /// The loop stops once alpha passes 0.99 and alpha is then set to exactly 1; input is
        /// enabled only after the fade.
        /// </summary>
        IEnumerator CoShow(bool fadeIn) {
            if (fadeIn) {
                do {
                    yield return null;
                    _canvasGroup.alpha += Time.deltaTime / fadeInTime;
                } while (_canvasGroup.alpha <= 0.99);
            }
            _canvasGroup.alpha = 1;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
        }

        public IEnumerator Show(string text, bool waitClose, bool fadeIn, bool keepOpen, AudioClip audio = null) {

            if (fadeIn) {
                AudioManager.Instance.PlayUISFX(SFX.UI_OPEN_DIALOGUE);
                // A 0.2 second pause follows the open sound before the text and fade.
                yield return new WaitForSeconds(0.2f);
            }
            _text.text = text;

            _closed = false;
            _keepOpen = keepOpen;

            // Dialogue mode is set before the fade, but the clip plays only after CoShow ends, so
            // the voice starts with the box fully shown.
            if (audio != null) {
                AudioManager.Instance.SetDialogueMode();
               
            }

            yield return CoShow(fadeIn);

            if (audio != null) {
                _audioSource.PlayOneShot(audio);
             
            }

            // The speaking animation runs for the clip's length, and only for a voiced line aimed
            // at an object tagged "Flix".
            if (_target != null && _target.tag.Equals("Flix") && audio != null) {
                Flix.instance.PlaySpeakingAnimation(audio.length);
            }

            PlayerController.instance.PlayListeningAnimation();

            if (waitClose) { 
                // With waitClose the caller stays suspended until Close or the end of CoHide sets
                // _closed.
                yield return new WaitUntil(() => _closed);
            }
        }

        /// <summary>
        /// _closed is set only after the fade ends, so a Show waiting on it resumes once the box is
        /// invisible.
        /// </summary>
        IEnumerator CoHide() {
            do {
                yield return null;
                _canvasGroup.alpha -= Time.deltaTime / fadeOutTime;
            } while (_canvasGroup.alpha >= 0.01);
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            _closed = true;
        }

        public void Close() {
            _audioSource.Stop();
            // The keepOpen path leaves the box, the audio mode and the animations as they are; the
            // next Show replaces the text.
            if (_keepOpen) {
                AudioManager.Instance.PlayUISFX(SFX.UI_CLICK_NEXT);
                _closed = true;
                return;
            }
            // Nothing after this waits for the fade: animations stop and the close sound plays in
            // the same frame.
            AudioManager.Instance.SetNormalMode();
            StartCoroutine(CoHide());
            
            if (_target != null && _target.tag.Equals("Flix")) {
                Flix.instance.StopSpeakingAnimation();
            }

            PlayerController.instance.StopListeningAnimation();

            AudioManager.Instance.PlayUISFX(SFX.UI_CLOSE_DIALOGUE);
        }
    }
}
