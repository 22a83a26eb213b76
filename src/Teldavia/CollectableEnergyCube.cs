/*
 * A pickup consumed by any collider entering its trigger. It adds a cube to the player, plays the
 * collect sound, removes its collider against repeat pickups, raises OnCubeConsumed and destroys
 * itself after 1.3 s.
 */
using UnityEngine;

namespace Teldavia
{
    public class CollectableEnergyCube : TeldaviaBehaviour
    {
        [SerializeField] Animator animator;
        [SerializeField] Collider collider;

        public static event System.Action OnCubeConsumed;

        private void OnTriggerEnter(Collider other)
        {
            Consume();
        }

        public void Consume()
        {
            PlayerController.instance.AddEnergyCube();

            Singleton<AudioManager>.Instance.PlaySFX(SFX.COLLECT, transform);
            animator.SetTrigger(AnimationsID.CubeConsumed);

            Destroy(collider);

            if (OnCubeConsumed != null)
                OnCubeConsumed();

            Destroy(gameObject,1.3f);
        }
    }
}
