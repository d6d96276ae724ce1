/*
 * Applies an item card straight to the sender robot. Stat buffs, status cures and energy restores
 * change the Robot fields directly, and the returned RoundResult stays empty apart from being
 * stored as the sender's LatestRoundResult. Energy amounts are either a percentage of the robot's
 * maximum or a flat amount per part, and both shift by 25% with the climate. The robot-wide
 * restore refreshes the HUD through a BattleManager found on first use.
 */
using System;

public static class ItemCalculator
{
	/// <summary>
	/// Cached scene lookup. Unity's == null override also treats a destroyed BattleManager as null,
	/// so the getter then searches the scene again.
	/// </summary>
	private static BattleManager battleManagerInstance;

	private static BattleManager BattleManagerInstance
	{
		get
		{
			if (battleManagerInstance == null)
			{
				battleManagerInstance = (BattleManager)UnityEngine.Object.FindObjectOfType(typeof(BattleManager));
			}
			return battleManagerInstance;
		}
	}

	public static RoundResult UseItem(MovementContainer movement)
	{
		RoundResult roundResult = new RoundResult();
		// Unlisted ids do nothing but still replace LatestRoundResult with an empty result.
		switch (movement.Card.TypeId)
		{
			case 100:
				// Each buff rises by one per use up to 6; at 6 the item is used up with no effect.
				if (movement.SenderRobot.BuffAttack < 6)
				{
					movement.SenderRobot.BuffAttack++;
				}
				break;
			case 101:
				if (movement.SenderRobot.BuffDefense < 6)
				{
					movement.SenderRobot.BuffDefense++;
				}
				break;
			case 102:
				if (movement.SenderRobot.BuffRunicAttack < 6)
				{
					movement.SenderRobot.BuffRunicAttack++;
				}
				break;
			case 103:
				if (movement.SenderRobot.BuffRunicDefense < 6)
				{
					movement.SenderRobot.BuffRunicDefense++;
				}
				break;
			case 104:
				if (movement.SenderRobot.BuffMobility < 6)
				{
					movement.SenderRobot.BuffMobility++;
				}
				break;
			case 105:
				if (movement.SenderRobot.BuffAccuracy < 6)
				{
					movement.SenderRobot.BuffAccuracy++;
				}
				break;
			case 106:
				// The critical-hit buff has no cap here; in DamageCalculator each step adds 5 to
				// the crit rate.
				movement.SenderRobot.BuffCriticalHit++;
				break;
			case 107:
				// Each cure clears the primary status only when it matches that item's status;
				// with any other status nothing changes.
				if (movement.SenderRobot.PrimaryStatus == RobotStatus.Infected)
				{
					movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				}
				break;
			case 108:
				if (movement.SenderRobot.PrimaryStatus == RobotStatus.Off)
				{
					movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				}
				break;
			case 109:
				if (movement.SenderRobot.PrimaryStatus == RobotStatus.Overheated)
				{
					movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				}
				break;
			case 110:
				RestoreEnergy(movement.SenderRobot, 70F);
				break;
			case 111:
				RestoreEnergy(movement.SenderRobot, 50F);
				break;
			case 112:
				RestoreEnergy(movement.SenderRobot, 25F);
				break;
			case 113:
				RestoreEnergy(movement.SenderRobot, 5F);
				break;
			case 116:
				RestoreEnergy(movement.SenderRobot, 10F);
				break;
			case 117:
				RestoreEnergy(movement.SenderRobot, 30F);
				break;
			case 118:
				if (movement.SenderRobot.PrimaryStatus == RobotStatus.Paralyzed)
				{
					movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				}
				break;
			case 119:
				if (movement.SenderRobot.PrimaryStatus == RobotStatus.Frozen)
				{
					movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				}
				break;
			case 120:
				RestoreEnergy(movement.SenderRobot, 100F);
				break;
			case 121:
				RestoreEnergy(movement.SenderRobot, 60F);
				break;
			case 122:
				// Card 122 restores full energy and clears both the primary and the secondary
				// status, whatever they were.
				RestoreEnergy(movement.SenderRobot, 100F);
				movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				movement.SenderRobot.SecondaryStatus = RobotStatus.None;
				break;
			case 123:
				if (movement.SenderRobot.PrimaryStatus == RobotStatus.OilLeaking)
				{
					movement.SenderRobot.PrimaryStatus = RobotStatus.None;
				}
				break;
			case 129:
				// Cards 129 to 133 add a flat 10 to 50 energy to each part rather than a share of
				// robot energy.
				RestoreAllPiecesEnergy(movement.SenderRobot, 10F);
				break;
			case 130:
				RestoreAllPiecesEnergy(movement.SenderRobot, 20F);
				break;
			case 131:
				RestoreAllPiecesEnergy(movement.SenderRobot, 30F);
				break;
			case 132:
				RestoreAllPiecesEnergy(movement.SenderRobot, 40F);
				break;
			case 133:
				RestoreAllPiecesEnergy(movement.SenderRobot, 50F);
				break;
		}
		movement.SenderRobot.LatestRoundResult = roundResult;
		return roundResult;
	}

	private static void RestoreEnergy(Robot robot, float amount)
	{
		// Restores a share of maximum energy: 50% of 200 gives 100, or 125 in sun.
		float energy = robot.Configuration.MaxEnergy * (amount / 100F);
		switch (ClimateManager.Instance.Current)
		{
			// Darkness cuts the restore by a quarter, so 100 becomes 75; climates not listed leave
			// it as is.
			case Climates.DARKNESS:
				energy -= energy * 0.25F;
				break;
			case Climates.MOONLIGHT:
			case Climates.SUNNY:
				energy += energy * 0.25F;
				break;
		}
		robot.CurrentEnergy += energy;
		// Clamped to maximum energy, as each part is below.
		if (robot.CurrentEnergy > robot.Configuration.MaxEnergy)
		{
			robot.CurrentEnergy = robot.Configuration.MaxEnergy;
		}
		// The HUD is refreshed after the clamp, so it shows the final value.
		BattleManagerInstance.UpdateRobotHud(robot);
	}

	private static void RestoreAllPiecesEnergy(Robot robot, float amount)
	{
		// Flat amount added to every part up to its maximum, changed by ±25% by the climate.
		float energy = amount;
		switch (ClimateManager.Instance.Current)
		{
			case Climates.DARKNESS:
				energy -= energy * 0.25F;
				break;
			case Climates.MOONLIGHT:
			case Climates.SUNNY:
				energy += energy * 0.25F;
				break;
		}
		// Each part is clamped on its own: 20 in sun adds 25 to each part, but a part 10 below its
		// maximum gains only 10.
		robot.headPart.CurrentEnergy = Math.Min(robot.headPart.CurrentEnergy + energy, robot.headPart.Configuration.MaxEnergy);
		robot.chestPart.CurrentEnergy = Math.Min(robot.chestPart.CurrentEnergy + energy, robot.chestPart.Configuration.MaxEnergy);
		robot.leftArmPart.CurrentEnergy = Math.Min(robot.leftArmPart.CurrentEnergy + energy, robot.leftArmPart.Configuration.MaxEnergy);
		robot.rightArmPart.CurrentEnergy = Math.Min(robot.rightArmPart.CurrentEnergy + energy, robot.rightArmPart.Configuration.MaxEnergy);
		robot.legsPart.CurrentEnergy = Math.Min(robot.legsPart.CurrentEnergy + energy, robot.legsPart.Configuration.MaxEnergy);
	}
}
