/*
 * Appends journey and user parameters to an integration provider's entry point, choosing between a
 * token-based set and a username-based set.
 */
using ServiceStudio.Presenter.IntegrationBuilder;

/// <summary>
/// Builds entry point URLs with HTTP GET parameters for integration providers
/// </summary>
internal static class IntegrationUrlExtensions
{
    #region params names
    private const string UsernameParametersFormat = "&JourneyId={0}&Username={1}&Environment={2}";
    private const string TokenParametersFormat = "&JourneyId={0}&Token={1}&Username={2}&ActivationCode={3}";
    #endregion

    /// <summary>
    /// When IsNullOrEmpty(token) is true, the environment is sent and the token and activation code
    /// are dropped; otherwise the environment is dropped. For example, an empty token gives
    /// EntryPoint + "&amp;JourneyId=j&amp;Username=u&amp;Environment=e".
    /// </summary>
    internal static string BuildIntegrationUrl(this ServiceStudio.Presenter.IntegrationBuilder.IntegrationProvider provider, string journeyId, string token, string username, string activationCode, string environment) => BridaNia.RuntimeCommon.CollectionsExtensions.IsNullOrEmpty(token) ? provider.EntryPoint + string.Format(UsernameParametersFormat, journeyId, username, environment) : provider.EntryPoint + string.Format(TokenParametersFormat, journeyId, token, username, activationCode);
}
