/// <summary>
/// Reply codes of the login call; SUCCESS is the server's 0 (no error).
/// </summary>
public static class LoginResult
{
    public static class ResultCodes
    {
        public const int SUCCESS = 0;
    }
}
