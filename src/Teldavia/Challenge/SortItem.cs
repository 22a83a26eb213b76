/*
 * Serializable record for one ordering item: its text, a key and an integer correctIndex.
 */
using Teldavia.Challenge.Data;
using Teldavia.Challenge.UI;
using System;
using UnityEngine;

namespace Teldavia.Challenge
{
    [Serializable]
    public class SortItem
    {
        public int correctIndex;
        public string text;
        public string key;
    }
}
