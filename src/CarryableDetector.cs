/*
 * Lights up carryable objects near the player. Every 0.3 seconds a coroutine checks a sphere of
 * radius 6 around this object on the chosen layers. Each Carryable found there that was not
 * tracked before starts its particles and is recorded by its collider's instance ID. Tracked ones
 * no longer in the sphere stop their particles and are dropped. When the player drops a carryable,
 * all tracked objects are released.
 */
using Teldavia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarryableDetector : TeldaviaBehaviour {

    /// <summary>
    /// Keys are collider instance IDs, not carryable IDs, matching what the overlap query returns.
    /// </summary>
    private Dictionary<int, Teldavia.Carryable> _carryablesOnSight = new Dictionary<int, Carryable>();
    /// <summary>
    /// Holds at most 20 hits per check; the overlap query fills only this many entries, and the
    /// rest are ignored.
    /// </summary>
    [SerializeField] private Collider[] _colliderCache = new Collider[MAX_CARRYABLES];
    [SerializeField] private LayerMask _layerMask;
    private const int MAX_CARRYABLES = 20;

    private void OnEnable() {
        StartCoroutine(DetectCarryables());
        PlayerController.instance.OnCarryableDroped.AddListener(ReleaseAll);

    }

    private void OnDisable() {
        if (isApplicationQuitting)
            return;

        // Stopping the coroutine leaves any particles that are playing as they are; only a drop
        // event or a later check stops them.
        StopAllCoroutines();
        PlayerController.instance.OnCarryableDroped.RemoveListener(ReleaseAll);
    }

    IEnumerator DetectCarryables() {

        int count = 0;
        List<int> removeIDs = new List<int>();
        bool contains;


        while (true) {
            ClearCache();
            removeIDs.Clear();

            count = Physics.OverlapSphereNonAlloc(transform.position, 6, _colliderCache, _layerMask);

            // With nothing in range, every tracked item is released at once; with nothing in range
            // and nothing tracked, the loop just waits.
            if (count == 0 && _carryablesOnSight.Count > 0) {
                ReleaseAll();
            } else if (count > 0) {


                //verifica os no carryables capturados antes
                int cID;
                foreach (var item in _carryablesOnSight) {
                    contains = false;
                    for (int i = 0; i < count; i++) {
                        if (_colliderCache[i].GetInstanceID() == item.Key) {
                            contains = true;
                            break;
                        }
                    }

                    // IDs are collected first and removed afterwards, because removing entries
                    // from the dictionary while looping over it would break the enumeration.
                    if (!contains) {
                        item.Value.StopParticles();
                        removeIDs.Add(item.Key);
                    }
                }

                //remove os id q não são mais carryables
                if (removeIDs.Count > 0) {
                    foreach (var item in removeIDs) {
                        _carryablesOnSight.Remove(item);
                    }
                }


                //verifica os itens que deveriam possuir um vfx
                Carryable carryable;
                for (int i = 0; i < count; i++) {
                    carryable = _colliderCache[i].GetComponent<Carryable>();
                    // Colliders on the layer mask that have no Carryable are skipped and never
                    // tracked.
                    if (carryable == null)
                        continue;

                    cID = _colliderCache[i].GetInstanceID();
                    if (!_carryablesOnSight.ContainsKey(cID)) {
                        carryable = _colliderCache[i].GetComponent<Carryable>();
                        _carryablesOnSight.Add(cID, carryable);
                        carryable.PlayParticles();
                    }
                }
            }


            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Clears all 20 slots so that no collider left over from an earlier check stays in the array.
    /// </summary>
    void ClearCache() {
        for (int i = 0; i < MAX_CARRYABLES; i++) {
            _colliderCache[i] = null;
        }
    }

    void ReleaseAll() {
        foreach (var item in _carryablesOnSight) {
            item.Value.StopParticles();
        }
        _carryablesOnSight.Clear();
    }
}
