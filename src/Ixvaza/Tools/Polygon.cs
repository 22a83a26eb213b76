/*
 * Stores outline points as offsets from a root position and exposes them as an IList of world
 * positions. The indexer setter, Add, Insert, Remove, IndexOf and Contains subtract the root
 * before using the stored list. The indexer getter, CopyTo and ToArray add it back, so SetRoot
 * moves every point without rewriting the list. Enumeration returns the stored offsets unchanged.
 * IsInside tests a point against the outline on the x-z plane.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixvaza.Tools
{
    [System.Serializable]
    public class Polygon : IList<Vector3>
    {
        [SerializeField]
        Vector3 _rootPosition;
        [SerializeField]
        List<Vector3> _controlPoints;

        /// <summary>
        /// Only the root changes, so every world position read afterwards shifts by the same
        /// amount.
        /// </summary>
        public void SetRoot(Vector3 rootPosition)
        {
            _rootPosition = rootPosition;
        }

        public Polygon()
        {
            _controlPoints = new List<Vector3>();
        }

        /// <summary>
        /// Zeroes the stored y, so every world point ends up at the root's height.
        /// </summary>
        public void Flat()
        {
            for (int i = 0; i < _controlPoints.Count; i++)
            {
                _controlPoints[i] = new Vector3(_controlPoints[i].x, 0, _controlPoints[i].z);
            }
        }

        /// <summary>
        /// Resets to a 2 by 2 square of four offsets rather than an empty list, so the square sits
        /// at the root.
        /// </summary>
        public void Clear()
        {
            _controlPoints = new List<Vector3>();
            _controlPoints.Add(Vector3.zero);
            _controlPoints.Add(Vector3.forward * 2);
            _controlPoints.Add(Vector3.forward * 2 + Vector3.right * 2);
            _controlPoints.Add(Vector3.right * 2);
        }

        /// <summary>
        /// Even-odd ray test against the stored offsets, without the root, so x and z must be
        /// relative to the root. With the Clear square, point (1,1) crosses only the edge from
        /// (2,0) to (2,2), since 1 &lt; 2, and counts as inside. An empty list returns false.
        /// </summary>
        public bool IsInside(float x, float z)
        {
            // j starts at the last point, so the first edge checked is the closing edge.
            int j = _controlPoints.Count - 1;
            bool inside = false;
            for (int i = 0; i < _controlPoints.Count; j = i++)
            {
                // The straddle check runs first, so the two z values differ and the division is
                // never by zero.
                if (((_controlPoints[i].z > z) != (_controlPoints[j].z > z)) &&
                 (x < (_controlPoints[j].x - _controlPoints[i].x) * (z - _controlPoints[i].z) / (_controlPoints[j].z - _controlPoints[i].z) + _controlPoints[i].x))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public bool IsInside(Vector3 pos)
        {
            return IsInside(pos.x, pos.z);
        }

        public int Count
        {
            get
            {
                // A null list counts as empty.
                if (_controlPoints is null)
                {
                    return 0;
                }
                return _controlPoints.Count;
            }
        }
        public bool IsReadOnly => false;

        public Vector3 this[int index]
        {
            get
            {
                // Out-of-range indexes throw IndexOutOfRangeException here, before the list is
                // touched.
                if (index >= 0 && index < Count)
                {
                    return _controlPoints[index] + _rootPosition;
                }
                throw new System.IndexOutOfRangeException("Trying to access invalid position at polygon");
            }
            set
            {
                if (index >= 0 && index < Count)
                {
                    _controlPoints[index] = value - _rootPosition;
                    return;
                }
                throw new System.IndexOutOfRangeException("Trying to access invalid position at polygon");
            }
        }

        public int IndexOf(Vector3 item)
        {
            return _controlPoints.IndexOf(item - _rootPosition);
        }

        public void Insert(int index, Vector3 item)
        {
            _controlPoints.Insert(index, item - _rootPosition);
        }

        public void RemoveAt(int index)
        {
            _controlPoints.RemoveAt(index);
        }

        public void Add(Vector3 item)
        {
            _controlPoints.Add(item - _rootPosition);
        }

        public bool Contains(Vector3 item)
        {
            return _controlPoints.Contains(item - _rootPosition);
        }

        public void CopyTo(Vector3[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                array[arrayIndex + i] = _controlPoints[i] + _rootPosition;
            }
        }

        public bool Remove(Vector3 item)
        {
            return _controlPoints.Remove(item - _rootPosition);
        }

        /// <summary>
        /// Unlike the indexer and ToArray, this yields stored offsets without the root added.
        /// </summary>
        public IEnumerator<Vector3> GetEnumerator()
        {
            return _controlPoints.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _controlPoints.GetEnumerator();
        }

        public Vector3[] ToArray()
        {
            Vector3[] arrayPoints = new Vector3[Count];
            for (int i = 0; i < Count; i++)
            {
                arrayPoints[i] = _controlPoints[i] + _rootPosition;
            }
            return arrayPoints;
        }
    }
}
