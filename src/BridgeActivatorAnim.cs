/*
 * Reveals a bridge tile by tile: after startDelay, each tile in bridgeTiles is activated and plays
 * a tile sound on its own AudioSource, delayBetweenTiles apart. The reverse run hides the tiles
 * from last to first in the same way.
 */
using System.Collections;
using System.Collections.Generic;
using Teldavia;
using UnityEngine;

public class BridgeActivatorAnim : MonoBehaviour
{
    public float startDelay = 1f;
    public float delayBetweenTiles = 0.1f;

    public GameObject[] bridgeTiles;

    public void EnableBridge()
    {
        // An empty array is filled once with the direct children in hierarchy order and kept.
        if(bridgeTiles.Length == 0){
            bridgeTiles = new GameObject[transform.childCount];
            for(int c = 0; c < transform.childCount; c++){
                bridgeTiles[c] = transform.GetChild(c).gameObject;
            }
        }
        StartCoroutine(ActivateBridge());
    }

    IEnumerator ActivateBridge()
    {
        yield return new WaitForSeconds(startDelay);
        // With startDelay 1, a gap of 0.1 and 5 tiles, the tiles appear from 1.0 to 1.4 s.
        for(int c = 0; c < bridgeTiles.Length; c++)
        {
            bridgeTiles[c].SetActive(true);
            Singleton<AudioManager>.Instance.PlaySFX(SFX.BRIDGE_TILE_ON, bridgeTiles[c].GetComponent<AudioSource>());
            yield return new WaitForSeconds(delayBetweenTiles);
        }
    }

    public void EnableReverseBridge()
    {
        StartCoroutine(ActivateReverseBridge());
    }

    IEnumerator ActivateReverseBridge()
    {
        yield return new WaitForSeconds(startDelay);
        // Uses bridgeTiles as it stands; only EnableBridge fills it from the children.
        for (int c = bridgeTiles.Length - 1; c >= 0; c--)
        {
            Singleton<AudioManager>.Instance.PlaySFX(SFX.BRIDGE_TILE_ON, bridgeTiles[c].GetComponent<AudioSource>());
            bridgeTiles[c].SetActive(false);
            yield return new WaitForSeconds(delayBetweenTiles);
        }
    }

}
