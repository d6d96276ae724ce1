using UnityEngine;

/// <summary>
/// Fits the 16:9 game area into the screen with letterbox bars; keeps the area's size and the bar
/// offsets, in pixels, for mapping screen points into the 1920x1080 interface.
/// </summary>
public class AspectRatioUtility : MonoBehaviour
{
    public static float screenWidth = 1920f;
    public static float screenHeight = 1080f;
    public static float xOffset;
    public static float yOffset;

    void Awake()
    {
        SetCamera();
    }

    public static void SetCamera()
    {
        screenWidth = Mathf.Min(Screen.width, Screen.height * 16f / 9f);
        screenHeight = Mathf.Min(Screen.height, Screen.width * 9f / 16f);
        xOffset = (Screen.width - screenWidth) / 2f;
        yOffset = (Screen.height - screenHeight) / 2f;
    }
}
