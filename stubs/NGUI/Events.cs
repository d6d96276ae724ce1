// Stand-ins for NGUI's UIEventListener and UIEventTrigger: handlers that NGUI would call on a click or
// hover; OnClick/OnHover deliver one (the host uses them), with UIEventTrigger.current set meanwhile.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        if (l == null) l = go.AddComponent<UIEventListener>();
        return l;
    }

    public void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();

    public void OnClick()
    {
        Run(onClick);
    }

    public void OnHover(bool isOver)
    {
        Run(isOver ? onHoverOver : onHoverOut);
    }

    void Run(List<EventDelegate> list)
    {
        UIEventTrigger prev = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = prev; }
    }
}
