/*
 * Shows one side of the matchmaking screen. SetPlayerInHUD fills in the player's name, avatar and
 * class icon. SetRobotsTeamInHUD caches the team's first three robots, selects the first and hides
 * the buttons for empty slots. SelectRobot fills in the robot detail labels. The three numbered
 * select methods are button handlers that also move the highlight sprite. SetRobotsTeamInHUD must
 * run before any selection, because SelectRobot goes through MyTeam.
 */
using UnityEngine;
using I2.Loc;

public class FindBattleTeamManagerHUD : MonoBehaviour
{
    FindBattleTeamManager MyTeam;
    public UI2DSprite playerAvatarSprite;
    public UILabel playerNameLabel;
    public UI2DSprite playerLevelIcon;

    public UILabel robotNameLabel;
    public UILabel robotStatusLabel;
    public UILabel robotSystemLabel;
    public UILabel robotWeightLabel;
    public UILabel robotHeightLabel;
    public UILabel selectedRobotNameLabel;
    public UI2DSprite robotAvatarSprite1;
    public UI2DSprite robotAvatarSprite2;
    public UI2DSprite robotAvatarSprite3;
    public Sprite buttonSpriteSelected;
    public Sprite buttonSpriteNormal;
    public UIButton button1;
    public UIButton button2;
    public UIButton button3;
    [HideInInspector]
    public Robot selectedRobot;

    Robot firstRobot;
    Robot secondRobot;
    Robot thirthRobot;

    /// <summary>
    /// Only the local side (remote false) writes the active team name.
    /// </summary>
    public void SetPlayerInHUD(Player player, bool remote)
    {
        playerNameLabel.text = player.Name;
        playerAvatarSprite.sprite2D = AvatarsList.Instance.GetPlayerAvatarSprite(player);
        playerLevelIcon.sprite2D = LevelIconsList.Instance.GetPlayerClassIcon(player);
        if (!remote)
        {
            selectedRobotNameLabel.text = UserProfile.ActiveTeamName;
        }
    }

    /// <summary>
    /// Reads indexes 0 to 2 of the team's robots, so the list needs at least three entries. The
    /// first must be non-null because it is selected at once; a null second or third robot hides
    /// its button.
    /// </summary>
    public void SetRobotsTeamInHUD(FindBattleTeamManager team)
    {
        MyTeam = team;
        firstRobot = MyTeam.robots[0];
        secondRobot = MyTeam.robots[1];
        thirthRobot = MyTeam.robots[2];

        // Button sprites are left unchanged here, unlike in SelectFirstRobot.
        SelectRobot(firstRobot);
        robotAvatarSprite1.sprite2D = firstRobot.AvatarSprite;
        if (secondRobot != null)
        {
            robotAvatarSprite2.sprite2D = secondRobot.AvatarSprite;
        }
        else
        {
            button2.gameObject.SetActive(false);
        }
        if (thirthRobot != null)
        {
            robotAvatarSprite3.sprite2D = thirthRobot.AvatarSprite;
        }
        else
        {
            button3.gameObject.SetActive(false);
        }
    }

    public void SelectRobot(Robot robot)
    {
        selectedRobot = robot;
        // The team disables every other robot, so only the selected one stays active.
        MyTeam.DisableAllRobotsButThis(selectedRobot);

        robotNameLabel.text = ScriptLocalization.Get("ROBOT NAME") + ": " + selectedRobot.Properties.Name.ToString().ToUpper();
        // The status text comes from a localization key made of "Status_" and the PrimaryStatus
        // value.
        robotStatusLabel.text = ScriptLocalization.Get("STATUS").ToUpper() + ": " + ScriptLocalization.Get("Status_" + selectedRobot.PrimaryStatus).ToUpper();
        robotSystemLabel.text = ScriptLocalization.Get("SYSTEM") + ": " + selectedRobot.SecondaryStatus.ToString();
        robotWeightLabel.text = ScriptLocalization.Get("WEIGHT") + " : " + robot.Properties.Weight.ToString() + "kg";
        robotHeightLabel.text = ScriptLocalization.Get("HEIGHT") + " : " + robot.Properties.Height.ToString() + "m";
    }

    public void SelectFirstRobot()
    {
        SelectRobot(firstRobot);
        // Only the chosen button gets the selected sprite; the other two are reset.
        button1.normalSprite2D = buttonSpriteSelected;
        button2.normalSprite2D = buttonSpriteNormal;
        button3.normalSprite2D = buttonSpriteNormal;
    }

    public void SelectSecondRobot()
    {
        SelectRobot(secondRobot);
        button1.normalSprite2D = buttonSpriteNormal;
        button2.normalSprite2D = buttonSpriteSelected;
        button3.normalSprite2D = buttonSpriteNormal;
    }

    public void SelectThirthRobot()
    {
        SelectRobot(thirthRobot);
        button1.normalSprite2D = buttonSpriteNormal;
        button2.normalSprite2D = buttonSpriteNormal;
        button3.normalSprite2D = buttonSpriteSelected;
    }
}
