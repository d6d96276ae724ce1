/*
 * Switches the battle's weather. Setting Current updates the tooltip texts, plays the particle
 * system for the new climate and stops all others, raises OnClimateStateChange_Event, and passes
 * the climate to the scenery camera's CameraEffects. Some setters also store brightness and
 * contrast values and start a half-second timer that Update runs down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClimateManager : MonoBehaviour 
{
    public ParticleSystem rainStorm;
    public ParticleSystem sandStorm;
    public ParticleSystem snowStorm;
    public ParticleSystem thunderStorm;
    public ParticleSystem volcanicStorm;
    public ParticleSystem darkness;
    public ParticleSystem sunny;
    public ParticleSystem moony;
    public ParticleSystem suddenDeath;
    public Action<Climates> OnClimateStateChange_Event;

    public Camera ScenaryCamera;

    public UILabel tooltipTitle;
    public UILabel tooltipBody;



    public static ClimateManager Instance { get; set; }

    private Dictionary<Climates, ParticleSystem> _climatesDict;
    /// <summary>
    /// Built on first use, so it reflects which particle fields are assigned at that moment.
    /// Unassigned ones get no entry and are never played or stopped. NEUTRAL has no entry at all,
    /// so choosing it stops every effect.
    /// </summary>
    Dictionary<Climates, ParticleSystem> ClimatesDict
    {
        get
        {
            if (_climatesDict == null)
            {
                _climatesDict = new Dictionary<Climates, ParticleSystem>();
                if (rainStorm)
                    _climatesDict.Add(Climates.RAIN_STORM, rainStorm);

                if (sandStorm)
                    _climatesDict.Add(Climates.SAND_STORM, sandStorm);

                if (snowStorm)
                    _climatesDict.Add(Climates.SNOW_STORM, snowStorm);

                if (thunderStorm)
                    _climatesDict.Add(Climates.THUNDER_STORM, thunderStorm);

                if (volcanicStorm)
                    _climatesDict.Add(Climates.VOLCANIC_STORM, volcanicStorm);

                if (darkness)
                    _climatesDict.Add(Climates.DARKNESS, darkness);

                if (sunny)
                    _climatesDict.Add(Climates.SUNNY, sunny);

                if (moony)
                    _climatesDict.Add(Climates.MOONLIGHT, moony);

                if (suddenDeath)
                    _climatesDict.Add(Climates.SUDDEN_DEATH, suddenDeath);
            }


            return _climatesDict;
        }
        set
        {
            _climatesDict = value;
        }
    }

    private Climates _current;

    public Climates Current
    {
        get
        {
            return _current;
        }
        set
        {
            // Assigning the current climate again does nothing, so no events or camera calls
            // repeat. Because _current begins at the enum's default value, assigning that value
            // before any other change is ignored.
            if (value == _current)
                return;

            _current = value;

            // The switch only updates the tooltips and the lerp values; the particle loop below
            // changes the visible effect.
            switch (_current)
            {
                case Climates.NEUTRAL:
                    SetNeutral();
                    break;
                case Climates.MOONLIGHT:
                    SetMoony();
                    break;
                case Climates.SUNNY:
                    SetSunny();
                    break;
                case Climates.DARKNESS:
                    SetDarkness();
                    break;
                case Climates.SUDDEN_DEATH:
                    SetSuddenDeath();
                    break;
                case Climates.RAIN_STORM:
                    SetRainStorm();
                    break;
                case Climates.SAND_STORM:
                    SetSandStorm();
                    break;
                case Climates.SNOW_STORM:
                    SetSnowStorm();
                    break;
                case Climates.THUNDER_STORM:
                    SetThunderStorm();
                    break;
                case Climates.VOLCANIC_STORM:
                    SetVolcanicStorm();
                    break;
            }

            // Every other effect is stopped, so at most one climate system plays at a time.
            foreach(Climates c in ClimatesDict.Keys)
            {
                if (c == _current)
                    ClimatesDict[c].Play();
                else
                {
                    ClimatesDict[c].Stop();
                }
            }

            if (OnClimateStateChange_Event != null)
                OnClimateStateChange_Event(_current);

            // The camera is optional, but when it is set it needs a CameraEffects component,
            // because the GetComponent result is used without a check.
            if (ScenaryCamera != null)
            {
                ScenaryCamera.GetComponent<CameraEffects>()
                    .SetClimateCamera(value);
            }
        }
    }

    void Awake()
    {
        Instance = this;
        // Calls SetNeutral directly rather than through Current, so the neutral tooltip shows
        // without touching particles, events or the camera.
        SetNeutral();
    }

    public void RandomizeClimate()
    {
        // Range's int maximum is exclusive, so with ten values it returns 0 to 9. If the pick
        // equals the current climate, nothing changes.
        int climateRand = UnityEngine.Random.Range(0, Enum.GetValues(typeof(Climates)).Length);
        Current = (Climates)climateRand;
    }

    private bool lerpValues = false;
    private float lerpTime;
    private float currentTime;
    private float brightness;
    private float contrast;
    /// <summary>
    /// Moonlight sets brightness 0.75 and contrast 2 over a 0.5 s lerp; the sunny, darkness and
    /// sudden-death setters differ only in these numbers.
    /// </summary>
    private void SetMoony()
    {
        lerpValues = true;
        lerpTime = 0.5f;
        brightness = 0.75f;
        contrast = 2f;
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("MoonLightClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("MoonLightClimate_Description");
    }

    private void SetSunny()
    {
        lerpValues = true;
        lerpTime = 0.5f;
        brightness = 2f;
        contrast = 2f;
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("SunnyClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("SunnyClimate_Description");
    }

    private void SetDarkness()
    {
        lerpValues = true;
        lerpTime = 0.5f;
        brightness = 0.5f;
        contrast = 2.5f;
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("DarknessClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("DarknessClimate_Description");
    }

    private void SetSuddenDeath()
    {
        lerpValues = true;
        lerpTime = 0.5f;
        brightness = 1f;
        contrast = 1f;
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("SuddenDeathClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("SuddenDeathClimate_Description");
    }

    /// <summary>
    /// Storm climates change only the tooltip and keep the brightness, contrast and lerp state that
    /// the previous climate left.
    /// </summary>
    private void SetRainStorm()
    {
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("RainStormClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("RainStormClimate_Description");
    }

    private void SetSandStorm()
    {
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("SandStormClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("SandStormClimate_Description");
    }

    private void SetSnowStorm()
    {
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("SnowStormClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("SnowStormClimate_Description");
    }

    private void SetThunderStorm()
    {
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("ThunderStormClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("ThunderStormClimate_Description");
    }

    private void SetVolcanicStorm()
    {
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("VolcanicStormClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("VolcanicStormClimate_Description");
    }

    private void SetNeutral()
    {
        ResetEffects();
        tooltipTitle.text = I2.Loc.ScriptLocalization.Get("NeutralClimate_Title");
        tooltipBody.text = I2.Loc.ScriptLocalization.Get("NeutralClimate_Description");
    }

    /// <summary>
    /// Brightness and contrast return to 1, which also restarts the 0.5 s lerp.
    /// </summary>
    private void ResetEffects()
    {
        lerpValues = true;
        lerpTime = 0.5f;
        brightness = 1f;
        contrast = 1f;
    }

    /// <summary>
    /// Advances currentTime while a lerp is active. Once the time passes lerpTime, it ends the lerp
    /// and resets the timer for the next one; at 60 fps a 0.5 s lerp lasts about 31 frames.
    /// </summary>
    void Update()
    {
        if (lerpValues)
        {
            if (currentTime <= lerpTime)
            {
                currentTime += Time.deltaTime;
            }
            else
            {
                lerpValues = false;
                currentTime = 0;
            }
        }
    }
}
