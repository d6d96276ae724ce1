/*
 * Plain NGUI button with no sprite changes: it runs onClick delegates on click, switches between
 * over and press cursors, and fades an optional tooltip on hover. All three handlers do nothing
 * while the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LcdButtonNGUI : MonoBehaviour
{
    public GameObject target;

	public Texture2D OverCursor;
    public Texture2D PressCursor;
	
	public Transform toolTip;
    public float duration = 0.2f;
    public Vector2 OverCursorHotSpot = Vector2.zero;
    public Vector2 PressCursorHotSpot = Vector2.zero;
    
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void Start()
    {
        // Auto-set the target
        if (target == null) target = gameObject;

        // Make sure there is a collider to work with
        if (GetComponent<Collider>() == null && GetComponent<Collider2D>() == null)
        {
            Debug.LogError("LcdButtonNGUI Component requires a Collider in order to work correctly.");
        }

		if(toolTip != null)
		{
			// The tooltip object is activated but faded to fully transparent at once, so later
			// hover tweens only change its alpha.
			toolTip.gameObject.SetActive(true);
			TweenAlpha.Begin(toolTip.gameObject, 0, 0);
		}
    }

    void OnClick()
    {
        // enabled is the component's own MonoBehaviour flag.
        if (!enabled)
            return;

        EventDelegate.Execute(onClick);
    }

    void OnPress(bool isDown)
    {
        if (!enabled)
            return;

        // On release, or when no press cursor is set, the over cursor is used if assigned, and
        // otherwise the system default.
        if (isDown && PressCursor != null)
            Cursor.SetCursor(PressCursor, PressCursorHotSpot, CursorMode.Auto);
        else if (OverCursor != null)
            Cursor.SetCursor(OverCursor, OverCursorHotSpot, CursorMode.Auto);
        else
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void OnHover(bool isOver)
    {
        if (!enabled)
            return;

		if(toolTip != null)
		{
            TweenAlpha.Begin(toolTip.gameObject, duration, isOver ? 1 : 0);
		}
        
		//To turn off cursors set OverCursor to null
        if (isOver && OverCursor != null)
            Cursor.SetCursor(OverCursor, OverCursorHotSpot, CursorMode.Auto);
        else
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
