/*
 * Passes each shadow animation state on to every subReceivers object by SendMessage, ignoring any
 * object that lacks a matching method.
 */
using UnityEngine;

public class AnimatorEventsReceiver : MonoBehaviour 
{
	public GameObject[] subReceivers;
	
	public void SetMyShadowAnimation(RobotShadow.ShadowState state)
	{
		for(int i=0; i<subReceivers.Length; i++)
		{
			subReceivers[i].SendMessage("SetMyShadowAnimation", state, SendMessageOptions.DontRequireReceiver);
		}
	}
}
