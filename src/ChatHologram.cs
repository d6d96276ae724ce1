/*
 * Shows a chat bubble with the sender's avatar and a localized message. It closes after
 * timeToClose seconds or on a click by playing the turn_out animation. Calling Init again stops
 * the old countdown and starts a new one.
 */
using UnityEngine;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;

public class ChatHologram : MonoBehaviour
{
    public UI2DSprite avatarFrame;
    public UILabel messageLabel;

    public float timeToClose = 3f;

    public Animator myAnimator;

    public Sprite humanMaleSprite, humanFemaleSprite;
    public Sprite dwarfMaleSprite, dwarfFemaleSprite;
    public Sprite elfMaleSprite, elfFemaleSprite;

    public void Init(Player player, string message)
    {
        avatarFrame.sprite2D = GetAvatar(player);
        // The message is a term suffix: a message of Greeting is looked up under
        // FullMessage_Greeting.
        string key = "FullMessage_" + message;
        messageLabel.text = ScriptLocalization.Get(key);
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(AutoClose_Routine());
    }

    IEnumerator AutoClose_Routine()
    {
        yield return new WaitForSeconds(timeToClose);
        Close();
    }

    void OnClick()
    {
        Close();
    }

    public void Close()
    {
        // Skips replaying when turn_out is already the current state on layer 0, so a click during
        // the closing animation does not restart it.
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("turn_out"))
            myAnimator.Play("turn_out");
    }

    public void SetDisabled()
    {
        gameObject.SetActive(false);
    }

    private Sprite GetAvatar(Player player)
    {
        switch (player.Class)
        {
            case PlayerClasses.Human:
                return player.Sex == PlayerSexes.Male ? humanMaleSprite : humanFemaleSprite;

            case PlayerClasses.Dwarf:
                return player.Sex == PlayerSexes.Male ? dwarfMaleSprite : dwarfFemaleSprite;

            case PlayerClasses.Elf:
                return player.Sex == PlayerSexes.Male ? elfMaleSprite : elfFemaleSprite;
        }

        // Any class not matched above gets the human male avatar.
        return humanMaleSprite;
    }
}
