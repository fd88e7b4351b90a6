// Stands in for Mathfx, a community interpolation helper the game used; written here from its
// description: Berp eases out, overshoots slightly and settles ("boing"), exact at t=0 and t=1.
using System;
using UnityEngine;

public static class Mathfx
{
    public static Vector3 Berp(Vector3 start, Vector3 end, float value)
    {
        double t = Mathf.Clamp01(value);
        // Cubic ease-out plus a bump that peaks past the end and vanishes at both ends.
        double ease = 1 - Math.Pow(1 - t, 3) + 0.15 * t * Math.Sin(Math.PI * t);
        return start + (end - start) * (float)ease;
    }
}
