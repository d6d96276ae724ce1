/*
 * Drives the login form. SubmitLogin checks both fields and shows a localized failure popup for
 * the first empty one; otherwise it starts a routine. The routine logs in, stores the returned
 * token in ServerManager.UserToken, loads user info into UserProfile, animates the shown character
 * and loads the next scene. SessionManager.Logged decides the ending. If it is still false, the
 * token is cleared and the loading popup is swapped for a failure popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginPanelManager : MonoBehaviour
{
    public UIInput loginTextField;
    public UIInput passwordTextField;
    public string forgetLoginOrPassURL = "http://robot-arena.example";

    void Start()
    {
        FadeManager.FadeIn(0.5f, Color.black);
    }

    public void SubmitLogin()
    {
        // The login field is checked first, so when both are empty only the login message is
        // shown.
        if (string.IsNullOrEmpty(this.loginTextField.label.text))
        {
            //show a popup saying that user needs to fill login field
            string popupMessage = I2.Loc.ScriptLocalization.Get("LoginNotFilled");
            Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
            return;
        }

        if (string.IsNullOrEmpty(this.passwordTextField.label.text))
        {
            //show a popup saying that user needs to fill password field
            string popupMessage = I2.Loc.ScriptLocalization.Get("PasswordNotFilled");
            Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
            return;
        }

        StartCoroutine(this.SubmitLoginRoutine());
    }

    public void ForgetLogin_ButtonAction()
    {
        Application.OpenURL(this.forgetLoginOrPassURL);
    }

    private IEnumerator SubmitLoginRoutine()
    {
        string popupMessage = I2.Loc.ScriptLocalization.Get("VerifyingYourAccount");
        // Kept so it can be relabeled on success and disabled afterwards.
        PopupMessage popup = Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.LOADING);

        ServerManager server = new ServerManager();
        yield return StartCoroutine(server.Login(this.loginTextField.value, this.passwordTextField.value));

        if (server.ServerOk && server.Result.ErrorCode == LoginResult.ResultCodes.SUCCESS)
        {
            popup.messageLabel.text = I2.Loc.ScriptLocalization.Get("EnteringInTheGame");
            // Set before GetUserInfo. It is cleared again below if the routine ends without a
            // logged session.
            ServerManager.UserToken = server.Result.Value.ToString();

            yield return StartCoroutine(server.GetUserInfo());

            if (server.ServerOk && server.Result.ErrorCode == InfoResult.ResultCodes.SUCCESS)
            {
                UserProfile.FillWithServerData((Dictionary<string, object>)server.Result.Value);

                //everything ok
                popup.DisablePopup();

                //play animation on the char preview
                PlayCharacterAnimation();
                // Gives the character animation one second before the scene change starts.
                yield return new WaitForSeconds(1);

                SessionManager.Logged = true;

                // A profile with no class yet goes to character selection; any other goes to the
                // hub.
                if (UserProfile.LocalPlayer.Class == PlayerClasses.NONE)
                    LoadLevelManager.LoadScene(true, "char_selection", 0.5f);
                else 
                    LoadLevelManager.LoadScene(true, "hub", 0.5f);
            }
        }

        // Reached on every path. It is skipped only when both server calls succeeded, because only
        // that path sets Logged.
        if (!SessionManager.Logged)
        {
            ServerManager.UserToken = string.Empty;
            popup.DisablePopup();
            popup = Utilities.CreateCenterPopup(popupMessage, PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
            popup.messageLabel.text = I2.Loc.ScriptLocalization.Get("LoginFailed");
        }
    }

    private void PlayCharacterAnimation()
    {
        // Only the first active character animates; LoginSceneManager leaves exactly one active
        // when the array is not empty.
        foreach (GameObject character in LoginSceneManager.Instance.characters)
        {
            if (character.activeSelf)
            {
                RobotAnimation anim = character.GetComponent<RobotAnimation>();
                anim.PlayTransitionAnimation("RunicAttack");
                break;
            }
        }
    }
}
