/*
 * Sets up the login scene. Awake registers the static Instance, shows one random scenery and one
 * random character, records that character's index and sets Portuguese as the language. Button
 * handlers switch the language to the clicked object's name and open the register scene. Another
 * asks before quitting, and if a session is active it logs out first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginSceneManager : MonoBehaviour 
{
    public GameObject[] scenaries;
    public GameObject[] characters;
    internal int currentCharacter;

    public static LoginSceneManager Instance { get; set; }

    void Awake()
    {
        Instance = this;
        SetRandomizedActive(scenaries);
        this.currentCharacter = SetRandomizedActive(characters); 
        I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese";
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so for 3 objects the index is 0, 1 or 2 and
    /// exactly one is active. An empty array gives 0 and activates nothing.
    /// </summary>
    private int SetRandomizedActive(GameObject[] objects)
    {
        int index = Random.Range(0, objects.Length);

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(index == i);
        }

        return index;
    }

    public void SetLanguage(GameObject go)
    {
        // The clicked object's name must match a language name known to the localization manager.
        I2.Loc.LocalizationManager.CurrentLanguage = go.name;
    }

    public void OnRegister()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("register");
    }

    public void OnQuitGame()
    {
        PopupMessage popup = Utilities.CreateLCDPopup(I2.Loc.ScriptLocalization.Get("Do you want to Quit the Game?"),
             PopupMessage.Type.MESSAGE_YES_NO_BUTTON, PopupMessage.InfoType.SUCCESS, PopupMessage.IconType.QUESTION);
        popup.OnYesEvent += () =>
        {
            StartCoroutine("QuitGameCoroutine");
        };
    }

    private IEnumerator QuitGameCoroutine()
    {
        string popupMessage = I2.Loc.ScriptLocalization.Get("Exiting");
        Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS);

        // Logout runs only for a logged session; the application quits after it completes,
        // whatever its result.
        if (SessionManager.Logged)
        {
            ServerManager server = new ServerManager();
            yield return StartCoroutine(server.Logout());
        }

        Application.Quit();
    }
}
