/*
 * Shows the local player's name, avatar, class icon and two currency counts from UserProfile; it
 * refreshes once on Start and again whenever UpdateHudDetails is called.
 */
using UnityEngine;

public class CommonHUD : MonoBehaviour
{
	public UI2DSprite playerAvatarFrame;
	public UI2DSprite playerLevelIconFrame;
	public UILabel playerNameLabel;
	public UILabel playerMoneyLabel;
	public UILabel gameMoneyLabel;

	void Start ()
	{
		UpdateHudDetails ();
	}

	public void UpdateHudDetails ()
	{
		playerNameLabel.text = UserProfile.LocalPlayer.Name;

		// playerMoneyLabel is filled from GameMoney, and gameMoneyLabel from Fragments.
		playerMoneyLabel.text = UserProfile.GameMoney.ToString ();
		gameMoneyLabel.text = UserProfile.Fragments.ToString ();

		playerAvatarFrame.sprite2D = AvatarsList.Instance.GetPlayerAvatarSprite (UserProfile.LocalPlayer);
		playerLevelIconFrame.sprite2D = LevelIconsList.Instance.GetPlayerClassIcon (UserProfile.LocalPlayer);
	}
}
