// Stand-in for BestHTTP's AuthenticationTypes (only the value the game's Credentials class uses).
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown
    }
}
