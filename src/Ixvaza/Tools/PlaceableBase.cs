/*
 * Base for placeable components that keep their radius in a serialized field and leave Place to
 * subclasses.
 */
using UnityEngine;

namespace Ixvaza.Tools
{
    public abstract class PlaceableBase : MonoBehaviour, IPlaceable
    {
        [SerializeField]
        float _radius;
        public float Radius { get {return _radius ;} set { _radius = value; } }

        public abstract void Place(bool randomize);
    }
}
