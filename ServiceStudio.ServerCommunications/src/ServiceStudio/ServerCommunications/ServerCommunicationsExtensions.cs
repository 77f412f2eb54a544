/*
 * Helpers over the server communication types: they decide whether a server message means the
 * server is unavailable, report such a message to personal telemetry, pick the platform generation
 * from the logged-in host's version, and read the free-edition flag from login data. Concrete
 * casts to the one implementation that the version lookup depends on.
 */
using System;
using BridaNia.Communication.Identity.Login;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications
{
    public static class ServerCommunicationsExtensions
    {
        /// <summary>
        /// A hard cast: it throws InvalidCastException when the provider is another implementation.
        /// </summary>
        public static ServerCommunicationsProvider Concrete(this IServerCommunicationsProvider serverCommunicationsProvider) => (ServerCommunicationsProvider)serverCommunicationsProvider;

        public static bool IsServerUnavailableError(this MessageDefinition msg)
        {
            // A generic "ConnectionError" id counts only when its detail also says so; the
            // dedicated unavailable id counts on its own.
            return (msg.Id == "ConnectionError" && msg.Detail.Contains("ConnectionError")) || msg.Id == ((MessageId)ServerCommunicationsMessageId.ConnectionServerUnavailable).IdInResourceBaseName;
        }

        public static void SendServerUnavailableOnPersonalTelemetry(this MessageDefinition msg, string action)
        {
            const string areaName = "persTelemetry";

            var telemetryInfo = new ServiceStudio.Telemetry.Data.TelemetryParameters();
            telemetryInfo.Add("action", action);
            telemetryInfo.Add("msg_id", msg.Id);
            telemetryInfo.Add("msg_detail", msg.Detail);
            // A null ExtraInfo is sent as an empty string.
            telemetryInfo.Add("msg_extraInfo", msg.ExtraInfo ?? "");

            // The area name becomes both the statistic's name and its description, and the message
            // fields travel as its statistics.
            Telemetry.SSTelemetry.Statistics.Generic(areaName, telemetryInfo);
        }

        private static readonly Version MinimumPlatformVersionForPlatformVersionUpdate = new Version(12, 0, 0, 0);

        public static PlatformServerVersion GetTargetPlatformVersion(this IServerCommunicationsProvider target)
        {
            try
            {
                // A host whose version is null is treated as V11 rather than compared.
                return ((ILoginInfoBase)Concrete(target).LoginInfo).HostInfo.Version != null && (((ILoginInfoBase)Concrete(target).LoginInfo).HostInfo.Version >= MinimumPlatformVersionForPlatformVersionUpdate)
                    ? PlatformServerVersion.V12
                    : PlatformServerVersion.V11;
            }
            catch
            {
                // Any exception falls back to V11, including the InvalidCastException from
                // Concrete and a null login info or host info.
                return PlatformServerVersion.V11;
            }
        }

        public static bool IsFreeEdition(this Handshake.LoginData loginData) => loginData.LicensingInfo.IsFreeEdition;
    }
}
