/*
 * Cycles through a list of GameObjects used as visual states. Start activates only the one at
 * _startIndex. Each interaction advances to the next state, wrapping to the first, before running
 * the inherited event and cinematic. GetState and GetAllStates report states by GameObject name
 * for IStateResolver.
 */
using Teldavia.Challenge;
using System;
using UnityEngine;

namespace Teldavia
{
    public class StateMachineInteractable : SimpleInteractable, IStateResolver
    {
        [SerializeField]
        private GameObject[] _states;
        [SerializeField]
        private int _startIndex;

        private int _currentIndex;
        private int _maxStates;

        private void Start()
        {
            _maxStates = _states.Length;
            _currentIndex = _startIndex;
            UpdateState();
        }

        private void UpdateState()
        {
            for (int i = 0; i < _maxStates; i++)
            {
                _states[i].SetActive(i == _currentIndex);
            }
        }

        private void NextState()
        {
            _states[_currentIndex].SetActive(false);
            // The index wraps around; for example, with 3 states index 2 goes to 0.
            _currentIndex = (_currentIndex + 1) % _maxStates;
            _states[_currentIndex].SetActive(true);
        }

        public override void Interact(Action endOfInteractionCallback)
        {
            NextState();
            base.Interact(endOfInteractionCallback);
        }

        public string GetState()
        {
            // States are identified by GameObject name, so two states with the same name read the
            // same.
            return _states[_currentIndex].name;
        }

        public string[] GetAllStates()
        {
            string[] values = new string[_maxStates];
            for (int i = 0; i < _maxStates; i++)
            {
                values[i] = _states[i].name;
            }
            return values;
        }
    }
}
