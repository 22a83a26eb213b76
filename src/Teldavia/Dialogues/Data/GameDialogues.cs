/*
 * Serializable containers for dialogue data: GameDialogues holds an array of EdisodeDialogues, and
 * each of those wraps an array of DialogueItem.
 */
using System;
using Teldavia.Dialogues;
using UnityEngine;

namespace Teldavia.Dialogues.Data
{
    [System.Serializable]
    public struct GameDialogues
    {
        public EdisodeDialogues[] episodeDialogues;
    }

    [System.Serializable]
    public struct EdisodeDialogues
    {
        public DialogueItem[] dialogues;
    }
}
