/*
 * Builds the curved path a flying coin or particle takes from one point to another. LeftUp and
 * RightUp arc upward, bulging to the left or right of the straight line; Circle first loops once
 * around a circle above the start, then flies on to the target. The path starts exactly at the
 * start point and ends exactly at the target.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GetMovePath
{
    private const int SegmentsPerSpan = 10;

    public static List<Vector3> GetCoinsMovePath(Vector3 from, Vector3 to, ParticleMoveType moveType)
    {
        Vector3 offset = to - from;
        float distance = offset.magnitude;
        Vector3 middle = (from + to) * 0.5f;
        Vector3[] points;
        switch (moveType)
        {
            case ParticleMoveType.LeftUp:
                points = new Vector3[] { from, middle + new Vector3(-0.3f, 0.3f, 0f) * distance, to };
                break;
            case ParticleMoveType.RightUp:
                points = new Vector3[] { from, middle + new Vector3(0.3f, 0.3f, 0f) * distance, to };
                break;
            default:
                float radius = distance * 0.15f;
                Vector3 center = from + Vector3.up * radius;
                points = new Vector3[]
                {
                    from,
                    center + Vector3.right * radius,
                    center + Vector3.up * radius,
                    center + Vector3.left * radius,
                    from,
                    to
                };
                break;
        }
        return PathGenerator.GetSmoothPoints(points, SegmentsPerSpan);
    }
}
