/*
 * Turns a SOAP client's dynamic login on or off: it sets the client's flag and adds or removes a
 * Username and a Password input on every action. The inputs are found by their descriptor type,
 * not by their names. Adding is therefore idempotent, because existing inputs are kept and only
 * missing ones are created.
 */
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.SOAP.UI;
using System.Linq;

namespace ServiceStudio.Plugin.SOAP
{
    public class Utils
    {
        public static void SetupDynamicAuthentication(ISOAPClient soapClient)
        {
            soapClient.IsDynamicallyAuthenticated = true;

            foreach (ISOAPAction action in soapClient.Actions)
            {
                AddDynamicAuthenticationParameters(action);
            }
        }

        public static void DropDynamicAuthentication(ISOAPClient soapClient)
        {
            soapClient.IsDynamicallyAuthenticated = false;
            foreach (ISOAPAction action in soapClient.Actions)
            {
                RemoveDynamicAuthenticationParameters(action);
            }
        }

        public static void RemoveDynamicAuthenticationParameters(ICustomAction action)
        {
            // Each SingleOrDefault throws if an action has more than one input with that
            // descriptor; missing inputs are simply skipped.
            ICustomActionInput username = action.InputParameters.SingleOrDefault(p => p.GetCustomObjectDescriptor() is SOAPDynamicUsernameInputDescriptor);
            if (username != null)
            {
                ((BridaNia.Model.IObjectSignature)username).Delete();
            }

            ICustomActionInput password = action.InputParameters.SingleOrDefault(p => p.GetCustomObjectDescriptor() is SOAPDynamicPasswordInputDescriptor);
            if (password != null)
            {
                ((BridaNia.Model.IObjectSignature)password).Delete();
            }
        }

        private static void AddDynamicAuthenticationParameters(ICustomAction action)
        {
            var username = action.InputParameters.SingleOrDefault(p => p.GetCustomObjectDescriptor() is SOAPDynamicUsernameInputDescriptor);
            if (username == null)
            {
                // Username is created at position 0 and Password at position 1, each as a
                // mandatory Text input with an empty default value.
                username = action.CreateActionInput("Username", 0, SOAPDynamicUsernameInputDescriptor.Instance);
                username.Description = "Username for authenticating the SOAP method request.";
                ((BridaNia.Model.IInputParameter)username).SetDefaultValue("");
                username.SetType(TypeKind.Text, null);
                ((BridaNia.Model.IInputParameter)username).IsMandatory = true;
            }

            var password = action.InputParameters.SingleOrDefault(p => p.GetCustomObjectDescriptor() is SOAPDynamicPasswordInputDescriptor);
            if (password == null)
            {
                password = action.CreateActionInput("Password", 1, SOAPDynamicPasswordInputDescriptor.Instance);
                password.Description = "Password for authenticating the SOAP method request.";
                ((BridaNia.Model.IInputParameter)password).SetDefaultValue("");
                password.SetType(TypeKind.Text, null);
                ((BridaNia.Model.IInputParameter)password).IsMandatory = true;
            }
        }
    }
}
