 /*
  * Scene controller for the inventory screen, reachable through a static Instance set in Awake. On
  * start it advances the tutorial, fades in and hides the card action buttons. The back button
  * saves only when every robot configuration is valid: it saves the backpack through
  * ServerManager, then each robot in turn, before loading the hub.
  */
 using System.Collections;
using UnityEngine;

public class InventorySceneManager : MonoBehaviour
{
    public static InventorySceneManager Instance { get; set; }
    public GameObject cardEquipButton, cardRemoveButton, cardDetailsButton;
    public CardDetailsManager cardDetailsPopup;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Only raises the tutorial step, so a player already past step 23 keeps their later step.
        if (UserProfile.TutorialStep < 23)
        {
            UserProfile.TutorialStep = 23; //the user entered in Inventory Scene
        }

        FadeManager.FadeIn(0.5f, Color.black);

        cardEquipButton.SetActive(false);
        cardRemoveButton.SetActive(false);
        cardDetailsButton.SetActive(false);
    }

    public void OpenStore()
    {
        LoadLevelManager.LoadScene(true, "hub_stores", 0.5f);
    }

    private void NotReady()
    {
        Utilities.CreateLCDPopup(I2.Loc.ScriptLocalization.Get("You_need_equip_your_team"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL, PopupMessage.IconType.EXCLAMATION);
    }

    private IEnumerator SaveData()
    {
        PopupMessage popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("Saving"), PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.SUCCESS);

        ServerManager server = new ServerManager();
        yield return StartCoroutine(server.SaveBackPack());

        // Robot configurations are sent only after the backpack request reported neither a server
        // failure nor an error code.
        if (server.ServerOk && server.Result.ErrorCode == ErrorCode.None)
        {
            foreach (RobotConfiguration robot in UserProfile.RobotsConfiguration.Values)
            {
                // Robots are saved one at a time, each waiting for the previous request; the first
                // failure replaces the saving popup with an error and stops, leaving the remaining
                // robots unsaved.
                yield return StartCoroutine(server.SaveRobotConfiguration(robot));
                if (!server.ServerOk || server.Result.ErrorCode != ErrorCode.None)
                {
                    popup.DisablePopup();
                    popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("Error"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
                    yield break;
                }
            }

			// Reached only when every robot was saved; a failed save stays on this screen, so the
			// player can try again.
			LoadLevelManager.LoadScene(true, "hub", 0.5f);
        }
        else
        {
            popup.DisablePopup();
            popup = Utilities.CreateCenterPopup(I2.Loc.ScriptLocalization.Get("Error"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
        }
    }

    public void BackButton_OnClick()
    {
        // A single invalid robot blocks saving and shows the equip-your-team message instead.
        bool isValid = true;

        foreach (RobotConfiguration robot in UserProfile.RobotsConfiguration.Values)
        {
            if (!robot.IsValid)
            {
                isValid = false;
                break;
            }
        }

        if (isValid)
        {
            StartCoroutine(SaveData());
        }
        else
        {
            NotReady();
        }
    }
}
