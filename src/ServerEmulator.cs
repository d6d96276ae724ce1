/*
 * Passes moves between the battle and either a remote human opponent, through ServerManager, or
 * the local AI. A local move is marked ready at once, and a chat message runs immediately instead.
 * For a human opponent the move string is sent, and each server reply is parsed into enemy moves
 * stored in GameContext.EnemyPlayerMovement, with the remote state set to READY. For an AI
 * opponent, GetOpponentMovements creates a move only when none is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ServerEmulator : MonoBehaviour
{
	public void SendLocalMovement (BattleManager battleManagerInstance, MovementContainer movement)
	{
		// CheckPlayerReady has no yield before its work, so it finishes inside StartCoroutine and
		// the local move is READY before sending begins.
		StartCoroutine(CheckPlayerReady(battleManagerInstance, movement));
		if (GameContext.IsEnemyPlayerHuman)
		{
			StartCoroutine(SendToServer(battleManagerInstance, movement.ToString()));
		}
	}
	
	public void GetOpponentMovements (BattleManager battleManagerInstance)
	{
		if (GameContext.IsEnemyPlayerHuman)
		{
			// The opponent's game brings in its next robot without sending a move, so a dead
			// enemy robot is replaced here as its game does.
			if (battleManagerInstance.enemyTeam.currentRobot.IsDead)
			{
				battleManagerInstance.enemyTeam.GetAGoodRobotOnTheTeam();
			}
			// An empty message asks the server for the opponent's moves without sending one of
			// ours.
			StartCoroutine(SendToServer(battleManagerInstance, string.Empty));
		}
		else
		{
			// A pending AI move belonged to the dead robot, so it is dropped before a replacement
			// robot is brought in.
			if (battleManagerInstance.enemyTeam.currentRobot.IsDead)
			{
				GameContext.EnemyPlayerMovement = null;
				battleManagerInstance.enemyTeam.GetAGoodRobotOnTheTeam();
			}

			if (GameContext.EnemyPlayerMovement == null)
			{
				// If no living robot could be brought in, no move is made and the remote state is
				// not set to READY.
				if (battleManagerInstance.enemyTeam.currentRobot.IsDead)
				{
					Debug.LogError("Active robot is dead. Cannot generate IA movement");
					GameContext.EnemyPlayerMovement = null;
				}
				else
				{
					MovementContainer newMovement = null;
					// Each null result calls GetMovement again, all within the same frame.
					while (newMovement == null)
					{
						newMovement = IAManager.GetMovement(battleManagerInstance.enemyTeam.currentRobot, battleManagerInstance.localTeam.currentRobot);
					}
					battleManagerInstance.SetRemotePlayerMovementState(BattleTeamManager.MovementStates.READY);
					GameContext.EnemyPlayerMovement = newMovement;
				}
			}
		}
	}
	
	/// <summary>
	/// Server replies hold several moves joined with '~'. A chat message is run at once and the
	/// moves after it in the same reply are read on.
	/// </summary>
	IEnumerator SendToServer (BattleManager battleManagerInstance, string message)
	{
		ServerManager server = new ServerManager ();
		yield return StartCoroutine(server.RegisterMovement(message));
		// Both the connection and the reply's error code must be good; any other outcome leaves
		// the match and shows a disconnect popup whose OK returns to the previous scene.
		if (server.ServerOk && server.Result.ErrorCode == ServerErrorCode.NoError)
		{
			if (!string.IsNullOrEmpty(server.Result.Value.ToString()))
			{
				// For example, "A~B~C" gives three moves; each non-chat move overwrites
				// EnemyPlayerMovement, so the last one stays pending.
				string[] movementsStrings = server.Result.Value.ToString().Split('~');
				foreach (string movementString in movementsStrings)
				{
					MovementContainer movement = new MovementContainer(movementString, battleManagerInstance);
					movement.SetReceiver(battleManagerInstance.localTeam.currentRobot);
					
					if (movement.Type == MovementContainer.MovementTypes.CHAT_MESSAGE)
					{
						// Chat messages are run at once as the enemy player's and never become the
						// pending enemy move.
						movement.SenderRobot = battleManagerInstance.enemyTeam.currentRobot;
						movement.ChatMessage.Sender = GameContext.EnemyPlayer;
						battleManagerInstance.ExecuteMovement(movement);
						continue;
					}
					
					GameContext.EnemyPlayerMovement = movement;
					switch (movement.Type)
					{
						case MovementContainer.MovementTypes.SURRENDER:
						case MovementContainer.MovementTypes.PASS_TURN:
							movement.SenderRobot = battleManagerInstance.enemyTeam.currentRobot;
							break;
							
						case MovementContainer.MovementTypes.ITEM:
							movement.SenderRobot = battleManagerInstance.enemyTeam.currentRobot;
							break;
							
						// Keeps whatever SenderRobot the parsed container already holds.
						case MovementContainer.MovementTypes.ROBOT_CHANGE:
							break;
							
						case MovementContainer.MovementTypes.ATTACK:
							movement.SenderRobot = battleManagerInstance.enemyTeam.currentRobot;
							break;
					}
					// Set once for each non-chat move in the reply.
					battleManagerInstance.SetRemotePlayerMovementState(BattleTeamManager.MovementStates.READY);
				}
			}
		}
		else
		{
			yield return StartCoroutine(server.LeaveMatch());
			PopupMessage popup = Utilities.CreateCenterPopup(string.Format(I2.Loc.ScriptLocalization.Get("Remote_Disconected"), GameContext.EnemyPlayer.Name), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
			popup.OnOKEvent += () =>
			{
				battleManagerInstance.BackToPreviousScene();
			};
		}
	}
	
	IEnumerator CheckPlayerReady(BattleManager battleManagerInstance, MovementContainer movement)
	{
		// Chat runs immediately and leaves the pending move and ready state untouched.
		if (movement.Type == MovementContainer.MovementTypes.CHAT_MESSAGE)
		{
			battleManagerInstance.ExecuteMovement(movement);
			yield break;
		}
		
		GameContext.PlayerMovement = movement;
		battleManagerInstance.SetLocalPlayerMovementState(BattleTeamManager.MovementStates.READY);
	}
}
