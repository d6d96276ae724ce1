/*
 * Gives this object's renderer, or its particle system's renderer, a private material copy with
 * its own renderQueue. The draw order then changes without touching the shared material, and the
 * copy is destroyed along with the component.
 */
using UnityEngine;

[AddComponentMenu("Rendering/Set RenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	private Material mMat;
	/// <summary>
	/// 3010 draws just after Unity's Transparent queue value of 3000.
	/// </summary>
	public int renderQueue = 3010;


	void Start()
	{
		Renderer ren = GetComponent<Renderer>();
		if( ren == null )
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if( ps != null )
				ren = ps.GetComponent<Renderer>();
		}
		if( ren != null )
		{
			// Copying leaves other objects that use the same shared material untouched.
			mMat = new Material( ren.sharedMaterial );
			mMat.renderQueue = renderQueue;
			ren.material = mMat;
		}
	}

	void OnDestroy()
	{
		if( mMat != null )
		{
			// The run-time copy is freed here when the component goes away.
			Object.Destroy( mMat );
		}
	}
}
