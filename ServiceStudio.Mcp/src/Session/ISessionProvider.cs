/*
 * Stores session tokens and reports whether a given token is known.
 */
namespace ServiceStudio.Mcp.Session
{
    public interface ISessionProvider
    {
        bool AddToken(string token);
        bool ContainsToken(string token);
    }
}
