/*
 * A two-state lever the player toggles by interacting. Interact flips leverOn at once and chooses
 * a push or pull player animation from which of two reference points the player is nearer. It
 * plays the lever sound after 0.7 or 0.35 seconds, and after 2.2 seconds it sets the handle angle
 * and indicator color, fires the matching UnityEvent and optional Cinematic, then calls the end
 * callback. Start applies the serialized initial state without firing events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Teldavia
{
    public class Lever : InteractableBase
    {
        /// <summary>
        /// Local Z rotations in degrees for the on and off poses; SetAngle interpolates between
        /// them.
        /// </summary>
        public float leverOnAngle = -10f;
        public float leverOffAngle = -42f;

        [SerializeField]
        MeshRenderer _onOffLit;
        public Transform posRef1, posRef2;
       public Transform lever;
        [SerializeField]
        bool leverOn = false;
        public UnityEvent OnLeverOn;
        public UnityEvent OnLeverOff;

        public Cinematic OnLeverOnCinematic;
        public Cinematic OnLeverOffCinematic;

        /// <summary>
        /// Records which side the player stands on. SetOn and SetOff reset it to false before
        /// setting the angle, so the final pose does not depend on it.
        /// </summary>
        bool _invertedAnimation;

        public bool IsOn
        {
            get { return leverOn; }
        }

        public void Start()
        {
            if(leverOn)
            {
                SetOn();
            }
            else
            {
                SetOff();
            }
        }

        /// <summary>
        /// The player goes to whichever reference point is closer, and to posRef1 when the
        /// distances tie.
        /// </summary>
        public override Vector3 InteractionPosition()
        {
            if (InvertAnimation()) return posRef2.position;
            return posRef1.position;
        }

        public override void Interact(Action endOfInteractionCallback)
        {
            float delay = 0.7f;
            // The state flips immediately, so IsOn already reports the new value during the 2.2
            // second wait before visuals and events follow.
            leverOn = !leverOn;
            _invertedAnimation = InvertAnimation();
            // Turning on from posRef1's side pulls and from posRef2's side pushes; turning off
            // does the opposite. A push plays the sound sooner, at 0.35 seconds instead of 0.7.
            if (leverOn)
            {
                if(_invertedAnimation)
                {
                    PlayerController.instance.PushLever(this);
                    delay = 0.35f;
                }
                else
                {
                    PlayerController.instance.PullLever(this);
                }

            }
            else
            {
                if (_invertedAnimation)
                {
                    PlayerController.instance.PullLever(this);
                }
                else
                {
                    PlayerController.instance.PushLever(this);
                    delay = 0.35f;
                }
            }

            Invoke(delay, () =>
            {
                AudioManager.Instance.PlaySFX(SFX.OBJ_LEVER, transform);
            });

            Invoke(2.2f, () =>
            {
                if (leverOn)
                {
                    SetOn();
                    OnLeverOn.Invoke();

                    if (OnLeverOnCinematic != null) OnLeverOnCinematic.Execute(this);
                }
                else
                {
                    SetOff();
                    OnLeverOff.Invoke();

                    if (OnLeverOffCinematic != null) OnLeverOffCinematic.Execute(this);
                }

                if (endOfInteractionCallback != null) endOfInteractionCallback();

            });
        }

        /// <summary>
        /// True only when the player is strictly closer to posRef2 than to posRef1.
        /// </summary>
        bool InvertAnimation()
        {
            Vector3 playerPosition = PlayerController.instance.transform.position;
            float distance1 = Vector3.Distance(playerPosition, posRef1.position);
            float distance2 = Vector3.Distance(playerPosition, posRef2.position);
            return distance1 > distance2;
        }

        public void SetOn()
        {
            _invertedAnimation = false;
            SetAngle(1);
            // Reading material gives this renderer its own material instance, so the color change
            // affects only this lever.
            _onOffLit.material.color = Color.green;
        }

        public void SetOff()
        {
            _invertedAnimation = false;
            SetAngle(0);
            _onOffLit.material.color = Color.red;
        }

        /// <summary>
        /// angle is a 0 to 1 fraction: 0 gives leverOffAngle (-42 by default), 1 gives leverOnAngle
        /// (-10), and 0.5 gives -26. When _invertedAnimation is set, the fraction is mirrored.
        /// </summary>
        public void SetAngle(float angle)
        {
            if (_invertedAnimation)
                lever.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(leverOffAngle, leverOnAngle, 1f -angle));
            else
                lever.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(leverOffAngle, leverOnAngle, angle));
        }
    }
}
