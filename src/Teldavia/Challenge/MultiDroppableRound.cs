/*
 * Checks a round where carryables are dropped into square zones, each centered on a
 * ValidationItem's particle system. While enabled, it listens to the player's lift and drop events
 * to show the zones' particles during a carry. It removes those listeners when a scene load begins
 * or when it is disabled. ValidateRound collects the carryables overlapping each zone and judges
 * them all with the round's single validationType. Any failing zone costs one error; if all pass,
 * the help is cleared and the victory path starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Teldavia.Challenge
{
    [Serializable]
    public class MultiDroppableRound : RoundBase
    {

        /// <summary>
        /// Efeito que sera exibido para o player ao redor da área dropável
        /// </summary>
        [Tooltip("Efeito que sera exibido para o player ao redor da área dropável")]
        public GameObject fx;
        /// <summary>
        /// Only colliders on these layers are found by the overlap test in ValidateRound.
        /// </summary>
        public LayerMask layer;
        /// <summary>
        /// One rule for the whole round: every ValidationItem is judged by the same type.
        /// </summary>
        public ValidationType validationType;
        public List<ValidationItem> validationItens = new List<ValidationItem>();
        /// <summary>
        /// One validation zone; size is the square's side in world units. totalSum is read by
        /// TOTALSUM, groupID by MATCHGROUP, and itemAmount by MATCHGROUP and ITEMTYPE. canBeEmpty
        /// is read by all three.
        /// </summary>
        [Serializable]
        public class ValidationItem
        {
            public Color gizmoColor;
            public string groupID;
            public ParticleSystem validationAreaParticle;
            public float size;
            public float totalSum;
            public bool canBeEmpty;
            public int itemAmount;

            /// <summary>
            /// Starts the gizmo color at white, because default(Color) has zero alpha and would
            /// draw nothing.
            /// </summary>
            public ValidationItem()
            {
                gizmoColor = Color.white;
            }
        }

        public enum ValidationType
        {
            TOTALSUM,
            MATCHGROUP,
            ITEMTYPE
        }



        public override void StartRound()
        {
            base.StartRound();

            if (onHelpCinematic == null || onHelpCinematic.actions == null || onHelpCinematic.actions.Length == 0)
            {
                Flix.instance.SetRoundHelp(this.onStartRoundCinematic);
            }
            else
            {
                Flix.instance.SetRoundHelp(onHelpCinematic);
            }
        }

        /// <summary>
        /// Set once a scene load begins, so OnDisable during that unload skips removing listeners
        /// already removed.
        /// </summary>
        bool _isLoadingNewScene;
        public virtual void OnEnable()
        {
            // Each subscription made here is removed by OnBeforeLoadNewScene when a scene load
            // starts, or otherwise by OnDisable.
            PlayerController.instance.OnCarryableLifted.AddListener(Player_OnCarryableLiftedListener);
            PlayerController.instance.OnCarryableDroped.AddListener(Player_OnCarryableDropedListener);
            Singleton<SceneLoader>.Instance.BeforeLoadScene += OnBeforeLoadNewScene;
        }

        void OnBeforeLoadNewScene()
        {
            _isLoadingNewScene = true;
            PlayerController.instance.OnCarryableLifted.RemoveListener(Player_OnCarryableLiftedListener);
            PlayerController.instance.OnCarryableDroped.RemoveListener(Player_OnCarryableDropedListener);

            Singleton<SceneLoader>.Instance.BeforeLoadScene -= OnBeforeLoadNewScene;
        }

        public virtual void OnDisable()
        {

            // isApplicationQuitting comes from the base class. During quit, or after
            // OnBeforeLoadNewScene has already unsubscribed, nothing is removed here.
            if (isApplicationQuitting || _isLoadingNewScene)
            {
                return;
            }

            PlayerController.instance.OnCarryableLifted.RemoveListener(Player_OnCarryableLiftedListener);
            PlayerController.instance.OnCarryableDroped.RemoveListener(Player_OnCarryableDropedListener);
            Singleton<SceneLoader>.Instance.BeforeLoadScene -= OnBeforeLoadNewScene;
        }



        public override void ValidateRound()
        {

            bool isOK = true;

            foreach (var item in validationItens)
            {
                // The half-extents give an axis-aligned box size wide, 2 tall and size deep around
                // the particle; size 4, for example, reaches 2 units to each side. Each hit
                // collider is mapped to its Carryable, and colliders without one are dropped. An
                // object with two colliders inside the box therefore appears twice.
                var overlapResults = Physics.OverlapBox(item.validationAreaParticle.transform.position, new Vector3(item.size / 2, 1, item.size / 2), Quaternion.identity, layer)
                    .Select(c => c.GetComponent<Carryable>())
                    .Where(c => c != null).ToArray();

                // The &= still calls Validate for every item after a failure, and the round fails
                // if any one item fails.
                isOK &= Validate(item, overlapResults);
            }


            if (isOK == false)
            {
                IncrementeErrorAndExecuteActions();
                return;
            }

            Flix.instance.UnSetRoundHelp();

            ExecuteVictoryActions();
        }

        bool Validate(ValidationItem item, Carryable[] carryables)
        {

            switch (this.validationType)
            {
                case ValidationType.TOTALSUM:

                    // An empty zone fails unless canBeEmpty is set. An allowed-empty zone passes
                    // without its sum being checked.
                    if (carryables.Length == 0 && !item.canBeEmpty)
                    {
                        return false;
                    }
                    else if (carryables.Length > 0)
                    {
                        var totalSum = 0;
                        var convertedID = 0;
                        // Only IDs that parse as integers are added; others contribute nothing.
                        // Example: IDs 2, 3 and x sum to 5, which passes when totalSum is 5.
                        for (int i = 0; i < carryables.Length; i++)
                        {
                            if (Int32.TryParse(carryables[i].carryableID, out convertedID))
                            {
                                totalSum += convertedID;
                            }
                        }

                        // The int sum is compared with the float totalSum, so a fractional
                        // totalSum never matches.
                        if (totalSum != item.totalSum)
                        {
                            return false;
                        }
                    }

                    break;
                case ValidationType.MATCHGROUP:
                    if (carryables.Length == 0 && !item.canBeEmpty)
                    {
                        return false;
                    }
                    else if (carryables.Length != item.itemAmount)
                    {
                        return false;
                    }
                    else if (carryables.Length > 0)
                    {
                        // Every carryable must carry exactly groupID.
                        if (!carryables.All(a => a.carryableID == item.groupID))
                        {
                            return false;
                        }
                    }

                    break;
                case ValidationType.ITEMTYPE:
                    // Same empty and count rules as MATCHGROUP, but any single shared ID is
                    // accepted.
                    if ((carryables.Length == 0 && !item.canBeEmpty)
                        ||
                        item.itemAmount != carryables.Length)
                    {
                        return false;
                    }
                    else if (carryables.Length > 0)
                    {
                        // Groups the carryables by ID, and more than one distinct ID fails.
                        // Example with itemAmount 2: A, A passes, while A, B fails.
                        var groups = carryables.GroupBy(c => c.carryableID, (key, c) => c.FirstOrDefault());
                        if (groups.Count() > 1)
                        {
                            return false;
                        }

                    }
                    break;
                default:
                    break;
            }

            return true;


        }

        /// <summary>
        /// Shows every zone's particles while the player carries something; the drop listener stops
        /// them again.
        /// </summary>
        private void Player_OnCarryableLiftedListener()
        {
            for (int i = 0; i < validationItens.Count; i++)
            {
                validationItens[i].validationAreaParticle.Play();
            }
        }

        private void Player_OnCarryableDropedListener()
        {
            for (int i = 0; i < validationItens.Count; i++)
            {
                validationItens[i].validationAreaParticle.Stop();
            }
        }

        void OnDrawGizmos()
        {
            for (int i = 0; i < validationItens.Count; i++)
            {
                Gizmos.color = validationItens[i].gizmoColor;
                // The gizmo is drawn 1 unit tall, while the overlap box in ValidateRound is 2
                // tall; width and depth match.
                Gizmos.DrawWireCube(validationItens[i].validationAreaParticle.transform.position, new Vector3(validationItens[i].size, 1, validationItens[i].size));
            }
        }
    }
}
