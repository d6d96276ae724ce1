using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button driven by NGUI's OnHover, OnPress and OnClick messages. It swaps the UI2DSprite's sprite,
/// fades an optional tooltip and sets cursors. While _enabled is false it ignores all input but the pointer leaving.
/// </summary>
public class CustomButtonNGUI : MonoBehaviour
{
	public Transform toolTip;
	public Sprite overSprite;
	public Sprite disabledSprite;
	public Sprite selectedSprite;
	Sprite origSprite;
    public float duration = 0.2f;
    public Vector2 OverCursorHotSpot = Vector2.zero;
    public Vector2 PressCursorHotSpot = Vector2.zero;
	public Texture2D OverCursor;
    public Texture2D PressCursor;

	private bool _initialized = false;
	
	[SerializeField] 
	private bool _enabled = true; //Component state

	Color _originalEffectColor;
	
	UILabel _label;

	public Vector3 SelectdLabelPosition = new Vector3(5f, 2f, 0f);

	// Use this for initialization
	void Start ()
	{
        // Make sure there is a collider to work with
        if (GetComponent<Collider>() == null && GetComponent<Collider2D>() == null)
        {
            Debug.LogError("MetalButtonNGUI Component requires a Collider in order to work correctly.");
        }

		_label = GetComponentInChildren<UILabel>();

		if (GetComponent<UI2DSprite>())
		{
			origSprite = GetComponent<UI2DSprite>().sprite2D;
		}

		if (_label != null)
		{
			_originalEffectColor = _label.effectColor;
		}

		if(toolTip != null)
		{
			// The tooltip is activated here but faded to alpha 0 at once, so later hovers only
			// tween its alpha.
			toolTip.gameObject.SetActive(true);
			TweenAlpha.Begin(toolTip.gameObject, 0, 0);
		}
		
		_initialized = true; //enabled through the inspector might take place before Start(), so let Enabled know
		// Applies the serialized enabled state once, without playing particles.
		CheckEnabled (false);
	}
    
    void OnClick()
    {
        if (!_enabled)
            return;

        EventDelegate.Execute(onClick);
    }
	
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool Enabled
	{
		get { return _enabled; }
		set
		{
			// Only a real change reapplies the visuals and plays particles. Assigning the same
			// value does nothing.
			if (_enabled != value)
			{
				_enabled = value;
				CheckEnabled (true);
			}
		}
	}

	/// <summary>
	/// Checks the state of _enabled and updates the sprite, the label effect color and the particles accordingly.
	/// </summary>
	private void CheckEnabled(bool playParticles)
	{
		// Before Start, origSprite and _label are not captured yet. Start applies the current
		// state later.
		if (!_initialized) return; //if not initialised or enabled changed in the scene graph
		
		if (_enabled)
		{
			SetSprite(origSprite);

			if(_label != null)
			{
				_label.effectColor = _originalEffectColor;
			}

			if (playParticles)
			{
				// Searches the parent's subtree, so a particle system on a sibling is found too.
				ParticleSystem ps = gameObject.transform.parent.GetComponentInChildren<ParticleSystem>();
				
				if (ps != null)
				{	
					ps.Play();
				}
			}
		}
		else
		{
			SetSprite(disabledSprite);

			if(_label != null)
			{
				_label.effectColor = Color.gray;
			}
		}
	}

	void OnPress (bool isDown)
	{
		if (!_enabled) return;

        SetSprite (isDown? selectedSprite: origSprite);

		if(_label != null)
		{
			if(isDown)
			{
				_label.transform.localPosition = SelectdLabelPosition;
			}
			else
			{
				_label.transform.localPosition = Vector3.zero;
			}
		}

        // On release the pointer is usually still over the button, so the cursor falls back to the
        // over cursor.
        if (isDown && PressCursor != null)
            Cursor.SetCursor(PressCursor, PressCursorHotSpot, CursorMode.Auto);
        else if (OverCursor != null)
            Cursor.SetCursor(OverCursor, OverCursorHotSpot, CursorMode.Auto);
        else
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}

	void OnHover (bool isOver)
	{
		if (!_enabled && isOver) return;

        SetSprite(isOver ? overSprite : _enabled ? origSprite : disabledSprite);

		if(toolTip != null)
		{
            TweenAlpha.Begin(toolTip.gameObject, duration, isOver ? 1 : 0);
		}

        if (isOver && OverCursor != null)
            Cursor.SetCursor(OverCursor, OverCursorHotSpot, CursorMode.Auto);
        else 
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}

	/// <summary>
	/// Helper function to conveniently set the sprite of the button.
	/// </summary>
	private void SetSprite(Sprite sprite)
	{
		// A null sprite keeps the current one. An unassigned over, selected or disabled sprite
		// means no visual change.
		if (sprite == null) return;
		
		if (GetComponent<UI2DSprite>())
		{
			GetComponent<UI2DSprite>().sprite2D = sprite;
		}
	}
}
