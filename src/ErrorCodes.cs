/// <summary>
/// Reply code of the team calls; OK is the server's 0 (no error).
/// </summary>
public static class ErrorCodes
{
    public const int OK = 0;
}
