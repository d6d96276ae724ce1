/// <summary>
/// Reply codes of the user info call; SUCCESS is the server's 0 (no error).
/// </summary>
public static class InfoResult
{
    public static class ResultCodes
    {
        public const int SUCCESS = 0;
    }
}
