using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class CollectionExtensions
{
    /// <summary>
    /// A random element, or the default when there is none.
    /// </summary>
    public static T RandomItem<T>(this IList<T> items)
    {
        return items.Count == 0 ? default(T) : items[Random.Range(0, items.Count)];
    }
}

public static class VectorExtensions
{
    /// <summary>
    /// x and z of this vector, y of the other.
    /// </summary>
    public static Vector3 XZ(this Vector3 vector, Vector3 other)
    {
        return new Vector3(vector.x, other.y, vector.z);
    }

    public static Vector3 RandomizeXZ(this Vector3 vector, float radius)
    {
        return vector + new Vector3(Random.Range(-radius, radius), 0, Random.Range(-radius, radius));
    }

    /// <summary>
    /// Reads what Vector3.ToString() writes: "(x, y, z)".
    /// </summary>
    public static Vector3 Vector3FromString(string text)
    {
        string[] parts = text.Trim('(', ')', ' ').Split(',');
        return new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture),
            float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}
