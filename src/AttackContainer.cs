using System;

[Serializable]
public class AttackContainer
{
    public string Name;
    public RobotPart SourcePart;
    public EffectTypes EffectType;
    public Robot Receiver;
    public SlotTypes TargetSlot;
    public int ComboHits = 0;

    RobotPart _targetPiece;

    /// <summary>
    /// The part is resolved from Receiver and TargetSlot on first read and cached, so TargetSlot
    /// must be set before the first read; a new Receiver (the robot now in the field) is resolved again.
    /// </summary>
    public RobotPart TargetPart
    {
        get
        {
            if (_targetPiece == null || _targetPiece.MyRobot != Receiver)
            {
                _targetPiece = Receiver.GetRobotPart(TargetSlot);
            }

            return _targetPiece;
        }
    }
}
