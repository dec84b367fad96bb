/*
 * Extension methods that return a new Vector3 with one component negated, e.g. (1,2,3).FlipX()
 * gives (-1,2,3).
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector3 FlipX(this Vector3 v)
    {
        return new Vector3(-v.x, v.y, v.z);
    }

    public static Vector3 FlipY(this Vector3 v)
    {
        return new Vector3(v.x, -v.y, v.z);
    }

    public static Vector3 FlipZ(this Vector3 v)
    {
        return new Vector3(v.x, v.y, -v.z);
    }
}
