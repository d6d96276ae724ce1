/*
 * Tutorial or hint bubble with a message label, an optional arrow and a pointer marker. SetMessage
 * restarts the typewriter effect when the label has one and plays a sound. Flip mirrors the bubble
 * horizontally while keeping its text readable, and DisableMessage destroys the whole bubble.
 */
using UnityEngine;

public class TutorialMessage : MonoBehaviour
{
    public AudioClip tutorialSound;
    public AudioClip hintSound;

    public UI2DSprite arrow;
    public UILabel messageLabel;

    public GameObject pointer;

    private TypewriterEffect typewriter;

    void Awake()
    {
        typewriter = messageLabel.GetComponent<TypewriterEffect>();
        // The arrow starts hidden; ShowArrow turns it on.
        arrow.gameObject.SetActive(false);
    }

    public void Flip()
    {
        Vector3 localScale = new Vector3(gameObject.transform.localScale.x * -1, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        gameObject.transform.localScale = localScale;

        // The label is flipped a second time so that its doubled mirroring cancels out and the
        // text reads normally.
        localScale = new Vector3(messageLabel.transform.localScale.x * -1, messageLabel.transform.localScale.y, messageLabel.transform.localScale.z);
        messageLabel.transform.localScale = localScale;
    }

    public void PointTo(Vector3 point)
    {
        // The pointer is switched off and on around the move, so it is re-enabled at the new
        // position.
        pointer.SetActive(false);
        pointer.transform.localPosition = point;
        pointer.SetActive(true);
    }

    public void DisablePointer()
    {
        pointer.SetActive(false);
    }

    public void FlipArrow()
    {
        Vector3 localScale = new Vector3(arrow.transform.localScale.x, arrow.transform.localScale.y * -1, arrow.transform.localScale.z);
        arrow.transform.localScale = localScale;

        // After mirroring vertically, the arrow is shifted down by its own height.
        Vector3 localPosition = new Vector3(arrow.transform.localPosition.x, arrow.transform.localPosition.y - arrow.height, arrow.transform.localPosition.z);
        arrow.transform.localPosition = localPosition;
    }

    public bool ShowArrow
    {
        get
        {
            if (arrow != null)
            {
                return arrow.isActiveAndEnabled;
            }
            return false;
        }

        set
        {
            if (arrow != null)
            {
                arrow.gameObject.SetActive(value);
            }
        }
    }

    public void SetMessage(string message)
    {
        messageLabel.text = message;

        if (typewriter != null)
        {
            typewriter.ResetToBeginning();
        }

        // Chooses the sound by whether the arrow is shown (ShowArrow toggles its object).
        GetComponent<AudioSource>().clip = arrow.gameObject.activeSelf ? tutorialSound : hintSound;
        GetComponent<AudioSource>().Play();
    }

    public void DisableMessage()
    {
        Destroy(gameObject);
    }
}
