/*
 * A client command that turns off dynamic login, which removes the Username and Password inputs
 * from every action through Utils.
 */
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP.Commands
{
    [CustomCommand (DisplayName = "Remove Dynamic Login", InGroupOrder = 101)]
    class RemoveDynamicAuthentication : CustomClientCommand<RemoveDynamicAuthentication, SOAPClientDescriptor>
    {
        protected override bool IsVisible (ICustomCommandTarget target)
        {
            ISOAPClient client = target as ISOAPClient;
            if (client != null)
            {
                AuthenticationType authenticationType = client.AuthenticationType;
                // Shown only for SOAP clients that are dynamically authenticated and use an
                // authentication type other than None.
                return client.IsDynamicallyAuthenticated && authenticationType != AuthenticationType.None;
            }
            return false;
        }

        protected override CustomCommandResult InnerExecute (ICustomClient target, CustomCommandArgs args)
        {
            // The direct cast assumes the target is an ISOAPClient and throws otherwise.
            ISOAPClient client = (ISOAPClient)target;
            Utils.DropDynamicAuthentication (client);
            return new CustomCommandResult ();
        }
    }
}
