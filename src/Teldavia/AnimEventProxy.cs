/*
 * Forwards animation events raised on this object either to the player controller singleton or to
 * one of two foot smoke particle systems. This lets animation clips trigger grabbing, drop sounds,
 * tablet glow and footstep smoke.
 */
using Teldavia;
using UnityEngine;

namespace Teldavia
{
    public class AnimEventProxy : TeldaviaBehaviour
    {

        public ParticleSystem rightFootSmokePS;
        public ParticleSystem leftFootSmokePS;

        public void PlayDropSfx()
        {
            PlayerController.instance.PlayDropSfx();
        }

        public void GrabCarryable()
        {
            PlayerController.instance.GrabCarryable();
        }

        public void TurnOnTablet()
        {
            PlayerController.instance.TabletEmissiveOn();
        }

        public void TurnOffTablet()
        {
            PlayerController.instance.TabletEmissiveOff();
        }

        /// <summary>
        /// Each foot handler plays its particle system and needs that field assigned in the
        /// Inspector.
        /// </summary>
        public void RightFoot()
        {
            rightFootSmokePS.Play();
        }

        public void LeftFoot()
        {
            leftFootSmokePS.Play();
        }
    }
}
