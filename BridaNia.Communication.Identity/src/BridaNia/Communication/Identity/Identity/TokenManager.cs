using BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;
using System.Collections.Concurrent;

namespace BridaNia.Communication.Identity.Identity;

/// <summary>
/// Class that handles token operations and maintains the state about the token on a logged in user
/// </summary>
public abstract class TokenManager : ITokenManager, IDisposable
{
    protected const int NumberOfCharsForSensibleInfo = 40;

    protected const int TokenTimeToLiveDelta = 30;

    /// <summary>
    /// OperationFailTypes that should be associated with the session state expiring with the token
    /// </summary>
    public static readonly OperationFailType[] OperationFailTypesThatExpireSession = new OperationFailType[]
    {
        OperationFailType.RefreshTokenExpired,
        OperationFailType.RenewAccessTokenPreValidationFailed,
        OperationFailType.FailedToRenewAccessToken
    };

    protected abstract string[] ServerCallScopes { get; }

    internal readonly IdentityTokenRepository TokenRepository;

    public TokenManager()
    {
        TokenRepository = new IdentityTokenRepository();
    }

    /// <summary>
    /// Gets a token for server calls such as batches and logouts.
    /// This ensures that these calls will only get tokens with the needed permissions to invoke them.
    /// </summary>
    public virtual IdentityToken GetTokenForServerCall(ILoginInfoBase loginInfo, string[]? extraScopes = null, List<string>? extraLogs = null)
    {
        // Server calls always include the ServerCallScopes, and extra scopes can only add to them,
        // never replace them.
        string[] scopes = MergeScopes(ServerCallScopes, extraScopes);
        return Authenticate(loginInfo, scopes, extraLogs);
    }

    /// <summary>
    /// Returns the default array itself when no extra scopes are given, so callers must not modify
    /// the result. Union keeps order and drops duplicates, e.g. {a,b} with {b,c} gives {a,b,c}.
    /// </summary>
    protected string[] MergeScopes(string[] defaultScopes, string[]? extraScopes)
    {
        if (extraScopes.IsNullOrEmpty())
        {
            return defaultScopes;
        }

        return defaultScopes.Union(extraScopes).ToArray();
    }

    protected abstract IdentityToken Authenticate(ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs = null);

    public abstract IdentityToken GetTokenForDebuggingSession(ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs, bool strictScopeMatch = false);

    /// <summary>
    /// Only drops stored tokens for this login; nothing is revoked with the identity server.
    /// </summary>
    public void TryRemoveTokensByLoginInfo(ILoginInfoBase loginInfo)
    {
        TokenRepository.RemoveForLogin(loginInfo);
    }

    /// <summary>
    /// Clears every stored token, so a disposed manager holds no tokens for any login.
    /// </summary>
    public virtual void Dispose()
    {
        TokenRepository.RemoveAll();
    }
}
