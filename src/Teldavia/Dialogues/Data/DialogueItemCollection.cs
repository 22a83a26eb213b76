/*
 * ScriptableObject asset holding a plain array of DialogueItem entries.
 */
using UnityEngine;

namespace Teldavia.Dialogues.Data
{
    public class DialogueItemCollection: ScriptableObject
    {
        public DialogueItem[] dialogues;
    }
}
