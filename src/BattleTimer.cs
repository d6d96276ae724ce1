/*
 * Counts a battle clock down from startTime seconds and shows it as mm:ss plus a separate
 * hundredths label. It stays paused until Init, then runs only while the local team is in WAITING.
 * Once either team loses, it stops following local state changes and pauses. OnTimeOver fires when
 * the clock reaches zero.
 */
using System;
using UnityEngine;

public class BattleTimer : MonoBehaviour
{
    public UILabel mainTimerLabel;
    public UILabel milisecondsLabel;

    public float startTime = 300;
    private float currentTime;
    private float currentSecond;
    private bool timerPaused;

    public BattleManager BattleManager;

    public event Action OnTimeOver;

    void Start()
    {
        timerPaused = true;
        currentTime = startTime;
        currentSecond = 1;
        mainTimerLabel.text = FormatMainTime(currentTime);
        milisecondsLabel.text = FormatMiliseconds(currentTime);
    }

    public void Init()
    {
        timerPaused = false;

        SubscribeEvents();
    }

    private void SubscribeEvents()
    {
        BattleManager.localTeam.OnMovementStateChange += SetMovementState;

        BattleManager.localTeam.OnRobotsTeamLose += () =>
        {
            BattleManager.localTeam.OnMovementStateChange -= SetMovementState;

            SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);

        };

        BattleManager.enemyTeam.OnRobotsTeamLose += () =>
        {
            BattleManager.localTeam.OnMovementStateChange -= SetMovementState;

            SetMovementState(BattleTeamManager.MovementStates.TEAM_LOSE);
        };
    }

    private void SetMovementState(BattleTeamManager.MovementStates state)
    {
        // Any state other than WAITING pauses the clock, for example READY or RUNING_MOVEMENT
        // while a move plays out.
        timerPaused = state != BattleTeamManager.MovementStates.WAITING;
    }

    void Update()
    {
        // Because the time is clamped to exactly 0 below, this check stops further updates after
        // OnTimeOver has fired once.
        if (timerPaused || currentTime == 0)
            return;

        currentTime -= Time.deltaTime;
        currentSecond -= Time.deltaTime;

        if (currentSecond <= 0)
            currentSecond = 1;

        mainTimerLabel.text = FormatMainTime(currentTime);
        milisecondsLabel.text = FormatMiliseconds(currentTime);

        if (currentTime <= 0)
        {
            currentTime = 0;
            if (OnTimeOver != null)
                OnTimeOver();
        }
    }

    private string FormatMainTime(float time)
    {
        // For example, 125 s gives 2 minutes and 5 seconds, shown as 02:05.
        int mins = (int)(time / 60);
        int sec = (int)(time % 60);

        string minsFormated = mins < 10 ? "0" + mins : mins.ToString();
        string secsFormated = sec < 10 ? "0" + sec : sec.ToString();

        return minsFormated + ":" + secsFormated;
    }

    private string FormatMiliseconds(float time)
    {
        float timeMod60 = time % 60;
        // Takes the fraction of a second and scales it to hundredths, so 65.5 s gives 0.5 and
        // shows :50. The clamp keeps a negative time on the final frame from showing below 00.
        int milis = (int)((timeMod60 - (int)timeMod60) * 100);
        milis = Mathf.Clamp(milis, 0, 99);
        string milisecondsFormated = milis < 10 ? "0" + milis : milis.ToString();

        return ":" + milisecondsFormated;
    }
}
