/*
 * Trigger hitbox of an attack: when it touches the robot that is the attack's receiver, it spawns
 * the hit effect, has BattleManager damage the target part and destroys itself after 0.2 seconds.
 */
using UnityEngine;

public class HitOnCollider : MonoBehaviour {
    public GameObject myHitPrefab;

    [HideInInspector]
    public AttackContainer myAttack;
    [HideInInspector]
	public Robot SenderRobot;
	[HideInInspector]
    public BattleManager BattleManagerInstance;

    void OnTriggerEnter2D(Collider2D other)
    {
		if (other.GetComponent<Robot>() != null && myAttack != null) 
		{

			Robot OtherRobot = other.GetComponent<Robot>();
			if(OtherRobot == myAttack.Receiver)
			{
				if(myHitPrefab != null)
				{
					Instantiate(myHitPrefab, OtherRobot.centerTransform.position, Quaternion.identity);
				}

				BattleManagerInstance.DoPieceRobotDamage(SenderRobot, myAttack.TargetPart);

				Destroy(this.gameObject,0.2f);
			}
		}
    }
}
