// Stand-ins for NGUI's controls (UIWidgetContainer, UIButtonColor, UIButton, UIButtonScale, UIPlaySound,
// UIInput, UIProgressBar, UISlider, UIToggle, UIPopupList): they hold their values; a toggle, popup list or
// progress bar whose value changes runs its onChange list with its `current` set, and a button's OnClick
// runs its onClick list with UIButton.current set, as NGUI delivers a click.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public Color defaultColor = Color.white;
    public Color disabledColor = Color.gray;

    /// <summary>Shows the default colour on this object's widget.</summary>
    public void UpdateColor(bool instant)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = defaultColor;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public bool isEnabled = true;
    public Sprite normalSprite2D;
    public Sprite hoverSprite2D;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A click as NGUI delivers it: runs onClick while `current` is this button.</summary>
    public void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = prev; }
    }
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIPlaySound : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] string mValue = "";

    /// <summary>The typed text, also shown on the label.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (label != null) label.text = mValue;
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public Transform thumb;
    public UIWidget foregroundWidget;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    /// <summary>0..1, snapped to numberOfSteps when there are steps.</summary>
    public float value
    {
        get { return numberOfSteps > 1 ? (float)Math.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == mValue) return;
            mValue = v;
            UIProgressBar prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (value == mValue) return;
            mValue = value;
            UIToggle prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == mValue) return;
            mValue = value;
            UIPopupList prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}
