/*
 * Store hub screen. The left and right buttons lead to the two store scenes, the middle button
 * opens packs, and the background sprite changes while the left or right button is hovered. Start
 * moves any tutorial step below 20 to exactly 20 and plays the store intro. At step 22 it instead
 * shows a pointer message.
 */
using Newtonsoft.Json;
using UnityEngine;

public class HubStoresManager : MonoBehaviour {

    public UI2DSprite BG;
    public Sprite spt_normal, spt_leftPressed, spt_rightPressed;

    private TutorialMessage popup;
    void Start ()
    {
        if (UserProfile.TutorialStep < 20)
        {
            UserProfile.TutorialStep = 20;
            StartCoroutine(ShowTutorialStep());
        }
        if (UserProfile.TutorialStep == 22)
        {
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_56"), new Vector3(504, -290, 1));
            popup.ShowArrow = true;
            popup.FlipArrow();
        }
    }

    /// <summary>
    /// Shows two timed messages (5 s, then 6 s), then replaces them with an arrowed popup that
    /// stays up.
    /// </summary>
    System.Collections.IEnumerator ShowTutorialStep()
    {
        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_46"), new Vector3(1, 1, 1));
        yield return new WaitForSeconds(5);
        popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_47"));
        yield return new WaitForSeconds(6);
        popup.DisableMessage();
        popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_48"), new Vector3(492, -300, 1));
        popup.ShowArrow = true;          
    }

    /// <summary>
    /// While the step is 20, the back, left and right buttons do nothing. The middle button has no
    /// step check, so it is the only way out at that point.
    /// </summary>
    public void OnBackButtonClick()
    {
        if (UserProfile.TutorialStep != 20)
        {
            LoadLevelManager.LoadScene(true, "hub", 0.5f);
        }
    }

    public void OnLeftButtonClick()
    {
        if (UserProfile.TutorialStep != 20)
        {
            LoadLevelManager.LoadScene(true, "robot_store", 0.5f);
        }
    }
    public void OnRightButtonClick()
    {
        if (UserProfile.TutorialStep != 20)
        {
            LoadLevelManager.LoadScene(true, "deck_store", 0.5f);
        } 
    }

    public void OnMiddleButtonClick()
    {
        LoadLevelManager.LoadScene(true, "open_pack", 0.5f);
    }

    /// <summary>
    /// The hover handlers swap the whole background for a version showing the pressed side, and
    /// OnButtonOut restores the normal sprite.
    /// </summary>
    public void OnLeftButtonOver()
    {
        BG.sprite2D = spt_leftPressed;
    }

    public void OnRightButtonOver()
    {
        BG.sprite2D = spt_rightPressed;
    }

    public void OnButtonOut()
    {
        BG.sprite2D = spt_normal;
    }
}
