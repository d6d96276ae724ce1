/*
 * Spawns floating labels as children of this object from a hidden prefab, reached through the
 * static Instance set in Awake. The public methods choose the text and position: a robot's chest
 * for status labels, or the opponent part hit for damage. The private overload instantiates the
 * prefab and hands it to DamageLabel.SetLabel, which animates the label and later destroys it.
 */
using UnityEngine;

public class DamageLabelManager : MonoBehaviour
{


    public GameObject label_prefab;

    public static DamageLabelManager Instance { get; set; }

    private void Awake()
    {
        Instance = this;
        // The template object is hidden so it never shows in the scene itself.
        label_prefab.SetActive(false);
    }

    void AddLabel (string text, Color color, Vector3 worldPosition, DamageLabel.Directions direction = DamageLabel.Directions.NONE)
    {
        GameObject labelObject = Instantiate (label_prefab, worldPosition, Quaternion.identity);
        DamageLabel labelGen = labelObject.GetComponent<DamageLabel>();
        labelGen.transform.SetParent(this.transform);
        labelGen.SetLabel(text, color, worldPosition, direction);
    }

    public void AddLabel(Robot robot, string text, Color color, DamageLabel.Directions direction = DamageLabel.Directions.NONE)
    {
        Vector3 worldPosition = robot.GetRobotPart(SlotTypes.CHEST).myTransform.position;
        AddLabel (I2.Loc.ScriptLocalization.Get (text), color, worldPosition, direction);
    }

    public void AddDamage (Robot robot, RobotPart opponentPart)
    {
        Vector3 worldPosition = opponentPart.myTransform.position;
        string text;
        Color color = Color.red;
        // A damage of -1 shows MISS and 0 shows Immune. Any other value is truncated to an int, so
        // 12.8 shows 12, and a critical hit first adds a separate Critical label at the same spot.
        if (robot.LatestRoundResult.Damage == -1)
        {
            text = I2.Loc.ScriptLocalization.Get ("MISS");
        } else if (robot.LatestRoundResult.Damage == 0)
        {
            text = I2.Loc.ScriptLocalization.Get ("Immune");
        } else
        {
            if (robot.LatestRoundResult.CriticalHit)
                AddLabel (I2.Loc.ScriptLocalization.Get ("Critical"), color, worldPosition, DamageLabel.Directions.NONE);
            text = ((int)robot.LatestRoundResult.Damage).ToString ();
        }

        AddLabel (text, color, worldPosition, DamageLabel.Directions.NONE);
    }

    public void AddChangeStatusLabel(Robot robot, RobotStatus robotStatus)
    {
        // The term is Status_ plus the status name, upper-cased. Secondary statuses use the
        // SecondaryStatus_ prefix and blue instead of yellow.
        AddLabel(robot, I2.Loc.ScriptLocalization.Get("Status_" + robotStatus).ToUpper(), Color.yellow, DamageLabel.Directions.NONE);
    }

    public void AddChangeSecondaryStatusLabel(Robot robot, RobotStatus robotStatus)
    {
        AddLabel(robot, I2.Loc.ScriptLocalization.Get("SecondaryStatus_" + robotStatus).ToUpper(), Color.blue, DamageLabel.Directions.NONE);
    }


}
