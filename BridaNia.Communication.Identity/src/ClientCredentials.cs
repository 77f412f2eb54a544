/// <summary>
/// Holds a client ID, secret and scope array, set once by the constructor and exposed read-only
/// within the assembly.
/// </summary>
internal class ClientCredentials
{
    internal string ClientId { get; }

    internal string ClientSecret { get; }

    internal string[] Scopes { get; }

    public ClientCredentials(string clientId, string clientSecret, string[] scopes)
    {
        ClientId = clientId;
        ClientSecret = clientSecret;
        Scopes = scopes;
    }
}
