/*
 * Refreshes an existing SOAP client against a newly fetched WSDL. FetchAndRefreshWsdl must run
 * first, because the later steps dereference ImportedWsdl with the null-forgiving operator.
 * IsValidServiceRefresh then records in Error whether the client's contract and binding still
 * exist. GetMethodsList compares the client's stored WSDL with the new one, and DoRefresh rebuilds
 * the client from the chosen methods. Once Error is not None, GetMethodsList yields an empty list
 * and DoRefresh returns null without touching the client.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Logic.Integrations;
using System;

#nullable enable
namespace ServiceStudio.Plugin.SOAP
{
    public class SoapWebServiceRefresh
    {
        private IWorkspace Workspace { get; }
        private ICustomClient Client { get; }
        public ImportedWSDL? ImportedWsdl { get; private set; }

        public enum RefreshError
        {
            None,
            NotFound,
            MiscError,
            ContractMismatch,
            BindingMismatch,
        }

        /// <summary>
        /// Within this class it is set only by IsValidServiceRefresh, but it is publicly settable.
        /// DoRefresh and GetMethodsList both refuse to do their work while it differs from None.
        /// </summary>
        public RefreshError Error { get; set; }

        public SoapWebServiceRefresh(ICustomClient client, IWorkspace workspace)
        {
            Client = client;
            Workspace = workspace;
            Error = RefreshError.None;
        }

        public void FetchAndRefreshWsdl(string wsdlLocation)
        {
            WSDLFetcher wsdlFetcher = new WSDLFetcher(Workspace);
            ImportedWsdl = wsdlFetcher.RefreshWsdl(wsdlLocation, (IClient)Client);
        }

        public bool IsValidServiceRefresh()
        {
            string originalBinding = SOAPClientDescriptor.BindingProperty.GetValue(Client);
            string originalContract = SOAPClientDescriptor.ContractProperty.GetValue(Client);

            // The contract is checked before the binding, so when both are missing the reported
            // error is ContractMismatch.
            if (ImportedWsdl!.Contracts.FirstOrDefault(c => c.Name == originalContract) == null)
            {
                // Contract mismatch
                this.Error = RefreshError.ContractMismatch;
                return false;
            }

            if (ImportedWsdl.Bindings.FirstOrDefault(b => b.Name == originalBinding) == null)
            {
                // Binding mismatch
                this.Error = RefreshError.BindingMismatch;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Obtains the difference between the current methods in a SOAP client, and the methods in its src WSDL
        /// </summary>
        /// <param name="importedActions">the current actions on the client</param>
        /// <param name="oldWsdl">old wsdl</param>
        /// <param name="newWsdl">the new WSDL to compare against</param>
        /// <returns>A list indicating which actions to unselect</returns>
        public IList<Method> GetMethodsDifferences(IEnumerable<ICustomAction> importedActions, ImportedWSDL oldWsdl, ImportedWSDL newWsdl)
        {
            oldWsdl.UpdateSelection(Client);
            newWsdl.UpdateSelection(Client);
            var result = new List<Method>();
            var wsdlActions = newWsdl.GetMethodNames();
            var oldWsdlActions = oldWsdl.GetMethodNames().ToList();

            // Example: with old methods {A, B} and new methods {B, C}, B is kept with state None,
            // C is Added and never marked to import, and A, which is left in oldWsdlActions,
            // becomes Removed. ToImport is true only where an existing action's original name
            // matches.
            foreach (string action in wsdlActions)
            {
                var toImport = false;
                Method.MethodState state;
                if (oldWsdlActions.Contains(action))
                {
                    state = Method.MethodState.None;
                    toImport = importedActions.Any(a => SOAPActionDescriptor.OriginalNameProperty.GetValue(a) == action);
                    // Removing matched names leaves oldWsdlActions holding only the methods absent
                    // from the new WSDL, which the second loop reports as removed.
                    oldWsdlActions.Remove(action);
                }
                else
                    state = Method.MethodState.Added;

                result.Add(new Method { Name = action, State = state, ToImport = toImport });

            }

            foreach (string action in oldWsdlActions)
            {
                result.Add(new Method { Name = action, State = Method.MethodState.Removed, ToImport = importedActions.Any(a => SOAPActionDescriptor.OriginalNameProperty.GetValue(a) == action) })
                ;
            }

            return result;
        }

        public ICustomClient? DoRefresh(IEnumerable<Method> methods)
        {
            // Returns null without deleting anything when validation failed. Otherwise every
            // structure, entity and action is deleted before the WSDL is imported again. Each
            // deletion walks a ToList snapshot, so deleting items does not change the sequence
            // being enumerated.
            if (Error != RefreshError.None)
                return null;

            //structures
            Client.Structures.ToList().ForEach(structure => structure.Delete());

            //entities
            Client.Entities.ToList().ForEach(entity => entity.Delete());

            //actions
            Client.Actions.ToList().ForEach(action => ((BridaNia.Model.IObjectSignature)action).Delete());


            // The definition is flagged as a refresh before it is passed, with the chosen methods,
            // to ImportFromWSDLDefinition.
            ImportedWsdl!.IsRefresh = true;
            SOAPClientEditor.ImportFromWSDLDefinition(Client, ImportedWsdl, methods);

            // Runs after the import, and only for SOAP clients flagged as dynamically
            // authenticated.
            if (Client is ISOAPClient { IsDynamicallyAuthenticated: true })
                Utils.SetupDynamicAuthentication((ISOAPClient)Client);

            return Client;
        }

        /// <summary>
        /// Gets the list of methods after the refresh of the client.
        /// </summary>
        /// <returns>List of client methods</returns>
        public IEnumerable<Method> GetMethodsList()
        {
            if (Error != RefreshError.None)
                // return an empty list if we got an error
                return new List<Method>();

            // The old side of the comparison is rebuilt from the metadata and WSDL stored on the
            // client, not fetched again.
            ImportedWSDL oldImportedWsdl = new ImportedWSDL(
                SOAPClientDescriptor.MetaDataProperty.GetValue(Client),
                SOAPClientDescriptor.WSDLProperty.GetValue(Client));
            var methods = GetMethodsDifferences(Client.Actions, oldImportedWsdl, ImportedWsdl!);

            return methods;
        }
    }
}
