// Stand-ins for NGUI's tweens (TweenAlpha, TweenColor, TweenFill, TweenWidth, TweenHeight, TweenPosition,
// TweenRotation, TweenScale): each moves one value of its object over game time (see UITweener); Begin
// starts it from the current value.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Begin<TweenAlpha>(go, duration);
        t.from = t.value;
        t.to = alpha;
        return t.EndIfInstant<TweenAlpha>();
    }

    /// <summary>The alpha of the object's widget, else of its sprite renderer.</summary>
    float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            // With neither a widget nor a SpriteRenderer the alpha reads as 1 and the setter below
            // drops the write; NGUI's TweenAlpha also reaches a material or a Light, which this
            // stub never touches.
            return s != null ? s.color.a : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.alpha = value; return; }
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            if (s != null) { Color c = s.color; c.a = value; s.color = c; }
        }
    }

    protected override void Sample(float f) { value = Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor t = Begin<TweenColor>(go, duration);
        UIWidget w = go.GetComponent<UIWidget>();
        t.from = w != null ? w.color : color;
        t.to = color;
        return t.EndIfInstant<TweenColor>();
    }

    /// <summary>
    /// Only a UIWidget is coloured here; NGUI's TweenColor also colours a SpriteRenderer, a
    /// material or a Light, so on such an object this stub's tween changes nothing.
    /// </summary>
    protected override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
    }
}

public class TweenFill : UITweener
{
    public float from = 1f, to = 1f;

    public static TweenFill Begin(GameObject go, float duration, float fill)
    {
        TweenFill t = Begin<TweenFill>(go, duration);
        UI2DSprite s = go.GetComponent<UI2DSprite>();
        t.from = s != null ? s.fillAmount : fill;
        t.to = fill;
        return t.EndIfInstant<TweenFill>();
    }

    /// <summary>
    /// Only a UI2DSprite is filled, whereas NGUI's TweenFill works on any UIBasicSprite.
    /// </summary>
    protected override void Sample(float f)
    {
        UI2DSprite s = GetComponent<UI2DSprite>();
        if (s != null) s.fillAmount = Lerp(from, to, f);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100, to = 100;

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth t = Begin<TweenWidth>(widget.gameObject, duration);
        t.from = widget.width;
        t.to = width;
        return t.EndIfInstant<TweenWidth>();
    }

    protected override void Sample(float f) { GetComponent<UIWidget>().width = Mathf.RoundToInt(Lerp(from, to, f)); }
}

public class TweenHeight : UITweener
{
    public int from = 100, to = 100;

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight t = Begin<TweenHeight>(widget.gameObject, duration);
        t.from = widget.height;
        t.to = height;
        return t.EndIfInstant<TweenHeight>();
    }

    protected override void Sample(float f) { GetComponent<UIWidget>().height = Mathf.RoundToInt(Lerp(from, to, f)); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin(go, duration, pos, false);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition t = Begin<TweenPosition>(go, duration);
        t.worldSpace = worldSpace;
        t.from = worldSpace ? go.transform.position : go.transform.localPosition;
        t.to = pos;
        return t.EndIfInstant<TweenPosition>();
    }

    protected override void Sample(float f)
    {
        Vector3 p = from + (to - from) * f;
        if (worldSpace) transform.position = p;
        else transform.localPosition = p;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation t = Begin<TweenRotation>(go, duration);
        t.from = go.transform.localRotation.eulerAngles;
        t.to = rot.eulerAngles;
        return t.EndIfInstant<TweenRotation>();
    }

    protected override void Sample(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Begin<TweenScale>(go, duration);
        t.from = go.transform.localScale;
        t.to = scale;
        return t.EndIfInstant<TweenScale>();
    }

    protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }
}
