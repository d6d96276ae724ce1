/*
 * Test hooks: one flips the Enabled state of the first two buttons, and the other shows a centred
 * loading popup for five seconds and then removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TESTButtons : MonoBehaviour {
	public CustomButtonNGUI Button;
	public CustomButtonNGUI Button2;
	public CustomButtonNGUI Button3;

	public void EnableButton(){
		Button.Enabled = !Button.Enabled;
		Button2.Enabled = !Button2.Enabled;
	}

	public void TestLoading(){
		StartCoroutine(Loading(5f));
	}

	IEnumerator Loading(float seconds){
		var popUp = Utilities.CreateCenterPopup("Loading...", PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.LOADING);

		yield return new WaitForSeconds(seconds);

		// Unity's null check also covers a popup that was destroyed elsewhere during the wait.
		if(popUp != null){
			Destroy(popUp.gameObject);
		}
	}
}
