/// <summary>
/// Error codes of the game server's replies (ServerResult.ErrorCode); NoError is 0.
/// </summary>
public static class ServerErrorCode
{
    public const int NoError = 0;
    public const int NotEnoughFragments = 1;
    public const int ResultsNotSent = 2;
    public const int NotLoggedIn = 4;
}
