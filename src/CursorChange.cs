/*
 * Swaps the hardware cursor in response to OnHover and OnPress messages. It shows the press
 * texture while the object is held and the hover texture while the pointer is over it; otherwise
 * it restores the system default.
 */
using UnityEngine;

public class CursorChange : MonoBehaviour
{
    public GameObject target;
    public Texture2D OverCursor;
    public Texture2D PressCursor;
    public Vector2 OverCursorHotSpot = Vector2.zero;
    public Vector2 PressCursorHotSpot = Vector2.zero;

    // Use this for initialization
    void Start()
    {
        if (target == null)
        {
            target = gameObject;
        }

        // These messages reach the object only through a collider, hence the error if neither kind
        // of collider is present.
        if (GetComponent<Collider>() == null && GetComponent<Collider2D>() == null)
        {
            Debug.LogError("CursorChange Component requires a Collider in order to work correctly.");
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown && PressCursor != null)
        {
            Cursor.SetCursor(PressCursor, PressCursorHotSpot, CursorMode.Auto);
        }
        else if (OverCursor != null)
        {
            Cursor.SetCursor(OverCursor, OverCursorHotSpot, CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }

    void OnHover(bool isOver)
    {
        if (isOver && OverCursor != null)
        {
            Cursor.SetCursor(OverCursor, OverCursorHotSpot, CursorMode.Auto);
        }
        else
        {
            // Leaving the object, or hovering with no hover texture, restores the default cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
