/*
 * Shows one sortable alternative and its rank button. A click on an unranked item takes the next
 * rank from the parent SortAlternativePanel, while a reset or an answer reveal sets the rank
 * directly.
 */
using Teldavia.Challenge.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teldavia.Challenge.UI
{
    public class SortItemUI : TeldaviaBehaviour
    {
        [SerializeField] private TextMeshProUGUI _alternativeText;
        [SerializeField] private Button _button;
        [SerializeField] private TextMeshProUGUI _buttonLabel;
        [SerializeField] private SortAlternativePanel _parentPanel;

        public int SelectedIndex => _selectedIndex;
        private int _selectedIndex;

        public void SetAlternative(SortItem sortOption, bool setAnswer = false)
        {
            // With setAnswer the correct rank is shown; otherwise the rank is 0, which means
            // unranked.
            _selectedIndex = setAnswer ? sortOption.correctIndex : 0;
            _buttonLabel.text = setAnswer ? _selectedIndex.ToString() : string.Empty;
            _alternativeText.text = sortOption.text;
        }

        public void SortButtonHandler()
        {
            // Items that already have a rank ignore clicks, so each item uses at most one rank
            // until it is reset.
            if (_selectedIndex == 0)
            {
                Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_CLICK_SELECTION);
                _selectedIndex = _parentPanel.GetNextIndex();
                _buttonLabel.text = _selectedIndex.ToString();
            }
        }
    }
}
