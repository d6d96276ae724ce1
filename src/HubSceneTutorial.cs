/*
 * Drives the hub part of the onboarding tutorial from the saved UserProfile.TutorialStep. Start
 * hides any existing popup and runs ShowTutorial. ShowTutorial greys out every hub button unless
 * the step is above 99, then checks the step against a series of ranges in order and re-enables
 * only the button the current message points at. Every block replaces the shared popup field, and
 * some also push a step to the server through ServerManager coroutines run on this component.
 */
using System.Collections;
using UnityEngine;

public class HubSceneTutorial : MonoBehaviour {
    // Platform Buttons
    public GameObject castle;
    public GameObject store;
    public GameObject forge;
    public GameObject missions;
    public GameObject workshop;
    public GameObject lab;
    public GameObject collections;
    public GameObject arena;

    // Specific Buttons
    public GameObject goStore;

    // Others
    public TutorialMessage popup;

    void Start()
    {
        checkOpenPopup();
        StartCoroutine(ShowTutorial());
    }

    /// <summary>
    /// Hides the referenced popup, if any, so that only one message is visible before the next is
    /// created.
    /// </summary>
    private void checkOpenPopup()
    {
        if (popup != null)
        {
            popup.DisableMessage();
        }
    }

    private IEnumerator ShowTutorial()
    {
        // At step 99 or lower every button starts greyed out, so the player can press only what a
        // later block re-enables.
        SetActiveAll(UserProfile.TutorialStep > 99);

        #region Tutorial Start

        // The blocks are not exclusive. Finishing this intro sets the step to 1, so the lab block
        // below runs in the same pass. Timing: the first message appears after 1 s, the second 4 s
        // later, the combined third and fourth after 6 s more, and the popup is hidden after a
        // further 8 s.
        if (UserProfile.TutorialStep == 0)
        {
            yield return new WaitForSeconds(1f);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_01"), new Vector3(1, 100, 1));
            yield return new WaitForSeconds(4);
            popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_02"));
            yield return new WaitForSeconds(6);
            popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_03") + I2.Loc.ScriptLocalization.Get("Tutorial_StepText_04"));
            yield return new WaitForSeconds(8);
            popup.DisableMessage();
            UserProfile.TutorialStep = 1;
        }

        #endregion

        #region Pointing to Lab

        // Steps 1 through 7 all show the same lab hint with an arrow, with only the lab button
        // enabled.
        if (UserProfile.TutorialStep >= 1 && UserProfile.TutorialStep <= 7)
        {
            checkOpenPopup();
            lab.GetComponent<HubButtonDisableBehaviour>().SetActive(true);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_05") +
                                                    "\n" + I2.Loc.ScriptLocalization.Get("Tutorial_StepText_06") +
                                                    "\n" + I2.Loc.ScriptLocalization.Get("Tutorial_StepText_06_1"),
                                                new Vector3(653, 125, 1));
            popup.ShowArrow = true;
        }

        #endregion

        #region Pointing to Castle

        // Step 8 moves the pointer from the lab to the castle. The lab button is greyed again, and
        // the text changes after 5 seconds.
        if (UserProfile.TutorialStep == 8)
        {
            checkOpenPopup();
            lab.GetComponent<HubButtonDisableBehaviour>().SetActive(false);
            castle.GetComponent<HubButtonDisableBehaviour>().SetActive(true);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_20"), new Vector3(-636, 100, 1));
            popup.Flip();
            popup.ShowArrow = true;
            yield return new WaitForSeconds(5);
            popup.SetMessage(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_21"));
        }

        #endregion

        #region Tutorial Christmas END
        if (UserProfile.TutorialStep == 17)
        {
            checkOpenPopup();
            lab.GetComponent<HubButtonDisableBehaviour>().SetActive(false);
            castle.GetComponent<HubButtonDisableBehaviour>().SetActive(true);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_42"), new Vector3(-636, 100, 1));
            popup.Flip();
            popup.ShowArrow = true;
        }
        #endregion

        #region Pointing to Lab
        if (UserProfile.TutorialStep == 18)
        {
            checkOpenPopup();
            lab.GetComponent<HubButtonDisableBehaviour>().SetActive(true);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_40") +
                                                    "\n" + I2.Loc.ScriptLocalization.Get("Tutorial_StepText_40_1"),
                                                new Vector3(653, 125, 1));
            popup.ShowArrow = true;
        }
        #endregion
        #region Pointing to Store
        // Step 19 is sent to the server before the messages appear. The local value stays 19 here;
        // the store scene raises it to 20 when its Start sees anything lower.
        if (UserProfile.TutorialStep == 19)
        {
            ServerManager server = new ServerManager();
            StartCoroutine(server.SetTutorialStep(19));

            checkOpenPopup();
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_43"), new Vector3(0, 0, 1));
            yield return new WaitForSeconds(5);
            popup.DisableMessage();

            store.GetComponent<HubButtonDisableBehaviour>().SetActive(true);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_44") +
                                                    "\n" + I2.Loc.ScriptLocalization.Get("Tutorial_StepText_45"),
                                                new Vector3(-240, -140, 1));
            popup.ShowArrow = true;
        }
        #endregion

        #region Christmas event part 2 
        // Covers steps 21 and 22. After a 5-second message the workshop button is enabled and the
        // server is sent 22, while the local UserProfile value is left unchanged.
        if (UserProfile.TutorialStep > 20 && UserProfile.TutorialStep <= 22)
        {
            checkOpenPopup();
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_57"), new Vector3(0, 0, 1));
            yield return new WaitForSeconds(5);
            popup.DisableMessage();
            workshop.GetComponent<HubButtonDisableBehaviour>().SetActive(true);
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_58"),
                                               new Vector3(220, -74, 1));
            popup.ShowArrow = true; popup.Flip();

            ServerManager server = new ServerManager();
            StartCoroutine(server.SetTutorialStep(22));
        }

        // This is the last hub step. After 5 seconds every button is enabled, and the step jumps
        // to 101, so the check at the top treats the tutorial as finished.
        if (UserProfile.TutorialStep == 23)
        {
            checkOpenPopup();
            popup = Utilities.CreateTutorialPopup(I2.Loc.ScriptLocalization.Get("Tutorial_StepText_59"), new Vector3(0, 0, 1));
            yield return new WaitForSeconds(5);
            popup.DisableMessage();
            SetActiveAll(true);

            ServerManager server = new ServerManager();
            UserProfile.TutorialStep = 101;
            StartCoroutine(server.SetTutorialStep(UserProfile.TutorialStep));
        }
        #endregion
    }

    /// <summary>
    /// Greys out or restores all eight platform buttons, each of which must carry a
    /// HubButtonDisableBehaviour. goStore is instead shown or hidden as a whole object.
    /// </summary>
    private void SetActiveAll(bool value)
    {
        goStore.SetActive(value);
        castle.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        store.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        forge.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        missions.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        collections.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        workshop.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        lab.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
        arena.GetComponent<HubButtonDisableBehaviour>().SetActive(value);
    }
}
