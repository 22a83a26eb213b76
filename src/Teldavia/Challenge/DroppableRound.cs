/*
 * Checks a drag-and-drop round in which carryable items are placed on droppable areas arranged in
 * groups. StartRound registers a help cinematic with Flix. ValidateRound walks the groups in order
 * and fails at the first group whose matched count is wrong. Only when every group passes is the
 * help cleared and the victory path started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Teldavia.Challenge
{
    [Serializable]
    public class DroppableRound : RoundBase
    {
        public List<DroppableGroup> droppableGroups = new List<DroppableGroup>();

        public override void StartRound()
        {

            base.StartRound();

            // The help cinematic is used only when it has actions; a null or empty one falls back
            // to the start-round cinematic.
            if (onHelpCinematic == null || onHelpCinematic.actions == null || onHelpCinematic.actions.Length == 0)
            {
                Flix.instance.SetRoundHelp(this.onStartRoundCinematic);
            }
            else
            {
                Flix.instance.SetRoundHelp(onHelpCinematic);
            }
        }

        public override void ValidateRound()
        {
            foreach (var group in droppableGroups)
            {
                // Counts areas holding a carryable whose ID equals the group ID, but any wrong
                // item anywhere in the group makes the count 0. Example with matchsToValidate 2:
                // areas holding A, A and nothing pass, while A, A, B fail.
                var droppableAreas = group.droppableAreas.Where(a => a.CurrentCarryable != null && group.HasInvalidMatch() == false).Where(a => a.CurrentCarryable.carryableID == group.droppableGroupID);

                // The count must equal matchsToValidate exactly.
                if (droppableAreas.Count() == group.matchsToValidate)
                {
                    continue;
                }
                else
                {
                    // One failing group is enough: the error is counted once and later groups are
                    // not checked.
                    IncrementeErrorAndExecuteActions();
                    return;
                }
            }

            Flix.instance.UnSetRoundHelp();

            ExecuteVictoryActions();
        }

        [Serializable]
        public class DroppableGroup
        {
            public string droppableGroupID;
            public DroppableArea[] droppableAreas;
            public int matchsToValidate;
            public Transform group;
            

            /// <summary>
            /// Empty areas are ignored; only an occupied area whose carryable ID differs from
            /// droppableGroupID counts as invalid.
            /// </summary>
            public bool HasInvalidMatch()
            {

                if (droppableAreas
                    .Where(c => c.CurrentCarryable != null)
                    .Any(a => a.CurrentCarryable.carryableID != this.droppableGroupID))
                {
                    return true;
                }

                return false;
            }

        }
    }
}
