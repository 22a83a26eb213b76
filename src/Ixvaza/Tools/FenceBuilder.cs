/*
 * Holds a fence outline, whether it closes, and the chunk template for it, and moves the outline's
 * root whenever the object moves so the stored points follow it.
 */
using UnityEngine;

namespace Ixvaza.Tools
{
    [ExecuteInEditMode]
    public class FenceBuilder : MonoBehaviour
    {
        public bool isClosed;
        public Polygon Polygon;
        public FenceChunkTemplate chunk;

        /// <summary>
        /// Creates the outline on first use, so an object without one still gets a root.
        /// </summary>
        public void SetRoot(Vector3 rootPosition)
        {
            if (Polygon == null)
            {
                Polygon = new Polygon();
            }
            Polygon.SetRoot(rootPosition);
        }

        Vector3 _currentPosition;
        void Start()
        {
            _currentPosition = transform.position;
        }

        void Update()
        {
            if (_currentPosition != transform.position)
            {
                _currentPosition = transform.position;
                SetRoot(_currentPosition);
            }
        }
    }
}
