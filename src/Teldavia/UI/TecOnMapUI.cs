/*
 * Fills the tablet's tech panel from an inspector list indexed by tech id, loading the balloon and
 * base sprites from Resources by path, then fades the panel in after 1.2 seconds and enables
 * input. Start hides it, and IsOpen checks alpha for exactly 1.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teldavia.UI {
    public class TecOnMapUI : MonoBehaviour{
        #region SERIALIZED FIELDS
        [SerializeField]
        CanvasGroup _canvasGroup;
        [SerializeField]
        TextMeshProUGUI _tecNameText;  
        [SerializeField]
        TextMeshProUGUI _tecDescText;  
        [SerializeField]
        Image _balloonImage;
        [SerializeField]
        Image _baseImage;

        [SerializeField]
        List<TECInfo> _tecInfoList;
        #endregion

        void Start() {
            Hide();
        }

        /// <summary>
        /// TecId indexes _tecInfoList directly, so it is zero-based and must be below the list
        /// count, or the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerator Show(int TecId) {

            _tecNameText.text = _tecInfoList[TecId].tecName;
            _tecDescText.text = _tecInfoList[TecId].tecDescription;

            // Resources.Load returns null for a path it can't find, which leaves the image with no
            // sprite.
            _balloonImage.sprite = Resources.Load<Sprite>(_tecInfoList[TecId].balloonSpritePath);
            _baseImage.sprite = Resources.Load<Sprite>(_tecInfoList[TecId].baseSpritePath);

            yield return new WaitForSeconds(1.2f);
            _canvasGroup.DOFade(1, 0.2f);
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            yield return null;
        }

        public void Hide() {
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        public bool IsOpen() {
            return _canvasGroup.alpha == 1;
        }

        #region INTERNAL DATA STRUCT
        /// <summary>
        /// One entry per tech; the sprite paths are relative to a Resources folder.
        /// </summary>
        [System.Serializable]
        public struct TECInfo {
            public string tecName;
            public string balloonSpritePath;
            public string baseSpritePath;
            public string tecDescription;
        }
        #endregion
    }
}
