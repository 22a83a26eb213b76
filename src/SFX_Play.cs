/*
 * Plays an audio source once after a delay. If the disable delay is nonzero, it stops the source
 * that many seconds after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SFX_Play : MonoBehaviour
{
    public float delay;
    public AudioSource aSource;
    public float disableDelay;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);

        aSource.Play();

        if (disableDelay != 0)
        {
            yield return new WaitForSeconds(disableDelay);
            aSource.Stop();
        }
    }
}
