/*
 * Button for a SpriteRenderer with an optional child TextMesh named Label, driven by Unity's
 * OnMouse messages rather than NGUI. It swaps sprite, material and label color between normal,
 * over and down looks and restores the normal look on exit or release. onClick runs only when the
 * release happens over the button, and _isDown keeps the over look from replacing the down look
 * while the button is held.
 */
using UnityEngine;
using System.Collections.Generic;

public class LcdButton : MonoBehaviour
{
	public Sprite Down;
	public Sprite Over;
	
	public Color DownLabelColor;
	public Color OverLabelColor;
	
	public Material NormalMaterial;
	public Material OverMaterial;
	public float duration = 0.2f;
	
	public Transform toolTip;
	
	
	
	private Sprite _normal;
	private bool _isDown;
	
	private Color _normalColor;
	
	
	private TextMesh _textMesh;
	private SpriteRenderer _spriteRenderer;
	
	public List<EventDelegate> onClick = new List<EventDelegate>();
	
	// Use this for initialization
	void Start ()
	{
	    _spriteRenderer = GetComponent<SpriteRenderer>();
		// The sprite present at start is remembered as the normal look that NormalMode restores.
		_normal = _spriteRenderer.sprite;
		
		_spriteRenderer.material = NormalMaterial;
		
	    _isDown = false;
		if(transform.Find("Label") != null)
		{
		    _textMesh = transform.Find("Label").gameObject.GetComponent<TextMesh>();
		    _normalColor = _textMesh.color;
		}
		
		if(toolTip != null)
		{
			TweenAlpha.Begin(toolTip.gameObject, 0, 0);
		}
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public string ButtonText
	{
		get
		{
			// Requires the Label child; without it _textMesh stays null.
			return _textMesh.text;
		}
		set
		{
			_textMesh.text = value;
		}
	}
	
	private void NormalMode()
	{
		_isDown = false;
		_spriteRenderer.sprite = _normal;
		_spriteRenderer.material = NormalMaterial;
		
		if(_textMesh != null)
		{
		    _textMesh.color = _normalColor;
		}

		if(toolTip != null)
		{
			TweenAlpha.Begin(toolTip.gameObject, duration, 0);
		}
	}
	
	private void OnMouseOver()
	{
		if (!_isDown)
		{
			_spriteRenderer.sprite = Over;
			if(_textMesh != null)
			{
				_textMesh.color = OverLabelColor;
			}
			
			_spriteRenderer.material = OverMaterial;
		}
		
		if(toolTip != null)
		{
			TweenAlpha.Begin(toolTip.gameObject, duration, 1);
		}
			
	}
	
	private void OnMouseDown()
	{
		_isDown = true;
		_spriteRenderer.sprite = Down;
		if(_textMesh != null)
		{
		    _textMesh.color = DownLabelColor;
		}
		
		_spriteRenderer.material = NormalMaterial;
	}
	
	private void OnMouseUpAsButton()
	{
		// NormalMode clears _isDown and fades the tooltip out before onClick runs.
		NormalMode();
        EventDelegate.Execute(onClick);
	}
	
	private void OnMouseExit()
	{
		NormalMode();
	}
}
