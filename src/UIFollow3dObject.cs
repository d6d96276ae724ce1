/*
 * Keeps this UI element at the screen position of a 3D transform, both on enable and every frame,
 * while myTransform is set.
 */
using UnityEngine;

public class UIFollow3dObject : MonoBehaviour
{
	public Transform myTransform;
	
	public void OnEnable()
	{
		if (myTransform != null) {
			SetPosition (myTransform);
		}
	}
	
	public void Update(){
		if (myTransform != null) {
			SetPosition (myTransform);
		}
	}

	public void SetPosition (Transform p_transform)
	{
		transform.localPosition = Utilities.GetProportionalWorldToScreenPoint(p_transform.position);
	}
}
