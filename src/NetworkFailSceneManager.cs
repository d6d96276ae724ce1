/*
 * Quits the application when its button handler is called; Start does nothing.
 */
using UnityEngine;

public class NetworkFailSceneManager : MonoBehaviour 
{
    void Start()
    {
    }

    public void Quit_Pressed()
    {
        Application.Quit();
    }
}
