/*
 * Drives a hologram shader on this object's UI2DSprite or, failing that, its Renderer. Each time
 * the component starts or is re-enabled it creates a new material, and every frame it pushes the
 * inspector values to that material, in edit mode as well. On disable the material's shader is
 * swapped back to a plain sprite shader.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HologramEffect : MonoBehaviour {
	float _TimeX;
	
	[Range(0.0f, 1.0f)]  
	public float _Alpha = 1.0f;
	[Range(0.0f, 4.0f)]  
	public float Distortion = 1.0f;
	[Range(0.0f, 5.0f)]  
	public float Vignette = 0.0f;
	[Range(0.0f, 3.0f)]  
	public float Speed = 1.0f;
	[Range(0.3f, 0.5f)]  
	public float NoiseLevel = 0.4f;
	
	Material _material;
	
	void Start()
    {
		_material = new Material(Shader.Find ("shaders/Hologram1")); 
        if (GetComponent<UI2DSprite>())
        {
            GetComponent<UI2DSprite>().material = _material;
        }
        else
        {
            GetComponent<Renderer>().sharedMaterial = _material;
        }
	
		UpdateShaderProps();
	}
	
	void UpdateShaderProps()
    {
		// The shader receives the inverse, so an _Alpha of 1 is sent as 0.
		_material.SetFloat("_Alpha",   1.0f - _Alpha);
		_TimeX += Time.deltaTime*Speed;
		// The time accumulator wraps to 0 once it passes 100; at a Speed of 1 that is roughly
		// every 100 seconds.
		if (_TimeX > 100)  _TimeX = 0;
		
		_material.SetFloat("_Distortion",   Distortion);
		_material.SetFloat("_TimeX",   _TimeX);
		_material.SetFloat("_VigSize",   Vignette);
		_material.SetFloat("_NoiseLevel",   NoiseLevel);
	}
	
	void Update () 
    {
		UpdateShaderProps();
	}

	void OnDestroy()
	{	
		//Only in the editor should we try to cleanup
		if (!Application.isPlaying && Application.isEditor && !Application.isLoadingLevel)
		{
			CleanupMaterial();
		}
	}
	
	void OnDisable()
	{	
		CleanupMaterial();	
	}
	
	private void CleanupMaterial()
	{
        if (GetComponent<UI2DSprite>())
        {
			_material.shader = Shader.Find("Unlit - Transparent Colored");
        }
		else
		{
			_material.shader = Shader.Find("Sprites/Default");
		}
	}
	
	void OnEnable()
	{	
		Start ();
	}
	
}
