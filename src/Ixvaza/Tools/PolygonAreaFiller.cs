/*
 * Holds an outline, the tree templates and a maxAmount for filling the area inside it, and keeps
 * the outline's root on the object's position as the object moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixvaza.Tools
{
    [ExecuteInEditMode]
    public class PolygonAreaFiller : MonoBehaviour
    {
        public Polygon Polygon;
        public List<TreeTemplate> trees;
        public int maxAmount;
        /// <summary>
        /// Also creates an empty tree list on first use, so trees is not null after SetRoot.
        /// </summary>
        public void SetRoot(Vector3 rootPosition)
        {
            if (Polygon == null)
            {
                Polygon = new Polygon();
            }
            if (trees == null)
            {
                trees = new List<TreeTemplate>();
            }
            Polygon.SetRoot(rootPosition);
        }

        Vector3 _currentPosition;
        /// <summary>
        /// Caching the position here means Update calls SetRoot only after a real move.
        /// </summary>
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
