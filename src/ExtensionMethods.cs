using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers on strings, transforms and objects used across the scenes.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// A sprite showing the whole texture, pivot in the centre.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Joins the words split at '_' or spaces, each capitalised: "RAIN_STORM" gives "RainStorm",
    /// "OFF" gives "Off", and a name already in PascalCase ("BadlyInfected") stays as it is.
    /// </summary>
    public static string ToPascalCase(this string text)
    {
        StringBuilder result = new StringBuilder();
        foreach (string word in text.Split('_', ' '))
        {
            if (word.Length == 0) continue;
            string rest = word.Substring(1);
            result.Append(char.ToUpper(word[0])).Append(rest.ToUpper() == rest ? rest.ToLower() : rest);
        }
        return result.ToString();
    }

    /// <summary>
    /// "RUNIC_ATTACK" gives "Runic attack": first letter upper case, the rest lower case, '_' as space.
    /// </summary>
    public static string UPPER_CASEtoSentence(this string text)
    {
        string sentence = text.Replace('_', ' ').ToLower();
        return sentence.Length == 0 ? sentence : char.ToUpper(sentence[0]) + sentence.Substring(1);
    }

    /// <summary>
    /// The child at this path, else the first one found at this path below any descendant
    /// (depth first); null when there is none.
    /// </summary>
    public static Transform GetChild(this Transform parent, string name)
    {
        Transform found = parent.Find(name);
        for (int i = 0; found == null && i < parent.childCount; i++)
        {
            found = parent.GetChild(i).GetChild(name);
        }
        return found;
    }

    /// <summary>
    /// Shows or hides the child at this path, if there is one.
    /// </summary>
    public static void ChildSetActive(this Transform parent, string path, bool value)
    {
        Transform child = parent.Find(path);
        if (child != null) child.gameObject.SetActive(value);
    }

    /// <summary>
    /// Shows or hides every descendant with this name, at any depth.
    /// </summary>
    public static void DeepSetActive(this Transform parent, string name, bool value)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name) child.gameObject.SetActive(value);
            child.DeepSetActive(name, value);
        }
    }

    /// <summary>
    /// Back to the parent's origin: no offset, no rotation, scale one.
    /// </summary>
    public static void Reset(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Shows the object fading its widgets in over the duration, or fades them out and then hides it.
    /// </summary>
    public static void SetActive_WithFade(this GameObject gameObject, bool value, float duration)
    {
        if (value)
        {
            gameObject.SetActive(true);
            TweenAlpha.Begin(gameObject, duration, 1f).from = 0f;
        }
        else
        {
            EventDelegate.Add(TweenAlpha.Begin(gameObject, duration, 0f).onFinished, () => gameObject.SetActive(false), true);
        }
    }

    /// <summary>
    /// Greys a widget out (or back to white) and marks it in its GrayscaleManager, so colour tweens
    /// leave it grey.
    /// </summary>
    public static void SetGrayscale(this GameObject gameObject, bool value)
    {
        GrayscaleManager manager = gameObject.GetComponent<GrayscaleManager>();
        if (manager == null) manager = gameObject.AddComponent<GrayscaleManager>();
        manager.IsGrayscale = value;
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null) widget.color = value ? Color.gray : Color.white;
    }
}
