/*
 * Marks a particle effect with its effect type and placement, defaulting HIT and ANY.
 */
using UnityEngine;


public class BattleParticleEffect : MonoBehaviour {

	public enum PositionTypes
	{
		ANY,
		BOTTOM,
		CENTER,
		SHOOTER
	}

	public EffectTypes effectType = EffectTypes.HIT;
	public PositionTypes positionType = PositionTypes.ANY;

}
