/*
 * Displays one multiple-choice alternative as a toggle with text and a background image. It
 * restyles the item when it is selected, reset or ruled out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teldavia.Challenge.UI
{
    public class SelectionItemUI : TeldaviaBehaviour
    {
        [SerializeField]
        Image bgImage;
        [SerializeField]
        TextMeshProUGUI alternativeText;
        [SerializeField]
        Toggle alternativeToogle;

        public Toggle AlternativeToogle
        {
            get
            {
                return alternativeToogle;
            }
        }

        /// <summary>
        /// Readies the item for a new question: unchecked, clickable and with white text, undoing
        /// DisableMe.
        /// </summary>
        public void SetAlternative(SelectionItem option)
        {
            alternativeText.text = option.text;
            alternativeToogle.isOn = false;
            alternativeToogle.interactable = true;
            alternativeText.color = Color.white;
        }

        public void SetSelected(bool selected)
        {
            bgImage.color = selected ? Color.green : Color.white;

            // The text takes the background color, so both turn green when selected and white
            // otherwise.
            alternativeText.color = bgImage.color;
            Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_CLICK_SELECTION);
        }

        /// <summary>
        /// Used after a wrong answer: the item is unchecked, greyed and no longer clickable.
        /// </summary>
        public void DisableMe()
        {
            alternativeToogle.isOn = false;
            alternativeText.color = Color.gray;
            alternativeToogle.interactable = false;
        }
    }

}
