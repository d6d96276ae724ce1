/*
 * Wraps iTween's camera fade overlay. It tints the overlay, puts it on layer 10 and tweens its
 * alpha over the given time.
 */
using UnityEngine;

public class FadeManager
{
	public static void FadeIn(float time, Color color)
	{
        GameObject cameraFade = iTween.CameraFadeAdd();
        // When CameraFadeAdd returns null, the existing iTween.cameraFade object is used.
        if (cameraFade == null)
        {
        	cameraFade = iTween.cameraFade;
    	}
		
		// FadeIn sets the full color, including its alpha, and then fades to alpha 0.
		cameraFade.GetComponent<GUITexture>().color = color;
		cameraFade.layer = 10;
		iTween.CameraFadeTo(0f, time);
	}
	
	public static void FadeOut(float time, Color color)
	{
        GameObject cameraFade = iTween.CameraFadeAdd();
        if (cameraFade == null)
        {
        	cameraFade = iTween.cameraFade;
    	}
		// FadeOut keeps the overlay's current alpha and takes only the RGB of the color, then
		// fades to alpha 0.5.
		cameraFade.GetComponent<GUITexture>().color = new Color(color.r, color.g, color.b, cameraFade.GetComponent<GUITexture>().color.a);
		cameraFade.layer = 10;
		iTween.CameraFadeTo(0.5f, time);
	}
}
