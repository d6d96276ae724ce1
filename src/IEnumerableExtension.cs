using System.Collections.Generic;

/// <summary>
/// ToList for any sequence, so scripts need no System.Linq for it.
/// </summary>
public static class IEnumerableExtension
{
    public static List<T> ToList<T>(this IEnumerable<T> source)
    {
        return new List<T>(source);
    }
}
