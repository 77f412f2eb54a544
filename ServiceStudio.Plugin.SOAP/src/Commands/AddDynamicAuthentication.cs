/*
 * Gives SOAP clients a menu command that turns on dynamic login. IsVisible decides from the
 * client's authentication settings whether the command is offered, and InnerExecute passes the
 * client to Utils.SetupDynamicAuthentication.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.PluginAPI.Commands;
using System.Xml.Serialization;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.SOAP.Model;
using static ServiceStudio.Plugin.SOAP.Parser.ImportedWSDL;

namespace ServiceStudio.Plugin.SOAP.Commands {
    /// <summary>
    /// Shown only for clients that have authentication set but are not yet dynamically
    /// authenticated.
    /// </summary>
    [CustomCommand(DisplayName = "Add Dynamic Login", InGroupOrder = 101)]
    class AddDynamicAuthentication : CustomClientCommand<AddDynamicAuthentication, SOAPClientDescriptor> {

        protected override bool IsVisible(ICustomCommandTarget target) {
            if (target is ISOAPClient wsClient) {
                var authenticationType =  wsClient.AuthenticationType;

                return !wsClient.IsDynamicallyAuthenticated && authenticationType != AuthenticationType.None;
            }

            // Any target that is not an ISOAPClient, null included, fails the pattern match above
            // and hides the command.
            return false;
        }

        protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args) {
            // The cast holds because IsVisible admits only ISOAPClient targets.
            Utils.SetupDynamicAuthentication((ISOAPClient)target);

            // A default result is returned once setup finishes, and any exception thrown by the
            // setup call propagates to the caller.
            return new CustomCommandResult();
        }
    }
}
