/*
 * Smooths a polyline into a curve that passes through every given point (a Catmull-Rom spline,
 * the end points repeated to close the ends). Each span between two points is split into the
 * given number of segments, so the result holds (points - 1) * segments + 1 positions, starting
 * at the first point and ending at the last.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PathGenerator
{
    public static List<Vector3> GetSmoothPoints(Vector3[] points, int segments)
    {
        List<Vector3> result = new List<Vector3>();
        if (points == null || points.Length == 0)
        {
            return result;
        }
        result.Add(points[0]);
        if (segments < 1)
        {
            segments = 1;
        }
        for (int i = 0; i < points.Length - 1; i++)
        {
            Vector3 p0 = points[i == 0 ? 0 : i - 1];
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            Vector3 p3 = points[i + 2 < points.Length ? i + 2 : points.Length - 1];
            for (int s = 1; s <= segments; s++)
            {
                result.Add(CatmullRom(p0, p1, p2, p3, (float)s / segments));
            }
        }
        return result;
    }

    private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
            + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }
}
