using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes after an optional delay and remembers the scene that was active before the latest load,
/// so a battle can go back where it came from.
/// </summary>
public static class LoadLevelManager
{
    /// <summary>
    /// The name of the scene that was active when the latest load was asked for.
    /// </summary>
    public static string LastLoadedLevel { get; private set; }

    /// <summary>
    /// Loads the scene after delay seconds of game time. The wait runs on its own object, so the caller may
    /// destroy itself at once.
    /// </summary>
    public static void LoadScene(bool showLoadingScreen, string scene, float delay = 0)
    {
        LastLoadedLevel = SceneManager.GetActiveScene().name;
        if (delay <= 0)
        {
            SceneManager.LoadScene(scene);
            return;
        }
        GameObject loader = new GameObject("LoadLevelManager");
        Object.DontDestroyOnLoad(loader);
        loader.AddComponent<Loader>().StartCoroutine(Load(loader, scene, delay));
    }

    static IEnumerator Load(GameObject loader, string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(scene);
        Object.Destroy(loader);
    }

    /// <summary>
    /// Runs the delayed load.
    /// </summary>
    class Loader : MonoBehaviour
    {
    }
}
