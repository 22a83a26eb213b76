/*
 * Draws a guide line from the target, by default the player, to the current stage's hint point,
 * passing through any of that hint's child waypoints the target has not yet passed. It runs in
 * edit mode too, redrawing each frame while a target exists. Outside code picks the stage with
 * SetStage or SetNextStage, which only change currentIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using Teldavia;

[ExecuteInEditMode]
public class NextStageHintController : Singleton<NextStageHintController>
{

    public LineRenderer hint;
    public Transform[] stageHintPosition;
    public Transform target;
    public int currentIndex;
    /// <summary>
    /// Lifts every line point slightly above the marker positions.
    /// </summary>
    Vector3 offset = Vector3.up * 0.1f;

    void Start()
    {
        if (target == null && PlayerController.instance != null)
        {
            target = PlayerController.instance.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null)
        {
            return;
        }
        SetPathWithSteps();
    }


    void SetPath(Vector3 start, Vector3 end)
    {
        float distance = Vector3.Distance(start, end);
        Vector3 direction = (end - start).normalized;
        Vector3 a = start + 0.5f * distance * direction;
        // a and b are both the midpoint, so the four-point line stays straight from start to end.
        Vector3 b = start + 0.5f * distance * direction;
        hint.positionCount = 4;
        hint.SetPositions(new Vector3[] { start, a, b, end });
    }

    void SetPathWithSteps()
    {

        Transform nextStageHint = stageHintPosition[currentIndex];
        // -1 means no children or every waypoint already passed, which draws a straight line.
        int nextChildIndex = FindNextChildIndex(nextStageHint);
        if (nextChildIndex == -1)
        {
            SetPath(target.position + offset, nextStageHint.position + offset);
            return;
        }

        List<Vector3> positions = new List<Vector3>();
        positions.Add(target.position + offset);
        // Waypoints before nextChildIndex count as passed and are skipped.
        for (int i = nextChildIndex; i < nextStageHint.childCount; i++)
        {
            positions.Add(nextStageHint.GetChild(i).position + offset);
        }
        // The stage hint itself is always the final point.
        positions.Add(nextStageHint.position + offset);
        hint.positionCount = positions.Count;
        hint.SetPositions(positions.ToArray());
    }

    private int FindNextChildIndex(Transform stageHint)
    {
        // The check uses the given stage hint while the search below uses
        // stageHintPosition[currentIndex]; the one caller passes that same object.
        if (stageHint.childCount == 0)
        {
            return -1;
        }
        Transform nextStageHint = stageHintPosition[currentIndex];
        List<Transform> allTransforms = new List<Transform>();
        for (int i = 0; i < nextStageHint.childCount; i++)
        {
            allTransforms.Add(nextStageHint.GetChild(i));
        }
        allTransforms.Add(nextStageHint);
        // Children are visited in hierarchy order, then the parent. The first segment whose start
        // the target has not reached gives the resume index: a target behind child 0 returns 0,
        // one past child 0 but not child 1 returns 1.
        for (int i = 0; i < allTransforms.Count - 1; i++)
        {
            LineSegment lineSegment = new LineSegment(allTransforms[i].position, allTransforms[i + 1].position);
            if (lineSegment.BeforePointA(target.position))
            {
                return i;
            }

        }
        return -1;
    }

    public void SetStage(int stage)
    {
        currentIndex = stage;
    }

    public void SetNextStage()
    {
        // Wraps around: with 3 stages, index 2 goes back to 0.
        currentIndex = (currentIndex + 1) % stageHintPosition.Length;
    }

    class LineSegment
    {
        public Vector3 PointA { get; set; }
        public Vector3 PointB { get; set; }

        public LineSegment(Vector3 pointA, Vector3 pointB)
        {
            PointA = pointA;
            PointB = pointB;
        }

        public bool BeforePointA(Vector3 p)
        {
            // A negative dot product means p lies on the far side of PointA from PointB.
            return Vector3.Dot(PointB - PointA, p - PointA) < 0;
        }

        /// <summary>
        /// Returns the closest point on the segment to p, clamped to whichever endpoint p lies
        /// beyond.
        /// </summary>
        public Vector3 PointToLineSegment(Vector3 p)
        {
            Vector3 P = Vector3.Cross(p - PointA, PointB - PointA);
            float distance = P.magnitude / Vector3.Distance(PointA, PointB);
            // The double cross product points from p straight toward the line; with P's length
            // divided by the segment length as the distance, the step lands on the perpendicular
            // foot.
            Vector3 C = Vector3.Cross(P, PointB - PointA);
            Vector3 A = p + C.normalized * distance;

            if (Vector3.Dot(PointB - PointA, p - PointA) < 0)
            {
                A = PointA;
            }

            if (Vector3.Dot(PointA - PointB, p - PointB) < 0)
            {
                A = PointB;
            }

            return A;
        }
    }
}
