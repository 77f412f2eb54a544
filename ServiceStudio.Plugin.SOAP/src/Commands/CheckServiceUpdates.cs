/*
 * Defines a custom client command that checks whether a SOAP client's remote service has changed
 * and shows the outcome in a dialog. The command is visible only when three conditions hold: a
 * feature flag is enabled, the target is an ISOAPClient, and its WSDL location starts with "http".
 * Execution hands the comparison to CheckServiceUpdates.CheckForUpdates, together with a callback
 * that fetches the remote WSDL through WSDLFetcher. The outcome is then mapped to a
 * SoapCheckServiceUpdatesCommandResult.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.PluginAPI.Commands;
using System;
using System.Xml.Serialization;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.SOAP.Parser;

namespace ServiceStudio.Plugin.SOAP.Commands {
    /// <summary>
    /// Returned to the caller so it can tell a changed service, an unchanged one and a failed check
    /// apart.
    /// </summary>
    internal class SoapCheckServiceUpdatesCommandResult : CustomCommandResult {

        public enum ServiceUpdates {
            No = 0,
            Yes = 1,
            Error = 2
        }

        public ServiceUpdates Updates { get; internal set; }
    }
    
    [CustomCommand(DisplayName = "Check for service updates", InGroupOrder = 102)]
    class CheckServiceUpdatesCommand : CustomClientCommand<CheckServiceUpdatesCommand, SOAPClientDescriptor> {

        protected override bool IsVisible(ICustomCommandTarget target) {
            // StartsWith is case-sensitive, so "https" locations pass but an upper-case "HTTP"
            // prefix does not; the feature flag is checked before the other conditions.
            if (WorkspaceProvider.Features.IsFeatureEnabled("04177ca4-8db9-5b0c-974b-ce53d4fcb680") && target is ISOAPClient &&
                SOAPClientDescriptor.WSDLLocationProperty.GetValue((ICustomObject)target).StartsWith("http")) {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Virtual so a subclass can change how the remote WSDL is obtained; the default goes
        /// through WSDLFetcher.ImportRemoteWsdl.
        /// </summary>
        protected virtual ImportedWSDL GetImportedWsdl(UriBuilder uriBuilder, IWorkspace workspace) {
            return WSDLFetcher.ImportRemoteWsdl(uriBuilder , workspace);
        }

        protected override CustomCommandResult InnerExecute(ICustomClient client, CustomCommandArgs args) {
            var workspace = args.Workspace;
            var caption = "Check for service updates";
            var serviceUpdated = false;
            var result = new SoapCheckServiceUpdatesCommandResult();
            // Captures the workspace so the checker only needs to supply the URI to fetch.
            Func<UriBuilder, ImportedWSDL> getImportedWsdl = uriBuilder => GetImportedWsdl(uriBuilder, workspace);
            try {
                serviceUpdated = CheckServiceUpdates.CheckForUpdates(client, getImportedWsdl);
            }
            catch (CheckServiceUpdatesException e) {
                workspace.ShowMessage(caption,
                    e.Message,
                    DialogMessageType.Error);
                result.Updates = SoapCheckServiceUpdatesCommandResult.ServiceUpdates.Error;
                return result;
            }
            var message = string.Empty;
            if (serviceUpdated) {
                message = "There are changes in the service. Please, refresh the SOAP web service to get the newest updates.";
                result.Updates = SoapCheckServiceUpdatesCommandResult.ServiceUpdates.Yes;
            } else {
                message = "There are no updates available to this version";
            }

            workspace.ShowMessage(caption,
                message,
                DialogMessageType.Info);
            
            return result;
        }
    }
}
