using UnityEngine;

/// <summary>
/// Deals with conversion between Vector2 and Vector3 as unity has no C# operator conversion.
/// </summary>
public static class VectorExtensions
{
    /// <summary>
    /// Converts a Vector2 to a Vector3.
    /// </summary>
    /// <param name="vector2">The Vector2 to convert.</param>
    /// <returns>The converted Vector3.</returns>
    public static Vector3 ToVector3(this Vector2 vector2)
    {
        // The z component is always set to zero, which keeps the result on the 2D plane.
        return new Vector3(vector2.x, vector2.y, 0);
    }

    /// <summary>
    /// Converts a Vector3 to a Vector2.
    /// </summary>
    /// <param name="vector3">The Vector3 to convert.</param>
    /// <returns>The converted Vector2.</returns>
    public static Vector2 ToVector2(this Vector3 vector3)
    {
        // Drops z; any depth the Vector3 had is lost.
        return new Vector2(vector3.x, vector3.y);
    }
}
