/*
 * Gives IdentityTokenRepository a lookup and a store method under cache names. Each one forwards
 * its arguments unchanged to TryFindToken or Store, so the found token, the key and the
 * allowSystemUsers handling are exactly those of the repository.
 */
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;

namespace BridaNia.Communication.Identity.CachedToken
{
    /// <summary>
    /// The cache forms the token managers call on their <see cref="IdentityTokenRepository"/>.
    /// </summary>
    internal static class TokenRepositoryExtensions
    {
        internal static bool TryOpenFromCache(this IdentityTokenRepository repository, ILoginInfoBase loginInfo, string[] scopes, out IdentityToken token, out ClientCredentials tokenKey, bool allowSystemUsers)
        {
            return repository.TryFindToken(loginInfo, scopes, out token, out tokenKey, allowSystemUsers);
        }

        internal static void TryCacheToken(this IdentityTokenRepository repository, ILoginInfoBase loginInfo, IdentityToken token, bool allowSystemUsers)
        {
            repository.Store(loginInfo, token, allowSystemUsers);
        }
    }
}
