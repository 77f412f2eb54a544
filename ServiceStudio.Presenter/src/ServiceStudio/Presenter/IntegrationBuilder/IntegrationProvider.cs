/*
 * Plain serializable data holders for integration providers, login tokens and tenant connectors,
 * with no logic beyond auto-properties. IntegrationProvider and TenantConnector each declare an
 * EntryPoint string and implement IObjectWithEntryPoint.
 */
using System;

namespace ServiceStudio.Presenter.IntegrationBuilder
{
    [Serializable]
    class IntegrationProvider : IObjectWithEntryPoint
    {
        public string Name { get; set; }

        public string Category { get; set; }

        public string Icon { get; set; }

        public string EntryPoint { get; set; }
    }

    [Serializable]
    public class LoginToken
    {
        public string Token { get; set; }
    }  
    
    [Serializable]
    class TenantConnector : IObjectWithEntryPoint
    {
        public string Name { get; set; }

        public string ConnectorId { get; set; }

        public string ApplicationKey { get; set; }

        public string ProviderIcon { get; set; }

        public string EntryPoint { get; set; }

        public string ProviderName { get; set; }

        public string JourneyId { get; set; }

        /// <summary>
        /// ModuleKey is the only property annotated as nullable, so a connector may carry no module
        /// key while its other strings are expected to be set.
        /// </summary>
        public string? ModuleKey { get; set; }
    }
}
