/*
 * One multiple-choice alternative: its text, a key, whether it is correct, and an optional
 * cinematic TabletRound plays when this wrong alternative is chosen.
 */
using Teldavia.Challenge.Data;
using Teldavia.Challenge.UI;
using System;
using UnityEngine;

namespace Teldavia.Challenge
{
    [Serializable]
    public class SelectionItem
    {
        public bool isCorrect;
        public string text;
        public string key;
        public Cinematic errorCinematic;
    }
}
