// Stand-ins for NGUI's NGUITools and NGUIMath helpers.
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume { get; set; } = 1f;

    /// <summary>The first T on the object or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

public static class NGUIMath
{
    /// <summary>The widget rectangle on that transform, centred on it (children are not measured).</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        return w != null ? new Bounds(Vector3.zero, new Vector3(w.width, w.height, 0f)) : new Bounds();
    }
}
