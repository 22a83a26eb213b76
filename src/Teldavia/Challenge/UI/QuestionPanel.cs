/*
 * Shows a question's prompt on the tablet in one of a few layouts, each a container object
 * switched on while the rest stay hidden. SetQuestion and SetTEC both start by hiding every
 * container, so only the layout they select is visible.
 */
using Teldavia.Challenge.Data;
using Teldavia.Dialogues;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace Teldavia.Challenge.UI
{

    public class QuestionPanel : TeldaviaBehaviour
    {

        [SerializeField]
        private GameObject _textOnlyGO;
        [SerializeField]
        private GameObject _textAndImageGO;
        [SerializeField]
        private GameObject _imageAndTextGO;
        [SerializeField]
        private GameObject _imageOnlyGO;

        [SerializeField]
        private TextMeshProUGUI _textOnly;
        [SerializeField]
        private TextMeshProUGUI _textAndImage;


        [SerializeField]
        private Image _imageAndText;
        [SerializeField]
        private Image _imageOnly;

        private void HideAll()
        {
            _textOnlyGO.SetActive(false);
            _textAndImageGO.SetActive(false);

            _imageAndTextGO.SetActive(false);
            _imageOnlyGO.SetActive(false);
        }

        public void SetQuestion(QuestionData question)
        {
            HideAll();

            // A null question leaves the panel blank.
            if (question == null)
            {
                return;
            }

            switch (question.questionType)
            {
			// TextOnly fills the text-only slot; ImageOnly shows the sprite alone.
			case QuestionType.TextOnly:
                    _textOnly.text = question.questionText;
                    _textOnlyGO.SetActive(true);
                    break;
                case QuestionType.ImageOnly:
                    _imageOnly.sprite = question.questionSprite;
                    // preserveAspect keeps the sprite's proportions inside the image rect.
                    _imageOnly.preserveAspect = true;
                    _imageOnlyGO.SetActive(true);
                    break;
                // TextAndImage turns on two containers: the text goes to _textAndImage and the
                // sprite to _imageAndText.
                case QuestionType.TextAndImage:
                    _textAndImage.text = question.questionText;
                    _imageAndText.sprite = question.questionSprite;
                    _imageAndText.preserveAspect = true;
                    _textAndImageGO.SetActive(true);
                    _imageAndTextGO.SetActive(true);
                    break;
                // Any other question type leaves everything hidden.
                default:
                    break;
            }
        }


        /// <summary>
        /// Shows the given text in the text-only layout, regardless of any question.
        /// </summary>
        public void SetTEC(string tecText)
        {
            HideAll();
            _textOnly.text = tecText;
            _textOnlyGO.SetActive(true);
        }
    }


}
