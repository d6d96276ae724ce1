using UnityEngine;

/// <summary>
/// Scene content of the settings panel that its scene file would hold: the volume and quality sliders
/// (six quality steps), the resolution list and the window-mode toggle call ConfigurationsManager's
/// handlers when they change.
/// </summary>
public class ConfigurationsSceneContent : MonoBehaviour
{
    void Awake()
    {
        var c = FindObjectOfType<ConfigurationsManager>();
        c.videoFXLevelSlider.numberOfSteps = 6;
        EventDelegate.Add(c.musicSoundVolumeSlider.onChange, c.OnMusicSoundSliderChange);
        EventDelegate.Add(c.fxSoundsVolumeSlider.onChange, c.OnFXSoundsSliderChange);
        EventDelegate.Add(c.videoFXLevelSlider.onChange, c.OnVideoFXLevelSliderChange);
        EventDelegate.Add(c.resolutionPopuplist.onChange, c.OnResolutionChange);
        EventDelegate.Add(c.windowScreenModeToggle.onChange, c.OnScreenModeChange);
    }
}
