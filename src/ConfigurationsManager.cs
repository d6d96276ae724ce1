/*
 * Holds the settings panel: audio volumes, quality level, resolution and window mode, saved to
 * PlayerPrefs. The object receives OnHover and OnClick, either from the UI or from Escape, which
 * sends them itself. Hover slides in a gears background, and click toggles the settings window
 * with position tweens whose onFinished handlers finish the hide or show. Slider and popup
 * callbacks write the shared static values and save them at once. The last-opened instance is
 * reachable through the static Instance.
 */
using UnityEngine;
using System.Collections;

public class ConfigurationsManager : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// This mirrors IsWindowScreenMode after each load or save.
    /// </summary>
    public bool windowScreen_Mode = false;
    public GameObject gearsBG;
    public GameObject configsWindow;
    public GameObject creditsUI;
    /// <summary>
    /// This tracks whether the settings window is open. While it is true, hover no longer moves the
    /// gears.
    /// </summary>
    private bool configsOpen;


    public static ConfigurationsManager Instance { get; set; }

    /// <summary>
    /// Instance is set before LoadSavedConfigs because that static method writes
    /// Instance.windowScreen_Mode. Awake also resets the static indexOfScene to 0.
    /// </summary>
    void Awake()
    {
        Instance = this;

        LoadSavedConfigs();

        configsOpen = false;
        ActiveConfigGears(false);
        indexOfScene = 0;
    }

    void Update()
    {
        // Escape only acts when no routine is already running, no iTween is on this object and no
        // PopupMessage exists. Rapid presses therefore cannot stack clicks.
        if ((Input.GetKeyDown(KeyCode.Escape)))
        {
            if (!inputEscapeRoutine_Mutex)
            {
                if (this.GetComponent<iTween>() == null)
                {
                    if (GameObject.FindObjectOfType(typeof(PopupMessage)) == null)
                    {
                        StartCoroutine(InputEscape_Routine(this.gameObject));
                    }
                }
            }
        }
    }


    /// <summary>
    /// This replays a pointer interaction on the target. SendMessage reaches the private OnHover
    /// and OnClick on this object, so Escape toggles the window like a click. The hover is released
    /// half a second later, and only then is the guard cleared.
    /// </summary>
    private IEnumerator InputEscape_Routine(GameObject targetButton)
    {
        inputEscapeRoutine_Mutex = true;

        targetButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        targetButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

        yield return new WaitForSeconds(0.5f);

        targetButton.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);

        inputEscapeRoutine_Mutex = false;
    }

    public static int WidthResolution;
    public static int HeightResolution;
    public static bool IsWindowScreenMode;

    /// <summary>
    /// Each missing key falls back to a default: volumes 1, quality level 2, 1920 x 1080 and
    /// fullscreen. Window mode is stored as the string "true" or "false".
    /// </summary>
    public static void LoadSavedConfigs()
    {
        MusicAudioSouce.CurrentVolume = PlayerPrefs.HasKey("MusicSoundVolume") ? PlayerPrefs.GetFloat("MusicSoundVolume") : 1f;
        FXAudioSource.CurrentVolume = PlayerPrefs.HasKey("FXSoundsVolume") ? PlayerPrefs.GetFloat("FXSoundsVolume") : 1f;
        // NGUI's own sound volume follows the FX volume.
        NGUITools.soundVolume = FXAudioSource.CurrentVolume;

        int videoFXLevel = PlayerPrefs.HasKey("VideoFXLevel") ? PlayerPrefs.GetInt("VideoFXLevel") : 2;
        QualitySettings.SetQualityLevel(videoFXLevel);


        WidthResolution = PlayerPrefs.HasKey("WidthResolution") ? PlayerPrefs.GetInt("WidthResolution") : 1920;
        HeightResolution = PlayerPrefs.HasKey("HeightResolution") ? PlayerPrefs.GetInt("HeightResolution") : 1080;
        IsWindowScreenMode = PlayerPrefs.HasKey("IsWindowScreenMode") ? (PlayerPrefs.GetString("IsWindowScreenMode") == "true" ? true : false) : false;
        Instance.windowScreen_Mode = IsWindowScreenMode;
    }

    /// <summary>
    /// This writes the same keys and formats that LoadSavedConfigs reads. It is called after every
    /// slider or screen change, so settings persist immediately.
    /// </summary>
    private void SaveConfigs()
    {
        PlayerPrefs.SetFloat("MusicSoundVolume", MusicAudioSouce.CurrentVolume);
        PlayerPrefs.SetFloat("FXSoundsVolume", FXAudioSource.CurrentVolume);
        PlayerPrefs.SetInt("VideoFXLevel", QualitySettings.GetQualityLevel());

        PlayerPrefs.SetInt("WidthResolution", WidthResolution);
        PlayerPrefs.SetInt("HeightResolution", HeightResolution);
        PlayerPrefs.SetString("IsWindowScreenMode", IsWindowScreenMode ? "true" : "false");
        windowScreen_Mode = IsWindowScreenMode;
    }


    private void OnClick()
    {
        configsOpen = !configsOpen;
        ActiveConfigsWindow(configsOpen);
    }

    private void OnHover(bool isOver)
    {
        if (!configsOpen)
        {
            ActiveConfigGears(isOver);
        }
    }

    /// <summary>
    /// The gears object is made active in both directions so its tweens can run. When hiding, it is
    /// switched off only after the alpha tween finishes. Showing moves it to x = 25 with alpha 1,
    /// and hiding moves it to x = 160 with alpha 0.
    /// </summary>
    private void ActiveConfigGears(bool value)
    {
        if (value)
        {
            gearsBG.SetActive(true);
        }
        else if (!gearsBG.activeSelf)
        {
            gearsBG.SetActive(true);
        }

        Vector3 toPos = new Vector3(160f, 3f, 0f);
        Vector3 fromPos = new Vector3(25f, 3f, 0f);
        
        TweenPosition.Begin(gearsBG, 0.15f, value ? fromPos : toPos);
		TweenAlpha _tween = TweenAlpha.Begin (gearsBG, 0.15f, value ? 1 : 0);
        if (!value)
        {
			EventDelegate.Add (_tween.onFinished, delegate {
				gearsBG.SetActive(false);		
			}, true);
        }
    }

    /// <summary>
    /// The window's controls are read and filled when it opens. The callbacks below are fired by
    /// these controls.
    /// </summary>
    public UISlider musicSoundVolumeSlider, fxSoundsVolumeSlider, videoFXLevelSlider;
    public UIPopupList resolutionPopuplist;
    public UIToggle windowScreenModeToggle;

    private void ActiveConfigsWindow(bool value)
    {
        if (value)
        {
            // A disabled AudioSource plays nothing. These stay off while the slider values are
            // assigned and are re-enabled only when the open tween finishes.
            musicSoundVolumeSlider.GetComponent<AudioSource>().enabled = false;
            fxSoundsVolumeSlider.GetComponent<AudioSource>().enabled = false;
            videoFXLevelSlider.GetComponent<AudioSource>().enabled = false;

            musicSoundVolumeSlider.value = MusicAudioSouce.CurrentVolume;
            fxSoundsVolumeSlider.value = FXAudioSource.CurrentVolume;
            // This maps quality index 0 to 5 onto the slider's 0 to 1 range. For example, level 2
            // gives 0.4.
            videoFXLevelSlider.value = QualitySettings.GetQualityLevel() / 5f;

            // This builds the "W x H" text, such as "1920 x 1080", that the resolution handlers
            // split back into numbers.
            resolutionPopuplist.value = (WidthResolution.ToString() + " x " + HeightResolution.ToString());
            windowScreenModeToggle.value = IsWindowScreenMode;

            configsWindow.SetActive(true);
        }
        else if (!configsWindow.activeSelf)
        {
            configsWindow.SetActive(true);
        }

        configsWindow.GetComponent<AudioSource>().clip = value ? openSound : closeSound;
        configsWindow.GetComponent<AudioSource>().Play();


        // Opening slides this object to x = 473, and closing slides it to x = 960. On close, the
        // window is deactivated and the gears are hidden only after the tween finishes. The true
        // argument removes each handler after it fires once.
        Vector3 toPos = new Vector3(960f, 0f, 0f);
        Vector3 fromPos = new Vector3(473f, 0f, 0f);

        TweenPosition _tween = null;
        _tween = TweenPosition.Begin( base.gameObject, 0.25f, value ? fromPos : toPos);
            
        if (!value)
        {
            EventDelegate.Add(_tween.onFinished, delegate
            {
                configsOpen = false;
                ActiveConfigGears(false);
                configsWindow.SetActive(false);
            }, true);
        }
        else
        {
            EventDelegate.Add(_tween.onFinished, delegate
            {
                musicSoundVolumeSlider.GetComponent<AudioSource>().enabled = true;
                fxSoundsVolumeSlider.GetComponent<AudioSource>().enabled = true;
                videoFXLevelSlider.GetComponent<AudioSource>().enabled = true;
            }, true);
        }
    }

    /// <summary>
    /// This takes the new window mode from the toggle and the current resolution from the popup's
    /// "W x H" text, split on " x ".
    /// </summary>
    public void OnScreenModeChange()
    {
        bool isWindowMode = UIToggle.current.value;

        string[] separator = { " x " };
        string[] strResolution = resolutionPopuplist.value.Split(separator, System.StringSplitOptions.None);
        string width = strResolution[0];
        string height = strResolution[1];
        StartCoroutine(SetScreenResolution_Routine(int.Parse(width), int.Parse(height), isWindowMode));
    }

    /// <summary>
    /// The new resolution comes from the popup, and window mode is read from the current fullscreen
    /// state so it is kept unchanged.
    /// </summary>
    public void OnResolutionChange()
    {
        string strResolution = UIPopupList.current.value;

        string[] separator = { " x "};
        string[] strResolutions = strResolution.Split(separator, System.StringSplitOptions.None);
        string width = strResolutions[0];
        string height = strResolutions[1];

        bool isWindowMode = !Screen.fullScreen;
        StartCoroutine(SetScreenResolution_Routine(int.Parse(width), int.Parse(height), isWindowMode));

    }

    /// <summary>
    /// This applies the resolution, with fullscreen as the inverse of window mode, then stores and
    /// saves it. It waits one frame before resetting the camera so that SetCamera runs after the
    /// new screen size is applied. The camera is only reset when an AspectRatioUtility exists.
    /// </summary>
    private IEnumerator SetScreenResolution_Routine(int width, int height, bool isWindowMode)
    {
        Screen.SetResolution(width, height, !isWindowMode);

        WidthResolution = width;
        HeightResolution = height;
        IsWindowScreenMode = isWindowMode;

        SaveConfigs();

        yield return null;

        if (GameObject.FindObjectOfType(typeof(AspectRatioUtility)) != null)
        {
            AspectRatioUtility.SetCamera();
        }
    }

    /// <summary>
    /// The static volume is updated first, so sources enabled later pick it up in OnEnable. Every
    /// existing music source is then refreshed now.
    /// </summary>
    public void OnMusicSoundSliderChange()
    {
        float val = UIProgressBar.current.value;
        MusicAudioSouce.CurrentVolume = val;
        MusicAudioSouce[] musicSources = (MusicAudioSouce[])GameObject.FindObjectsOfType(typeof(MusicAudioSouce));
        foreach (MusicAudioSouce musicSource in musicSources)
        {
            musicSource.SetVolume();
        }
        SaveConfigs();
    }

    public void OnFXSoundsSliderChange()
    {
        float val = UIProgressBar.current.value;

        FXAudioSource.CurrentVolume = val;
        NGUITools.soundVolume = FXAudioSource.CurrentVolume;
        // Every FXAudioSource in the scene reapplies the new shared volume.
        FXAudioSource[] fxSources = (FXAudioSource[])GameObject.FindObjectsOfType(typeof(FXAudioSource));
        foreach (FXAudioSource fxSource in fxSources)
        {
            fxSource.SetVolume();
        }
        SaveConfigs();
    }

    public void OnVideoFXLevelSliderChange()
    {
        float val = UIProgressBar.current.value;
        int steps = UIProgressBar.current.numberOfSteps;
        // With 6 steps, each step gives its own quality index 0-5: a value of 0.4 gives 2.
        QualitySettings.SetQualityLevel(Mathf.RoundToInt((steps - 1) * val));
        SaveConfigs();
    }

    public void OnOpenCredits()
    {
        // The current scene's build index is kept in the static field so it survives the scene
        // load.
        indexOfScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        UnityEngine.SceneManagement.SceneManager.LoadScene(19);
    }

    public void OnQuitGame()
    {
        // No second quit popup is created while one named "LCD_Popup(Clone)" exists.
        if (!GameObject.Find("LCD_Popup(Clone)"))
        {
            PopupMessage popup = Utilities.CreateLCDPopup(I2.Loc.ScriptLocalization.Get("Do you want to Quit the Game?"), PopupMessage.Type.MESSAGE_YES_NO_BUTTON, PopupMessage.InfoType.SUCCESS, PopupMessage.IconType.QUESTION);
            popup.OnYesEvent += delegate
            {
                StartCoroutine("QuitGameCoroutine");
            };
        }
    }

    /// <summary>
    /// This shows a message, logs out through the server when a session is active and waits for
    /// that logout to finish, then quits the application.
    /// </summary>
    private IEnumerator QuitGameCoroutine()
    {
        string popupMessage = I2.Loc.ScriptLocalization.Get("Exiting");
        PopupMessage popup = Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS);

        if (SessionManager.Logged)
        {
            ServerManager server = new ServerManager();
            yield return StartCoroutine(server.Logout());
        }
        Application.Quit();
    }

    public static int indexOfScene = 0;
    bool inputEscapeRoutine_Mutex;

}
