// Stand-ins for NGUI's UIGrid, UITable, UIScrollView and TypewriterEffect. Nothing is drawn or laid out
// here, so Reposition changes nothing, the scroll view never moves (its drag notifications are only held)
// and the typewriter leaves the whole text on its label.
using System;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public Comparison<Transform> onCustomSort;

    public void Reposition() { }
}

public class UITable : UIWidgetContainer
{
    public void Reposition() { }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
}

public class TypewriterEffect : MonoBehaviour
{
    public void ResetToBeginning() { }
}
