/*
 * Eases a slider toward a target and colors it by value band. TweenSliderValue sets the target and
 * turns on lerping in Update, and ResetSliderValue stops lerping at the current value. Each change
 * calls SetColor, which picks one of four colors and tweens the foreground and extra widgets to it
 * over 0.5 seconds.
 */
using UnityEngine;

public class UISliderTweener : MonoBehaviour {
	public float sliderTweenVelocity = 5.0f;
	public UISlider slider;
	public UIWidget[] otherWidgets;
	public Color percent100 = Color.green;
	public Color percent75 = Color.yellow;
	public Color percent50 = new Color(1.0f, 0.3f, 0.0f);
	public Color percent25 = Color.red;

	private float newValue;
	private Color newColor;

	public bool useTween;

	// Use this for initialization
	void Awake () {
		newValue = slider.value;
		newColor = slider.foregroundWidget.color;
		SetColor();
	}

	void OnEnable()
	{
		SetColor();
	}
	
	public void ResetSliderValue()
	{
		useTween = false;
		newValue = slider.value;
		SetColor();
	}

	public void TweenSliderValue(float newValue)
	{
		this.newValue = newValue;
		useTween = true;
		SetColor();
	}

	// Update is called once per frame
	void Update () {
		if (useTween)
		{
			// Each frame closes a fraction of the remaining gap, for example 0.016 × 5 = 0.08 of
			// it.
			slider.value = Mathf.Lerp(slider.value, newValue, Time.deltaTime * sliderTweenVelocity);

			SetColor();
			
			// The lerp only nears the target, so a four-decimal match ends the tween.
			if (System.Math.Round(slider.value, 4) == System.Math.Round(newValue, 4))
			{
				useTween = false;
			}
		}
	}

	public void SetColor()
	{
		// Bands use strict greater-than, so exactly 0.75 gets percent75 and 0.25 or less gets
		// percent25.
		if (slider.value > 0.75f)
		{
			newColor = percent100;
		}
		else if (slider.value > 0.5f)
		{
			newColor = percent75;
		}
		else if (slider.value > 0.25f)
		{
			newColor = percent50;
		}
		else
		{
			newColor = percent25;
		}

		TweenColor.Begin(slider.foregroundWidget.gameObject, 0.5f, newColor);

		foreach (UIWidget item in otherWidgets)
		{
			// Widgets in grayscale keep their current color.
			if (item.GetComponent<GrayscaleManager>() == null || !item.GetComponent<GrayscaleManager>().IsGrayscale)
			{
				TweenColor.Begin(item.gameObject, 0.5f, newColor);
			}
		}
	}
}
