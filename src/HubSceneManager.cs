/*
 * Button handlers for the hub scene. Most load their destination scene with a 0.5-second
 * transition. The arena asks for confirmation first, and missions opens a statistics popup in
 * place instead of changing scene. On start, the hub fades in from black over half a second.
 */
using Newtonsoft.Json;
using UnityEngine;

public class HubSceneManager : MonoBehaviour
{
    public void OpenArena()
    {
        PopupMessage popup = Utilities.CreateLCDPopup(I2.Loc.ScriptLocalization.Get("Do you are sure that you want to enter in the Arena now?"),
                                                        PopupMessage.Type.MESSAGE_YES_NO_BUTTON,
                                                        PopupMessage.InfoType.SUCCESS,
                                                        PopupMessage.IconType.QUESTION);
        // The scene changes only when Yes is chosen. No handler is attached for the other answer,
        // so the player stays in the hub.
        popup.OnYesEvent += () =>
        {
            LoadLevelManager.LoadScene(true, "find_battle", 0.5f);
        };
    }

    public void OpenLab()
    {
        LoadLevelManager.LoadScene(true, "team_selection", 0.5f);
    }

    public void OpenCollections()
    {
        LoadLevelManager.LoadScene(true, "collection", 0.5f);
    }

    public void OpenStore()
    {
        LoadLevelManager.LoadScene(true, "hub_stores", 0.5f);
    }

    public void OpenInventory()
    {
        LoadLevelManager.LoadScene(true, "inventory", 0.5f);
    }

    public void OpenCastle()
    {
        LoadLevelManager.LoadScene(true, "castle", 0.5f);
    }

    public void OpenForge()
    {
        LoadLevelManager.LoadScene(true, "forge", 0.5f);
    }

    public void OpenMissions(StatisticsPopupManager popupManager)
    {
        // There is no scene change here: the popup is filled and shown over the hub.
        popupManager.Load();
    }

    private void Start()
    {
        FadeManager.FadeIn(0.5f, Color.black);
    }
}
