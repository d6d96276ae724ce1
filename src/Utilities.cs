using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shared helpers: popups built from the prefabs in Resources/Popup_Messages, random enum values,
/// screen to UI conversions for the 1920x1080 UI and sprite sorting.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Message popup in the middle of the screen.
    /// </summary>
    public static PopupMessage CreateCenterPopup(string message, PopupMessage.Type type, PopupMessage.InfoType infoType)
    {
        PopupMessage popup = NewPopup("Popup_Messages/Center_Popup").GetComponent<PopupMessage>();
        popup.SetMessage(message, type, infoType);
        return popup;
    }

    /// <summary>
    /// Message popup drawn as an LCD screen, with a question or an exclamation icon.
    /// </summary>
    public static PopupMessage CreateLCDPopup(string message, PopupMessage.Type type, PopupMessage.InfoType infoType, PopupMessage.IconType iconType)
    {
        PopupMessage popup = NewPopup("Popup_Messages/LCD_Popup").GetComponent<PopupMessage>();
        popup.SetMessage(message, type, infoType, iconType);
        return popup;
    }

    /// <summary>
    /// Tutorial bubble at a local position of the UI root.
    /// </summary>
    public static TutorialMessage CreateTutorialPopup(string message, Vector3 localPosition)
    {
        TutorialMessage popup = NewPopup("Popup_Messages/Tutorial_Popup").GetComponent<TutorialMessage>();
        popup.transform.localPosition = localPosition;
        popup.SetMessage(message);
        return popup;
    }

    /// <summary>
    /// Like the surrender popup, a copy of the prefab placed under the UI root at NGUI's scale and
    /// centred; without a UI root it stays at the scene root.
    /// </summary>
    private static GameObject NewPopup(string prefabPath)
    {
        GameObject popup = UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject;
        UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
        if (root != null)
            popup.transform.parent = root.transform;
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;
        return popup;
    }

    /// <summary>
    /// A random value of T from the start-th of its distinct non-negative values on, e.g. start 1 skips the first.
    /// </summary>
    public static T GetRandomEnum<T>(int start = 0)
    {
        T[] values = Enum.GetValues(typeof(T)).Cast<T>().Where(v => Convert.ToInt32(v) >= 0).Distinct().ToArray();
        return values[UnityEngine.Random.Range(start, values.Length)];
    }

    /// <summary>
    /// The mouse in the UI's local space, whose origin is the middle of the screen.
    /// </summary>
    public static Vector2 GetMousePosition()
    {
        Vector3 position = ToUISpace(Input.mousePosition);
        return new Vector2(position.x - 960f, position.y - 540f);
    }

    /// <summary>
    /// A world point's screen position scaled to the 1920x1080 UI, from the bottom left corner.
    /// </summary>
    public static Vector3 GetProportionalWorldToScreenPoint(Vector3 worldPosition)
    {
        return ToUISpace(Camera.main.WorldToScreenPoint(worldPosition));
    }

    private static Vector3 ToUISpace(Vector3 screenPosition)
    {
        return new Vector3(screenPosition.x * 1920f / Screen.width, screenPosition.y * 1080f / Screen.height, 0f);
    }

    /// <summary>
    /// Moves every sprite under the object by the same amount so that the first one gets the given
    /// order, keeping their layering; returns the first one's old order, which undoes the change.
    /// </summary>
    public static int SetSpritesSortingOrder(GameObject gameObject, int sortingOrder)
    {
        SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        int originalOrder = sprites.Length > 0 ? sprites[0].sortingOrder : sortingOrder;
        foreach (SpriteRenderer sprite in sprites)
            sprite.sortingOrder += sortingOrder - originalOrder;
        return originalOrder;
    }
}
