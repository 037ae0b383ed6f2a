/*
 * Walks a polyline through the given points at a constant speed (units per second).
 * CalculatePath(time) returns the part covered after that time: every point passed, then the
 * position reached on the current segment. Each time the walk reaches another of the points, the
 * callback gets that point's index. isFinished tells whether the whole line is covered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathCalculator
{
    private readonly float speed;
    private readonly Vector3[] points;
    private readonly float totalLength;
    private int lastReachedIndex = -1;

    public PathCalculator(float speed, Vector3[] points)
    {
        this.speed = speed;
        this.points = points;
        for (int i = 1; i < points.Length; i++)
        {
            totalLength += Vector3.Distance(points[i - 1], points[i]);
        }
    }

    public bool isFinished(float time)
    {
        return time * speed >= totalLength;
    }

    public List<Vector3> CalculatePath(float time, Action<int> onPointReached)
    {
        List<Vector3> path = new List<Vector3>();
        if (points.Length == 0)
        {
            return path;
        }

        float distance = time * speed;
        int reachedIndex = 0;
        path.Add(points[0]);
        for (int i = 1; i < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (distance >= segment)
            {
                distance -= segment;
                path.Add(points[i]);
                reachedIndex = i;
            }
            else
            {
                path.Add(Vector3.Lerp(points[i - 1], points[i], distance / segment));
                break;
            }
        }

        // A walk started again from the beginning reports its points again.
        if (reachedIndex < lastReachedIndex)
        {
            lastReachedIndex = -1;
        }
        for (int i = lastReachedIndex + 1; i <= reachedIndex; i++)
        {
            if (onPointReached != null)
            {
                onPointReached(i);
            }
        }
        lastReachedIndex = reachedIndex;
        return path;
    }
}
