/// <summary>
/// Reply codes of the pack opening call; SUCCESS is the server's 0 (no error).
/// </summary>
public static class PackResult
{
    public static class ResultCodes
    {
        public const int SUCCESS = 0;
    }
}
