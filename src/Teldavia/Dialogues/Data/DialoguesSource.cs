/*
 * Defines a dialogue source asset holding GameDialogues, creatable from the Dialogue/Source menu.
 * Also defines the DialogueItem record of a key, text, game and episode.
 */
using UnityEngine;

namespace Teldavia.Dialogues.Data
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Dialogue Source", menuName = "Dialogue/Source", order = 0)]
    public class DialoguesSource : ScriptableObject
    {
        public GameDialogues[] gameDialogues;
    }

    [System.Serializable]
    public class DialogueItem
    {
        public string key;
        public string text;
        public Game game;
        /// <summary>
        /// The inspector limits episode to 0 through 32, the same span as the numbered bundle
        /// entries.
        /// </summary>
        [Range(0,32)]
        public int episode;
    }
}
