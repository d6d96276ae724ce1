/*
 * Waits three seconds on the splash screen, then loads the login scene.
 */
using System.Collections;
using UnityEngine;

public class SplashSceneManager : MonoBehaviour
{
    public MovieTexture prosperityVideo;

	IEnumerator Start ()
	{
        yield return new WaitForSeconds(3);
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "login");
	}
}
