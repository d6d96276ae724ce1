/*
 * Plays short camera effects through iTween and coroutines: a floor bounce, a damage shake, a zoom
 * toward a point and a brightness flash, plus switching a climate filter component. Each movement
 * routine ends by snapping the camera back to originalPosition, so that field must match the
 * camera's resting place. Zoom size changes are copied to the first child camera as well, keeping
 * it in step with this one. Instance points at the most recently awakened copy.
 */
using UnityEngine;
using System.Collections;

public class CameraEffects : MonoBehaviour 
{
    /// <summary>
    /// Taken from the first child in Awake, if there is one; otherwise it stays null and only this
    /// camera is resized.
    /// </summary>
    private Camera childCamera;

    public static CameraEffects Instance { get; set; }
    private void Awake()
    {
        Instance = this;

        if(transform.childCount > 0)
            childCamera = transform.GetChild(0).GetComponent<Camera>();
    }



    /// <summary>
    /// The filter enabled by the last SetClimateCamera call, disabled before the next one is
    /// chosen.
    /// </summary>
    MonoBehaviour _currentEffect;
    private CameraFilterPack_Colors_Brightness cameraBrightness;

    /// <summary>
    /// Only MOONLIGHT and SUNNY pick a filter, and only if that component already sits on this
    /// object; every other climate leaves no filter enabled.
    /// </summary>
    public void SetClimateCamera(Climates climate)
    {
        if (_currentEffect != null)
        {
            _currentEffect.enabled = false;
            _currentEffect = null;
        }

        switch (climate)
        {
            case Climates.DARKNESS:
                break;
            case Climates.MOONLIGHT:
                _currentEffect = gameObject.GetComponent<CameraFilterPack_Colors_DarkColor>();
                break;
            case Climates.NEUTRAL:
                break;
            case Climates.RAIN_STORM:
                break;
            case Climates.SAND_STORM:
                break;
            case Climates.SNOW_STORM:
                break;
            case Climates.SUDDEN_DEATH:
                break;
            case Climates.SUNNY:
                _currentEffect = gameObject.GetComponent<CameraFilterPack_Color_BrightContrastSaturation>();
                break;
            case Climates.THUNDER_STORM:
                break;
            case Climates.VOLCANIC_STORM:
                break;
        }

        if (_currentEffect != null)
        {
            _currentEffect.enabled = true;
        }
    }

    public float originalOrtographicSize = 5.357492f;
	public Vector3 originalPosition = new Vector3(0, 0, -100f);
    /// <summary>
    /// Orthographic size reached at the peak of DoCloseEffect; originalOrtographicSize is restored
    /// afterwards.
    /// </summary>
    public float minOrtographicSize = 4f;
    public Boundary boundary;
	
	public void DoFloorImpactEffect()
	{
		StartCoroutine(FloorImpactEffect_Routine());
	}
    
    private IEnumerator FloorImpactEffect_Routine()
    {
        float animTime = 0.3f;
        // MoveFrom starts the camera 0.2 units above originalPosition and eases it back to where
        // it currently is.
        iTween.MoveFrom(gameObject, originalPosition + (Vector3.up * 0.2f), animTime);

        yield return new WaitForSeconds(animTime);

        gameObject.transform.position = originalPosition;
    }
    
    public void DoDamageEffect()
	{
		StartCoroutine(DamageEffect_Routine());
	}
    
    private IEnumerator DamageEffect_Routine()
    {
        float animTime = 0.3f;
        // Shakes by up to 1 unit on each axis for 0.3 seconds, then the snap below removes any
        // leftover offset.
        iTween.ShakePosition(gameObject, iTween.Hash("amount", Vector3.one * 1f, "time", animTime));

        yield return new WaitForSeconds(animTime);

        gameObject.transform.position = originalPosition;
    }

    public void DoCloseEffect(Vector2 targetPosition, bool withShake = false)
    {
        // Example: target (12, -3) with xMax 8 and yMin -2 becomes (8, -2), with z taken from
        // originalPosition.
        float x = Mathf.Clamp(targetPosition.x, boundary.xMin, boundary.xMax);
        float y = Mathf.Clamp(targetPosition.y, boundary.yMin, boundary.yMax);

        Vector3 target = new Vector3(x, y, originalPosition.z);

        StartCoroutine(CloseEffect_Routine(target, withShake));
    }

    /// <summary>
    /// Runs three 0.3 second phases: zoom in, hold (shaking if asked), zoom back, about 0.9 seconds
    /// in all.
    /// </summary>
    private IEnumerator CloseEffect_Routine(Vector3 targetPosition, bool withShake)
    {
        float animTime = 0.3f;

        iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition, "time", animTime, "easetype", iTween.EaseType.easeInOutSine));
        // iTween calls OnOrthographicSizeValueChange by name on each step, so renaming that method
        // stops the zoom.
        iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<Camera>().orthographicSize, "to", minOrtographicSize,
                           "time", animTime, "onupdate", "OnOrthographicSizeValueChange", "easetype", iTween.EaseType.easeInOutSine));

        yield return new WaitForSeconds(animTime);
        
        if (withShake)
        {
            DoShakeEffect(animTime);
        }

        yield return new WaitForSeconds(animTime);

        iTween.MoveTo(gameObject, iTween.Hash("position", originalPosition, "time", animTime, "easetype", iTween.EaseType.easeInOutSine));
        iTween.ValueTo(gameObject, iTween.Hash("from", GetComponent<Camera>().orthographicSize, "to", originalOrtographicSize,
                       "time", animTime, "onupdate", "OnOrthographicSizeValueChange"));

        yield return new WaitForSeconds(animTime);

        gameObject.transform.position = originalPosition;
    }

    public void DoShakeEffect(float animTime)
    {
        iTween.ShakePosition(gameObject, iTween.Hash("amount", Vector3.one * 1f, "time", animTime));
    }

    public void DoLightEffect(float delay)
    {
        // The brightness filter is added once and reused; it stays disabled at brightness 1
        // between flashes.
        if (cameraBrightness == null)
        {
            cameraBrightness = gameObject.AddComponent<CameraFilterPack_Colors_Brightness>();
            cameraBrightness._Brightness = 1f;

            cameraBrightness.enabled = false;
        }

        StartCoroutine(DoLightEffect_Routine(delay));
    }

    private IEnumerator DoLightEffect_Routine(float delay)
    {
        // After the delay, brightness climbs from 1 to 2 in 0.2 seconds, falls back over 0.8
        // seconds, then the filter is switched off.
        yield return new WaitForSeconds(delay);

        float animTime = 0.2f;
        cameraBrightness.enabled = true;

        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 2f, "time", animTime, "onupdate", "OnLightEffectUpdate"));

        yield return new WaitForSeconds(animTime);

        iTween.ValueTo(gameObject, iTween.Hash("from", 2f, "to", 1f, "time", animTime * 4, "onupdate", "OnLightEffectUpdate"));

        yield return new WaitForSeconds(animTime * 4);

        cameraBrightness.enabled = false;
    }

    private void OnLightEffectUpdate(float newValue)
    {
        cameraBrightness._Brightness = newValue;
    }

    
    private void OnOrthographicSizeValueChange(float newValue)
    {
        GetComponent<Camera>().orthographicSize = newValue;

        //update the interface cam
        if(childCamera != null)
            childCamera.orthographicSize = GetComponent<Camera>().orthographicSize;
    }
}
