using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cubic splines through a list of control points.
/// </summary>
public static class Spline
{
    public enum SplineTypes
    {
        /// <summary>
        /// Uniform cubic B-spline; it reaches an end point that is repeated three times.
        /// </summary>
        BSpline
    }

    /// <summary>
    /// The point at t (0 to 1) along the whole curve; each segment uses four consecutive points.
    /// </summary>
    public static Vector3 Interpolate(List<Vector3> points, float t, SplineTypes type)
    {
        int segments = points.Count - 3;
        float s = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)s, segments - 1);
        float u = s - i;

        Vector3 p0 = points[i], p1 = points[i + 1], p2 = points[i + 2], p3 = points[i + 3];
        float u2 = u * u, u3 = u2 * u;

        return ((1 - u) * (1 - u) * (1 - u) * p0 + (3 * u3 - 6 * u2 + 4) * p1 + (-3 * u3 + 3 * u2 + 3 * u + 1) * p2 + u3 * p3) / 6f;
    }
}
