/*
 * Shows a marker while enabled; pressing Enter reveals the challenge canvas, freezes the player
 * and disables this component.
 */
using UnityEngine;

namespace Teldavia {
    public class ChallengeStart : MonoBehaviour
    {
        public CanvasGroup challengeCanvas;
        public CanvasGroup markCanvas;

        private void OnEnable()
        {
            markCanvas.alpha = 1;
        }

        private void OnDisable()
        {
            markCanvas.alpha = 0;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                challengeCanvas.alpha = 1;
                // Disabling runs OnDisable, which hides the marker, and stops Update, so Enter
                // acts only once.
                enabled = false;
                PlayerController.instance.Freeze();
            }
        }
    }
}
