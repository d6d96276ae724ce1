/*
 * Blinks a set of widgets while a slider is low. A coroutine checks the slider every 0.3 seconds,
 * and when the value is at most 0.1 it enables this widget, plays the audio if present, and fades
 * each non-grayscale widget in from alpha 0. The loop ends once the slider reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISliderBlinker : MonoBehaviour {
	public UISlider slider;
	private UIWidget myWidget;

	public List<UIWidget> otherWidgets;
	private AudioSource _audio;
	public AudioSource audio
	{
		get
		{
			// Looked up on first use and then cached; assigning a value replaces the cache.
			if(_audio == null)
			{
				_audio = GetComponent<AudioSource>();
			}

			return _audio;
		}
		set //só para manter a compatibilidade com o nome antigo
		{
			_audio = value;
		}
	}
	// Use this for initialization
	void Start () {
		myWidget = GetComponent<UIWidget>();

		// This object's own widget joins the list, so it fades along with the others.
		otherWidgets.Add(myWidget);

		StartCoroutine(Blinking_Routine());
	}
	
	//Blink logic
	IEnumerator Blinking_Routine()
	{
		// If the value is already 0 or below at Start, the routine ends without blinking.
		while (slider.value > 0) { 
			if (slider.value <= 0.1f )
			{
				myWidget.enabled = true;


				if(audio != null) audio.Play();


				foreach (UIWidget item in otherWidgets)
				{
					if (item.GetComponent<GrayscaleManager>() == null || !item.GetComponent<GrayscaleManager>().IsGrayscale)
					{
						TweenAlpha tween = UITweener.Begin<TweenAlpha>(item.gameObject, 0.2f);
						tween.from = 0;
						tween.to = 1;
					}
				}
			}

			yield return new WaitForSeconds(0.3f);
		}
	}
}
