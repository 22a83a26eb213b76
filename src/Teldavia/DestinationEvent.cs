/*
 * A concrete UnityEvent subclass whose listeners receive a single Vector3 argument.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Teldavia
{
    public class DestinationEvent : UnityEvent<Vector3>{}
}
