/*
 * Fills a robot button with the avatar, name, energy bar and two rune icons, or hides the button
 * for a missing or dead robot.
 */
using UnityEngine;

public class RobotButton : MonoBehaviour
{
	public UI2DSprite avatarSprite;
	public UILabel nameLabel;
	public UISlider lifebar;
	public UI2DSprite attackTypeASprite;
	public UI2DSprite attackTypeBSprite;
	
	public void Init(Robot myRobot)
	{
		// Nothing here reactivates the button, so once hidden it stays hidden even if a later call
		// passes a live robot.
		if(myRobot == null || myRobot.IsDead)
		{
			gameObject.SetActive(false);
			return;
		}
		avatarSprite.sprite2D = myRobot.AvatarSprite;
		nameLabel.text = myRobot.Properties.Name.ToString();
		lifebar.value = myRobot.NormalizedEnergy;
		
		attackTypeASprite.sprite2D = RunesList.Instance.GetRuneSprite(myRobot.Properties.Rune_Main);
		attackTypeBSprite.sprite2D = RunesList.Instance.GetRuneSprite(myRobot.Properties.Rune_Secondary);
	}
}
