/*
 * Spawns the spark and electric-hit particle prefabs at the pivot's position and rotation, and
 * plays the blocker-off sound.
 */
using UnityEngine;
using Teldavia;

public class ElectricBlockerExplosion : MonoBehaviour
{
    public GameObject sparkExplosionParticle;
    public GameObject hitEletricParticle;
    public Transform explosionPivot;

    public void Explode()
    {
        Instantiate(sparkExplosionParticle, explosionPivot.position, explosionPivot.rotation);
        Instantiate(hitEletricParticle, explosionPivot.position, explosionPivot.rotation);
        AudioManager.Instance.PlaySFX(SFX.LIGHTNING_BLOCKER_OFF);
    }
}
