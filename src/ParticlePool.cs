/*
 * Gives one scene-wide object that moves a single smoke particle system to a given position and
 * plays it. The instance is looked up in the scene on first access and cached for later calls.
 */
using Teldavia;
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
    private static ParticlePool _instance = null;

    public static ParticlePool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ParticlePool)) as ParticlePool;
                // If no pool is in the scene, an error is logged and an empty pool object is
                // created, so callers still get a non-null reference.
                if (_instance == null)
                {
                    Debug.LogError("PARTICLE POOL NOT FOUND");

                    _instance = new GameObject("EMPTY PARTICLE POOL", typeof(ParticlePool)).GetComponent<ParticlePool>();
                }
            }
            return _instance;
        }
    }

    [SerializeField]
    private ParticleSystem puffSmokeEffect;
    
    public GameObject carryableParticlePrefab;

    public void PlayPuffSmokeFX(Transform tPos)
    {
        puffSmokeEffect.transform.position = tPos.position;
        puffSmokeEffect.Play();
    }
}
