/*
 * Configures and runs a modal message. SetMessage fills the label and picks the icon, buttons,
 * loading image and a sound from the info type, and each button action raises its matching event
 * before destroying the popup. Escape is routed through the visible OK or No button, which
 * receives a hover and then a click message, so it behaves like a pointer press on that button.
 */
using System;
using UnityEngine;
using System.Collections;
public class PopupMessage : MonoBehaviour
{
    public enum InfoType: int
    {
        NORMAL = 0,
        SUCCESS,
        FAIL,
        LOADING
    }

    public enum Type
    {
        MESSAGE_WITHOUT_BUTTON = 0,
        MESSAGE_YES_NO_BUTTON,
        MESSAGE_OK_BUTTON
    }

    public enum IconType
    {
        QUESTION = 0,
        EXCLAMATION,
    }

    public event Action OnOKEvent;
    public event Action OnYesEvent;
    public event Action OnNoEvent;
    
    public UILabel messageLabel;

    public AudioClip loadingSound;
    public AudioClip successSound;
    public AudioClip failSound;


    public GameObject questionIcon;
    public GameObject exclamationIcon;

    public GameObject yesButton;
    public GameObject noButton;
    public GameObject okButton;

    public GameObject LoadingImage;

    public void SetMessage(string message, Type type, InfoType infoType, IconType iconType = IconType.EXCLAMATION)
    {
        if (messageLabel != null)
        {
            messageLabel.text = message;
        }

        if(LoadingImage != null)
        {
            // The loading image shows only for LOADING and is hidden for every other info type.
            LoadingImage.SetActive(infoType == InfoType.LOADING);
        }

        if(infoType != InfoType.NORMAL)
        {
            // NORMAL plays nothing; LOADING and SUCCESS have their own clips, and FAIL falls
            // through to failSound. Requires an AudioSource on this object.
            AudioClip clipToPlay = ( infoType == InfoType.LOADING) ? loadingSound : ( infoType == InfoType.SUCCESS) ? successSound : failSound;
            GetComponent<AudioSource>().clip = clipToPlay;
            GetComponent<AudioSource>().Play();
        }

        switch (iconType)
        {
            case IconType.QUESTION:
                // Icons switch only when both are assigned, so a popup with a single icon keeps it
                // as authored.
                if (questionIcon != null && exclamationIcon != null)
                {
                    questionIcon.gameObject.SetActive(true);
                    exclamationIcon.gameObject.SetActive(false);
                }
                break;
            case IconType.EXCLAMATION:
                if (questionIcon != null && exclamationIcon != null)
                {
                    exclamationIcon.gameObject.SetActive(true);
                    questionIcon.gameObject.SetActive(false);
                }
                break;
        }

        switch (type)
        {
            case Type.MESSAGE_WITHOUT_BUTTON:
                // Unlike the icons, all three buttons must be assigned here.
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
                okButton.gameObject.SetActive(false);
                break;
            case Type.MESSAGE_YES_NO_BUTTON:
                yesButton.gameObject.SetActive(true);
                noButton.gameObject.SetActive(true);
                okButton.gameObject.SetActive(false);
                break;
            case Type.MESSAGE_OK_BUTTON:
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
                okButton.gameObject.SetActive(true);
                break;
        }
    }

    public void DisablePopup()
    {
        if (gameObject != null)
        {
            // The popup object is destroyed, not hidden, so each popup is single use.
            Destroy(gameObject);
        }
    }

    public void Ok_ButtonAction()
    {
        // Subscribers run first, and Destroy only takes effect at the end of the frame, so they
        // still see the popup intact.
        if (OnOKEvent != null)
            OnOKEvent();

        DisablePopup();
    }

    public void Yes_ButtonAction()
    {
        if (OnYesEvent != null)
            OnYesEvent();

        DisablePopup();
    }

    public void No_ButtonAction()
    {
        if (OnNoEvent != null)
            OnNoEvent();

        DisablePopup();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Both checks run independently, so if OK and No were both visible, each would get its
            // own click.
            if ((okButton != null) && (okButton.activeInHierarchy))
            {
                StartCoroutine(InputEscape_Routine(okButton));
            }
            if ((noButton != null) && (noButton.activeInHierarchy))
            {
                StartCoroutine(InputEscape_Routine(noButton));
            }
        }
    }

    private IEnumerator InputEscape_Routine(GameObject targetButton)
    {
        // The hover message lets the button show its hover look during the 0.3 second delay before
        // the click message.
        targetButton.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
        
        yield return new WaitForSeconds(0.3f);

        targetButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
