/*
 * Checks a round by comparing the states reported by a set of resolvers against an expected count
 * per state. StartRound registers a help cinematic with Flix. ValidateRound tallies the resolvers'
 * current states against a copy of counts and passes only when every expected count is met
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Teldavia.Challenge
{
    public class StateRound : RoundBase
    {
        public StateResolverWrapper[] stateResolvers;

        [SerializeField]
        public StateDictionary[] counts;

        public override void StartRound()
        {
            base.StartRound();

            if (onHelpCinematic == null || onHelpCinematic.actions == null || onHelpCinematic.actions.Length == 0)
            {
                Flix.instance.SetRoundHelp(onStartRoundCinematic);
            }
            else
            {
                Flix.instance.SetRoundHelp(onHelpCinematic);
            }
        }

        public override void ValidateRound()
        {
            // Works on a copy so counts keeps its configured values for the next validation.
            List<StateDictionary> copy = new List<StateDictionary>();
            foreach (var state in counts)
            {
                copy.Add(new StateDictionary() { state = state.state, count = state.count });
            }
            for (int i = 0; i < stateResolvers.Length; i++)
            {
                // Each resolver decrements the entry for its reported state. First throws when no
                // entry matches, so every reachable state needs an entry. Example: counts on 2,
                // off 1 with resolvers reporting on, on, off leaves every entry at zero.
                copy.First(s => s.state.Equals(stateResolvers[i].GetState())).count--;
            }

            bool isOk = true;
            foreach (var state in copy)
            {
                // Every entry must end at exactly 0. Resolvers reporting on, off, off against on
                // 2, off 1 leave on 1 and off -1, which fails.
                isOk &= state.count == 0;
            }

            if (!isOk)
            {
                IncrementeErrorAndExecuteActions();
                return;
            }

            Flix.instance.UnSetRoundHelp();
            ExecuteVictoryActions();
        }
    }

    [Serializable]
    public class StateDictionary
    {
        /// <summary>
        /// state is matched with Equals against GetState(), and count is how many resolvers must
        /// report it.
        /// </summary>
        public string state;
        public int count = 0;
    }
}
