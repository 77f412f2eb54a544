/*
 * Reports MiniHub usage events to the statistics service, all under one fixed event name. Each
 * public method builds a TelemetryParameters set for one event, or passes null when there is
 * nothing to add. It then hands the set to the private SendTelemetry. SendTelemetry appends the
 * event kind, two looked-up key/value pairs and the local time, then calls Statistics.Generic. The
 * methods share no state and can be called in any order.
 */
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Telemetry.SSTelemetry;

namespace ServiceStudio.Presenter
{
    public class MiniHubTelemetryUtils
    {
        /// <summary>
        /// Every event is sent under this name, so consumers tell events apart by the "event"
        /// parameter.
        /// </summary>
        private const string NAME = "HubLinkClick";
        private const string SEPARATOR = " | ";

        internal const string LogPrefix = "MiniHub : ";

        internal const string ConversionLogMessage = "Convert api response to view objects";

        public enum TriggerSource
        {
            ModuleTopBar,
            ServerPageTopBar
        }

        public static void SendTelemetryForClickOnTrigger(TriggerSource source)
        {
            // The trigger is recorded by its enum member name, for example "ModuleTopBar".
            var parameters = new TelemetryParameters
            {
                { "source", source.ToString() }
            };
            SendTelemetry(TelemetryEventType.TriggerClicked, parameters);
        }

        internal static void SendTelemetryForLinkClicked(string destination, string mode, string linkTitle, bool isInvalidLink = false)
        {
            var parameters = new TelemetryParameters
            {
                { "destination", destination },
                { "linkTitle", linkTitle },
            };
            // The flag only picks the event kind: false gives LinkClickedOk, true gives
            // InvalidLinkClicked, with the same parameters.
            SendTelemetry(isInvalidLink ? TelemetryEventType.InvalidLinkClicked : TelemetryEventType.LinkClickedOk, parameters);
        }

        public static void SendTelemetryForGetLinksException(Exception ex)
        {
            // A null exception still sends the event, with a null value under "Exception".
            var parameters = new TelemetryParameters
            {
                { "Exception", ex?.Message }
            };
            SendTelemetry(TelemetryEventType.GetLinksException, parameters);
        }

        public static void SendTelemetryForGetLinksOK(MiniHubServiceResponse serviceResponse)
        {
            TelemetryParameters telemetryParams = new TelemetryParameters();
            var json = serviceResponse;

            // If the response, its HubContent or its HubGroup list is null, the event goes out
            // with only the common parameters from SendTelemetry.
            if (json?.HubContent?.HubGroup is not null)
            {

                telemetryParams.Add("groupCounter", serviceResponse.HubContent.HubGroup.Count);
                // Group names are joined by StrCat with "_", so two groups "A" and "B" give "A_B"
                // next to a groupCounter of 2.
                telemetryParams.Add("groupNames", serviceResponse.HubContent.HubGroup.Select(x => x.GroupName).StrCat("_"));
                // Titles of all links across all groups are flattened into one "_"-joined value,
                // and a null link contributes a null title.
                telemetryParams.Add("linksTitle", serviceResponse.HubContent.HubGroup.SelectMany(x => x.Links).Select(x => x?.Title).StrCat("_"));
            }
            SendTelemetry(TelemetryEventType.GetLinksOK, telemetryParams);
        }

        public static void SendTelemetryForGetLinksNoContent()
        {
            // Null is allowed here because SendTelemetry creates the parameter set.
            SendTelemetry(TelemetryEventType.GetLinksNoContent, null);
        }

        public static void SendTelemetryForCloseButtonClicked()
        {
            SendTelemetry(TelemetryEventType.CloseButtonClicked, null);
        }

        public static void SendTelemetryOnShow()
        {
            SendTelemetry(TelemetryEventType.ShowMiniHub, null);
        }

        private static void SendTelemetry(TelemetryEventType eventType, TelemetryParameters parameters)
        {
            // A set passed in by a caller is not copied: the adds below modify that caller's set.
            parameters ??= new TelemetryParameters();
            // The enum member name becomes the reported value, so renaming a member changes the
            // data sent.
            parameters.Add("event", eventType.ToString());
            parameters.Add(StringResources.LookupString(53360), StringResources.LookupString(53385));
            parameters.Add(StringResources.LookupString(53390), StringResources.LookupString(53382));
            // Local time, not UTC.
            parameters.Add("timestamp", DateTime.Now);

            Statistics.Generic(NAME, parameters, null, null);
        }

        private enum TelemetryEventType
        {
            GetLinksOK,
            GetLinksNoContent,
            GetLinksException,
            TriggerClicked,
            LinkClickedOk,
            InvalidLinkClicked,
            CloseButtonClicked,
            ShowMiniHub
        }
    }
}
