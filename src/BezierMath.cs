/*
 * Evaluates quadratic and cubic Bézier curves in Bernstein form with u = 1 − t; for example,
 * Bezier_2 at t = 0.5 gives 0.25·p0 + 0.5·p1 + 0.25·p2.
 */
using UnityEngine;

/// <summary>
/// 贝塞尔曲线上t（0到1）处的点
/// </summary>
public static class BezierMath
{
    public static Vector3 Bezier_2(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        float u = 1 - t;
        return u * u * p0 + 2 * u * t * p1 + t * t * p2;
    }

    public static Vector3 Bezier_3(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float u = 1 - t;
        return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
    }
}
