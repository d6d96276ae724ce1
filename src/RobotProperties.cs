/*
 * Plain serializable stat block for one robot. Clone uses MemberwiseClone, which gives a shallow
 * copy of every field.
 */
using System;

using UnityEngine;
[System.Serializable]
public class RobotProperties : ICloneable
{
	public int RobotId;
	public RobotNames Name;
	public Runes Rune_Main;
	public Runes Rune_Secondary;
	public Runes Rune_Third;
	public int MaxEnergy;
	public int MaxAttack;
	public int MaxDefense;
	public int MaxRAttack;
	public int MaxRDefense;
	public int MaxMobility;
	public Rarities Rarity;
	public int TronPowerCard;
	public float Height;
	public float Weight;
	public object Clone()
	{
		return MemberwiseClone();
	}
}
