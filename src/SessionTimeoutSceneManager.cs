using UnityEngine;


public class SessionTimeoutSceneManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Application.Quit only ends standalone builds; the editor and some platforms ignore it.
    /// </summary>
    public void Quit_Pressed()
    {
        Application.Quit();
    }

    public void Login_Pressed()
    {
        // The session is over, so the login screen's failure branch works again.
        SessionManager.Logged = false;
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "login");
    }
}
