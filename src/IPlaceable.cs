/*
 * Contract for objects that have a settable radius and can place themselves, with optional
 * randomisation.
 */
using UnityEngine;

public interface IPlaceable
{
    float Radius
    {
        get;
        set;
    }
    void Place(bool randomize);
}
