/// <summary>
/// Whether the player is logged in: set after a successful login and profile load, read before
/// calls that need a session (logout, match results, arena).
/// </summary>
public static class SessionManager
{
    public static bool Logged { get; set; }
}
