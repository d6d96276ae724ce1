using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Returns to the configured scene when the credits end or Escape is held.
/// </summary>
public class CreditsManager : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		Credits.getInstance ().endListeners += CreditsEnded;
	}

	void CreditsEnded(Credits c)
	{
		SceneManager.LoadScene (ConfigurationsManager.indexOfScene);
	}
	
	// Update is called once per frame
	void Update () {
		// GetKey is true every frame while held, so LoadScene may be requested more than once
		// before the scene switches.
		if (Input.GetKey (KeyCode.Escape)) 
		{
			SceneManager.LoadScene (ConfigurationsManager.indexOfScene);
		}
	}
}
