/*
 * Keeps an editable outline that follows its object in the editor and draws each outline segment
 * as a translucent wall box with Gizmos. Update compares the object's position with the one cached
 * in Start, and on a change moves the outline's root so every point shifts with the object.
 * OnDrawGizmos turns thickness, height, alignment and flood into offsets, then calls DrawWall once
 * per segment, plus a closing segment from the last point to the first when isClosed is set.
 */
using UnityEngine;

namespace Ixvaza.Tools
{
    [ExecuteInEditMode]
    public class ColliderBuilder : MonoBehaviour
    {
        public float thickness = 1;
        public float height = 1;

        public bool isClosed;

        public bool previewSolid = false;
        /// <summary>
        /// The numeric value is used as a sign: Right shifts the wall half a thickness toward +x of
        /// the segment's frame, Left toward -x, and Center not at all.
        /// </summary>
        public enum ColliderAlign { Right = 1, Center = 0, Left = -1 };
        public ColliderAlign colliderAlign = ColliderAlign.Right;

        public Color gizmoColor = new Color(1, 0, 0, 0.2f);

        public float flood = 0;
        public enum FloodDirection { Forward, Backward, Both };
        public FloodDirection floodDirection = FloodDirection.Both;
        public bool keepOnGround = false;

        public Polygon Polygon;

        private void OnDrawGizmos()
        {
            var yOffset = Vector3.up * height / 2;
            var xOffset = thickness / 2 * Vector3.right * (int)colliderAlign;
            var zOffset = 0f;
            var zFlood = 0f;

            // For a segment 4 long with flood 1: Forward gives a box centred at 2.5 and 5 long,
            // covering 0 to 5; Backward gives centre 1.5, covering -1 to 4; Both gives centre 2
            // and length 6, covering -1 to 5.
            switch (floodDirection)
            {
                case FloodDirection.Forward:
                    zOffset = flood;
                    zFlood = flood;
                    break;
                case FloodDirection.Backward:
                    zOffset = -flood;
                    zFlood = flood;
                    break;
                case FloodDirection.Both:
                    zOffset = 0;
                    zFlood = 2 * flood;
                    break;
            }

            // DrawWall replaces Gizmos.matrix for each segment, so the old matrix is restored
            // afterwards to keep other gizmos out of the last segment's frame.
            Matrix4x4 oldMatrix = Gizmos.matrix;
            Gizmos.color = gizmoColor;
            // With n points there are n-1 open segments, so fewer than two points draw no open
            // wall.
            for (int i = 0; i < Polygon.Count - 1; i++)
            {
                DrawWall(yOffset, xOffset, zOffset, zFlood, i, i + 1);
            }
            if (isClosed)
            {
                DrawWall(yOffset, xOffset, zOffset, zFlood, Polygon.Count - 1, 0);
            }

            Gizmos.matrix = oldMatrix;
        }

        void DrawWall(Vector3 yOffset, Vector3 xOffset, float zOffset, float zFlood, int i, int i2)
        {
            var distance = Vector3.Distance(Polygon[i], Polygon[i2]);
            // The matrix puts the origin at the first point with local +z aimed at the second, so
            // the cube can be laid out along +z.
            Gizmos.matrix = Matrix4x4.LookAt(Polygon[i],
             Polygon[i2], Vector3.up);

            // Half the height is added so the box's base sits at the outline's height rather than
            // being centred on it.
            Gizmos.DrawCube(Vector3.forward * (distance + zOffset) / 2 + yOffset + xOffset,
                        new Vector3(thickness, height, distance + zFlood));
        }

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
