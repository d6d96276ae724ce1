/// <summary>
/// Chat payload. A message counts as remote only when Sender is the same object as
/// GameContext.EnemyPlayer.
/// </summary>
public class ChatMessageContainer
{
    public string Message { get; set; }
    public Player Sender { get; set; }
    public Player Receiver { get; set; }

    public bool IsRemoteMessage
    {
        get
        {
            return ((object)Sender == (object)GameContext.EnemyPlayer);
        }
    }
}
