/*
 * On a physical collision, fires OnTouch and the optional Cinematic, then disables the collider
 * returned by GetComponent so later contacts stop firing.
 */
using UnityEngine;

namespace Teldavia
{
    public class TouchActivator : TeldaviaBehaviour
    {
        public Cinematic OnTouchActions;
        public UnityEngine.Events.UnityEvent OnTouch;

        void OnCollisionEnter(Collision collision)
        {
            OnTouch.Invoke();
            if(OnTouchActions != null)
            {
                OnTouchActions.Execute(this);
            }

            GetComponent<Collider>().enabled = false;
        }

    }
}
