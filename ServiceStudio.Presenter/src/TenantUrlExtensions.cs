/*
 * Appends the journey id, plus a token when one is given, as query parameters to a tenant
 * connector's entry point.
 */
using ServiceStudio.Presenter.IntegrationBuilder;

/// <summary>
/// Builds entry point URLs with HTTP GET parameters for tenant connectors
/// </summary>
internal static class TenantUrlExtensions
{
    #region params names
    private const string JourneyParametersFormat = "&JourneyId={0}";
    private const string TokenParametersFormat = "&JourneyId={0}&Token={1}";
    #endregion

    /// <summary>
    /// For example, token "t" gives EntryPoint + "&amp;JourneyId=j&amp;Token=t", while an empty
    /// token gives EntryPoint + "&amp;JourneyId=j".
    /// </summary>
    internal static string BuildTenantUrl(this ServiceStudio.Presenter.IntegrationBuilder.TenantConnector connector, string journeyId, string token) => !BridaNia.RuntimeCommon.CollectionsExtensions.IsNullOrEmpty(token) ? connector.EntryPoint + string.Format(TokenParametersFormat, journeyId, token) : connector.EntryPoint + string.Format(JourneyParametersFormat, journeyId);
}
