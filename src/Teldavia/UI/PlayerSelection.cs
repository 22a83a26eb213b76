/*
 * Lets the player choose between two hero avatars, saving the chosen resource path under
 * "HERO_PATH" and swapping the two images between selected and plain sprites. InitializeMenu must
 * be called first, since until then both select methods return without effect. It restores the
 * saved choice silently, picking aventureira for any stored value other than the aventureiro path,
 * and starts a looping pulse on the label.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Teldavia.Persistence;

namespace Teldavia.UI
{
    public class PlayerSelection : Singleton<PlayerSelection>
    {
        /// <summary>
        /// Becomes true with any selection, including the one InitializeMenu makes, so it's true
        /// from the moment the menu is initialized.
        /// </summary>
        public bool AvatarSelected { get; private set; }
        
        #region SERIALIZED FIELDS
        [Header("AVENTUREIRO")]
        [SerializeField]
        Image _aventureiroImg;
        [SerializeField]
        Sprite _aventureira;
        [SerializeField]
        Sprite _aventureiraSelected;

        [Header("AVENTUREIRA")]
        [SerializeField]
        Image _aventureiraImg;
        [SerializeField]
        Sprite _aventureiro;
        [SerializeField]
        Sprite _aventureiroSelected;

        [SerializeField]
        string _aventureiroResourcePath;
        [SerializeField]
        string _aventureiraResourcePath;
        [SerializeField]
        TMP_Text _lbl;
        #endregion

        /// <summary>
        /// Guards both select methods against calls made before InitializeMenu.
        /// </summary>
        bool _menuInitialized;

        public void InitializeMenu()
        {
            _menuInitialized = true;
            if (PersistenceManager.Instance.GetString("HERO_PATH").Equals(_aventureiroResourcePath))
            {
                SelectAventureiro(false);
            }
            else
            {
                SelectAventureira(false);
            }

            // The label swings between its current scale and 1.1 every 0.8 seconds, forever.
            _lbl.transform.DOScale(1.1f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// InitializeMenu passes false to restore the saved choice without a click sound; every
        /// call writes the choice to persistence immediately.
        /// </summary>
        public void SelectAventureiro(bool playSound = true)
        {
            if (!_menuInitialized) return;

            if (playSound)
            {
                AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_CLICK_SELECTION);
            }
            PersistenceManager.Instance.SetString("HERO_PATH", _aventureiroResourcePath);
            _aventureiroImg.sprite = _aventureiroSelected;
            _aventureiraImg.sprite = _aventureira;

            AvatarSelected = true;
        }

        public void SelectAventureira(bool playSound = true)
        {
            if (!_menuInitialized) return;

            if (playSound)
            {
                AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_CLICK_SELECTION);
            }
            PersistenceManager.Instance.SetString("HERO_PATH", _aventureiraResourcePath);
            _aventureiroImg.sprite = _aventureiro;
            _aventureiraImg.sprite = _aventureiraSelected;

            AvatarSelected = true;
        }
    }
}
