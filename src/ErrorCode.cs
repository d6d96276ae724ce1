/// <summary>
/// Reply codes of the profile calls; None and Success both mean the server's 0 (no error).
/// </summary>
public static class ErrorCode
{
    public const int None = 0;
    public const int Success = 0;
}
