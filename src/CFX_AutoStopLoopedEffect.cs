/*
 * Stops the attached particle system and its children a set time after each enable. At that moment
 * it also disables any CFX_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{

    public float effectDuration = 2.5f;
    float d;
    
    void OnEnable()
    {
        d = effectDuration;
    }

    void Update()
    {
        // Once the countdown passes zero it stays idle until OnEnable resets it.
        if (d > 0)
        {
            d -= Time.deltaTime;

            if (d <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);

                CFX_Demo_Translate translation = gameObject.GetComponent<CFX_Demo_Translate>();
                if (translation != null)
                {
                    translation.enabled = false;
                }
            }
        }
    }
}
