// Stand-in for iTween: each call adds an iTween component to the object that moves a value over game
// time ("time", default 1 s, after "delay"), eased by "easetype", then removes itself and sends
// "oncomplete" (to "oncompletetarget" or the object, with "oncompleteparams"). ValueTo sends each value
// to "onupdate". The camera fade is a GUITexture on a shared object whose alpha is moved.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds its own iTween component. Update waits out "delay", then eases the fraction of
/// "time" passed in game time and applies it, and at the end destroys the component before sending
/// "oncomplete". Unlike iTween, "looptype", "speed" and "ignoretimescale" are never read, and only
/// ValueTo sends "onupdate".
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInBack }

    public static GameObject cameraFade;

    Hashtable args;
    Action<float> apply;
    EaseType ease;
    float time, delay, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject go, Vector3 position, float time)
    {
        MoveTo(go, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject go, Hashtable args)
    {
        bool local = args.Contains("islocal") && (bool)args["islocal"];
        Transform t = go.transform;
        Vector3 from = local ? t.localPosition : t.position, to = Target(args, "position", from);
        Launch(go, args, f => { if (local) t.localPosition = Lerp(from, to, f); else t.position = Lerp(from, to, f); });
    }

    public static void MoveFrom(GameObject go, Vector3 position, float time)
    {
        Transform t = go.transform;
        Vector3 to = t.position;
        t.position = position;
        Launch(go, Hash("time", time), f => t.position = Lerp(position, to, f));
    }

    public static void ScaleTo(GameObject go, Hashtable args)
    {
        Transform t = go.transform;
        Vector3 from = t.localScale, to = Target(args, "scale", from);
        Launch(go, args, f => t.localScale = Lerp(from, to, f));
    }

    public static void ScaleFrom(GameObject go, Vector3 scale, float time)
    {
        Transform t = go.transform;
        Vector3 to = t.localScale;
        t.localScale = scale;
        Launch(go, Hash("time", time), f => t.localScale = Lerp(scale, to, f));
    }

    /// <summary>Swells the scale by `amount` and lets it swing back to where it was.</summary>
    public static void PunchScale(GameObject go, Vector3 amount, float time)
    {
        Transform t = go.transform;
        Vector3 s = t.localScale;
        Launch(go, Hash("time", time, "easetype", EaseType.linear), f => t.localScale = s + amount * ((float)Math.Sin(f * Math.PI * 4) * (1f - f)));
    }

    public static void RotateTo(GameObject go, Hashtable args)
    {
        Transform t = go.transform;
        Vector3 from = t.rotation.eulerAngles, to = Target(args, "rotation", from);
        // The Euler angles are lerped one component at a time, so a turn from 350 to 10 degrees
        // sweeps 340 degrees the long way round, where iTween turns by the shortest path.
        Launch(go, args, f => t.rotation = Quaternion.Euler(Lerp(from, to, f)));
    }

    /// <summary>Shakes the position by up to "amount", dying down, and ends where it began.</summary>
    public static void ShakePosition(GameObject go, Hashtable args)
    {
        Transform t = go.transform;
        Vector3 p = t.position, amount = (Vector3)args["amount"];
        // A fixed sine of f * 60, dying down with 1 - f, takes the place of iTween's random shake;
        // at f = 1 the offset is zero, so the object ends at p.
        Launch(go, args, f => t.position = p + amount * ((float)Math.Sin(f * 60f) * (1f - f)), EaseType.linear);
    }

    /// <summary>Fades the sprite renderers of the object and its children to "alpha".</summary>
    public static void FadeTo(GameObject go, Hashtable args)
    {
        SpriteRenderer[] rs = go.GetComponentsInChildren<SpriteRenderer>();
        float[] a0 = Array.ConvertAll(rs, r => r.color.a);
        float a1 = Num(args, "alpha", 0f);
        Launch(go, args, f =>
        {
            for (int i = 0; i < rs.Length; i++)
            {
                Color c = rs[i].color;
                c.a = a0[i] + (a1 - a0[i]) * f;
                rs[i].color = c;
            }
        });
    }

    public static void ValueTo(GameObject go, Hashtable args)
    {
        float from = Num(args, "from", 0f), to = Num(args, "to", 0f);
        // Only numbers are read here. A "from" or "to" given as a Vector3 or Color, which iTween
        // accepts, fails in Convert.ToSingle.
        string onupdate = (string)args["onupdate"];
        Launch(go, args, f => { if (onupdate != null) go.SendMessage(onupdate, from + (to - from) * f, SendMessageOptions.DontRequireReceiver); });
    }

    /// <summary>Makes the shared fade object (clear black); null when it is there already.</summary>
    public static GameObject CameraFadeAdd()
    {
        if (cameraFade != null) return null;
        cameraFade = new GameObject("iTween Camera Fade");
        cameraFade.AddComponent<GUITexture>().color = new Color(0f, 0f, 0f, 0f);
        return cameraFade;
    }

    public static void CameraFadeTo(float amount, float time)
    {
        if (cameraFade != null) CameraFade(cameraFade.GetComponent<GUITexture>().color.a, amount, time);
    }

    /// <summary>Jumps to `amount` and fades back to the alpha the fade had.</summary>
    public static void CameraFadeFrom(float amount, float time)
    {
        if (cameraFade != null) CameraFade(amount, cameraFade.GetComponent<GUITexture>().color.a, time);
    }

    static void CameraFade(float from, float to, float time)
    {
        GUITexture g = cameraFade.GetComponent<GUITexture>();
        Launch(cameraFade, Hash("time", time), f => { Color c = g.color; c.a = from + (to - from) * f; g.color = c; }, EaseType.linear);
    }

    static void Launch(GameObject go, Hashtable args, Action<float> apply, EaseType ease = EaseType.easeOutExpo)
    {
        iTween t = go.AddComponent<iTween>();
        t.args = args;
        t.apply = apply;
        t.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : ease;
        t.time = Num(args, "time", 1f);
        t.delay = Num(args, "delay", 0f);
    }

    void Update()
    {
        if (apply == null) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float f = time > 0f ? Math.Min(1f, (elapsed - delay) / time) : 1f;
        apply(Ease(f));
        if (f < 1f) return;
        apply = null;
        Destroy(this);
        string oncomplete = (string)args["oncomplete"];
        if (oncomplete == null) return;
        GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
        if (args["oncompleteparams"] != null) target.SendMessage(oncomplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
    }

    float Ease(float f)
    {
        const double h = Math.PI / 2;
        switch (ease)
        {
            case EaseType.easeInSine: return 1f - (float)Math.Cos(f * h);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(f * Math.PI)) / 2f;
            case EaseType.easeInExpo: return f == 0f ? 0f : (float)Math.Pow(2, 10 * (f - 1));
            case EaseType.easeOutExpo: return f == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * f);
            case EaseType.easeInOutExpo: return f == 0f || f == 1f ? f : f < 0.5f ? (float)Math.Pow(2, 20 * f - 10) / 2f : 1f - (float)Math.Pow(2, 10 - 20 * f) / 2f;
            case EaseType.easeInBack: return f * f * (2.70158f * f - 1.70158f);
            default: return f;
        }
    }

    /// <summary>A vector given whole under `key`, then changed by any of "x", "y", "z".</summary>
    static Vector3 Target(Hashtable args, string key, Vector3 v)
    {
        if (args.Contains(key)) v = (Vector3)args[key];
        v.x = Num(args, "x", v.x);
        v.y = Num(args, "y", v.y);
        v.z = Num(args, "z", v.z);
        return v;
    }

    static float Num(Hashtable args, string key, float otherwise)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
}
