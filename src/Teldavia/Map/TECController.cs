/*
 * Reveals a map marker only when every concept of one episode holds a nonzero value in the user's
 * concept map, then fades it in and bobs its balloon; pressing it opens the map tablet for this
 * marker's index. Start first makes the group transparent and ignores raycasts, so a marker for an
 * unfinished episode stays invisible and can't be pressed.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Teldavia.Persistence;

namespace Teldavia.Map
{
    public class TECController : TeldaviaBehaviour, IPointerDownHandler
    {
        #region SERIALIZED FIELDS
        [SerializeField]
        int _tecIndex;

        /// <summary>
        /// Used as a string key into conceptMap.episodes, so 5 looks up "5".
        /// </summary>
        [Range(1, 32)]
        [SerializeField]
        int _episodeLiberation;

        [SerializeField]
        CanvasGroup _canvasGroup;

        [SerializeField]
        RectTransform _baloolRT;
        #endregion
        
        private void Start() {
            //The btn will only appear on the map if the player reach the record
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;

            // Stars don't matter here: a concept list such as {1,0,2} keeps the marker hidden
            // because of the 0, while {1,1,3} reveals it.
            string episodeID = _episodeLiberation.ToString();

            //All episode concepts need to have been complete! Doesnt need to have received the stars
            if (!UserProfile.Instance.conceptMap.episodes[episodeID].GetConcepts().All(c => c != 0))
            {
                return;
            }

            // The fade is scheduled through Invoke with 1.5f, while the balloon starts bobbing
            // right away.
            Invoke(1.5f, AnimateSelf);
            AnimateBaloon();
        }

        void AnimateSelf()
        {
            AudioManager.Instance.PlayUISFX(SFX.MAP_TEC_INIT);

            // Input is switched on only when the one-second fade completes, so presses during the
            // fade don't register.
            _canvasGroup.DOFade(1, 1).OnComplete(() => {
                _canvasGroup.interactable = true;
                _canvasGroup.blocksRaycasts = true;
            });
        }

        void AnimateBaloon()
        {
            // A loop count of -1 repeats forever, swinging the balloon between its current local Y
            // and 80.
            _baloolRT.DOLocalMoveY(80, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }

        /// <summary>
        /// MapController.OpenTablet returns early if the tablet is already open, so repeated
        /// presses do nothing.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
            MapController.instance.OpenTablet(_tecIndex);
        }
    }
}
