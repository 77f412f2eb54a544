/*
 * Copies SOAP structure attribute metadata from one attribute to another, picks the WSDL service,
 * contract, binding and endpoint to import, and builds client actions from the WSDL operations.
 * SetContract either matches these by the chosen port or requires each collection to hold at most
 * one entry; otherwise it throws an error built from a name table. CreateActionsInClient turns the
 * caller's method list into an operation filter, creates the actions, then numbers parameters
 * whose original names repeat. CalculateOverridenMethodNames maps operations whose cleaned names
 * collide to replacement names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using BridaNia.SOAP.Introspection;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceStudio.PluginAPI.Model.Integration;
using Service = ServiceStudio.Plugin.SOAP.Model.Service;
using Port = ServiceStudio.Plugin.SOAP.Model.Port;
using Method = ServiceStudio.Plugin.SOAP.Model.Method;
using Parameter = ServiceStudio.Plugin.SOAP.Model.Parameter;
using ServiceStudio.Plugin.SOAP.Model;

// ReSharper disable once CheckNamespace

namespace ServiceStudio.Plugin.SOAP.Parser
{
    /// <summary>
    /// This class contains information regarding a particular WSDL service.
    /// It opens the WSDL (if possible) and then parses its content according to
    /// the WSDL specifications.
    /// </summary>
    public partial class ImportedWSDL
    {
        /// <summary>
        /// Copies the editable fields, the type and the descriptor-backed properties of
        /// fromAttribute onto toAttribute, using the property set that matches the source
        /// attribute's descriptor kind.
        /// </summary>
        private void CopyAttributeProperties(ICustomStructureAttribute fromAttribute, ICustomStructureAttribute toAttribute)
        {
            // The check is on the exact descriptor type, so any other descriptor, including a
            // subclass, is handled as a wildcard attribute by the else branch.
            if (fromAttribute.GetCustomObjectDescriptor().GetType() == typeof(SOAPStructureAttributeDescriptor))
            {
                toAttribute.Description = fromAttribute.Description;
                toAttribute.Length = fromAttribute.Length;
                toAttribute.Decimals = fromAttribute.Decimals;
                SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.OriginalDescriptionProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.DefaultValueBehaviorProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.OriginalNameProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.OriginalNameProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.MaxOccurrenciesProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.NillableProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.NillableProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.OriginalTypeProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.OriginalTypeProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.MinOccurrenciesProperty.GetValue(fromAttribute));
                SOAPStructureAttributeDescriptor.XmlKindProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.XmlKindProperty.GetValue(fromAttribute));
                toAttribute.IsMandatory = fromAttribute.IsMandatory;
                toAttribute.SetType(fromAttribute.Type);
                // The default value is read from the original default property only; it is applied
                // to the attribute and also stored again as toAttribute's original default, so
                // both stay in step.
                string defaultValue = SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.GetValue(fromAttribute);
                ((BridaNia.Model.Types.IAttribute)toAttribute).SetDefaultValue(defaultValue);
                SOAPStructureAttributeDescriptor.OriginalDefaultValueProperty.SetValue(toAttribute, defaultValue);
                SOAPStructureAttributeDescriptor.FullPathProperty.SetValue(toAttribute, SOAPStructureAttributeDescriptor.FullPathProperty.GetValue(fromAttribute));

            }
            else
            {
                // The wildcard branch copies namespace, process contents and wildcard type, and
                // leaves out original type, XML kind and default value.
                toAttribute.Description = fromAttribute.Description;
                toAttribute.Length = fromAttribute.Length;
                toAttribute.Decimals = fromAttribute.Decimals;
                SOAPStructureAttributeWildcardDescriptor.OriginalDescriptionProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.OriginalDescriptionProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.DefaultValueBehaviorProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.DefaultValueBehaviorProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.NillableProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.NillableProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty.GetValue(fromAttribute));
                toAttribute.IsMandatory = fromAttribute.IsMandatory;
                SOAPStructureAttributeWildcardDescriptor.OriginalNamespaceProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.OriginalNamespaceProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.NamespaceProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.NamespaceProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty.GetValue(fromAttribute));
                SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty.GetValue(fromAttribute));
                toAttribute.SetType(fromAttribute.Type);
                SOAPStructureAttributeWildcardDescriptor.FullPathProperty.SetValue(toAttribute, SOAPStructureAttributeWildcardDescriptor.FullPathProperty.GetValue(fromAttribute));
            }
        }
        /// <summary>
        /// With a port, everything is matched from the port's service, name and binding; with no
        /// port, each collection must hold at most one element, and an empty or null collection
        /// leaves that selection null.
        /// </summary>
        internal void SetContract(Service service, Port port)
        {
            if (port != null)
            {
                // First throws InvalidOperationException when no service has the given name.
                SelectedService = AllServices.First(s => s.Name == service.Name);
                // The endpoint must match both the port name and the binding name; the binding
                // names are compared through IsXMLNameEncodedEqualToDecoded rather than plain
                // equality.
                ServiceEndpoint endpoint = Endpoints.First(endp => endp.Name == port.Name && IsXMLNameEncodedEqualToDecoded(endp.Binding.Name, port.Binding.Name));
                if (endpoint != null)
                {
                    SelectedContract = endpoint.Contract;
                    // The binding is looked up by the port's binding name with the same comparison
                    // used for the endpoint.
                    SelectedBinding = Bindings.First(bndg => IsXMLNameEncodedEqualToDecoded(bndg.Name, port.Binding.Name));
                    SelectedEndpoint = endpoint;
                    return;
                }
            }
            else
            {
                try
                {
                    // SingleOrDefault throws when there are two or more contracts; that case is
                    // caught and rethrown as a formatted error.
                    SelectedContract = Contracts?.SingleOrDefault();
                }
                catch (Exception ex)
                {
                    // Builds a table with a "Name" header row and one row per contract; for
                    // contracts A and B the rows are [Name], [A], [B]. MakeSequenceErrorMessage
                    // turns the table into the exception that is thrown.
                    List<string[]> entities = new List<string[]>{new [] {"Name"}};
                    entities.AddRange(Contracts.Select(ent => new[] { ent.Name }));
                    throw MakeSequenceErrorMessage(ex, " - ", " - ", entities, "");
                }
                
                try
                {
                    // Same rule as for contracts: more than one binding is turned into an error
                    // that lists the binding names.
                    SelectedBinding = Bindings?.SingleOrDefault();
                }
                catch (Exception ex)
                {
                    List<string[]> entities = new List<string[]> { new[] { "Name" } };
                    entities.AddRange(Bindings.Select(ent => new[] { ent.Name }));
                    throw MakeSequenceErrorMessage(ex, " - ", " - ", entities, "");
                }
                try
                {
                    // More than one endpoint is turned into an error that lists the endpoint
                    // names.
                    SelectedEndpoint = Endpoints?.SingleOrDefault();
                }
                catch (Exception ex)
                {
                    List<string[]> entities = new List<string[]> { new[] { "Name" } };
                    entities.AddRange(Endpoints.Select(ent => new[] { ent.Name }));
                    throw MakeSequenceErrorMessage(ex, " - ", " - ", entities, "");
                }
                try
                {
                    // More than one service is turned into an error that lists the service names.
                    SelectedService = AllServices?.SingleOrDefault();
                }
                catch (Exception ex)
                {
                    List<string[]> entities = new List<string[]> { new[] { "Name" } };
                    entities.AddRange(AllServices.Select(ent => new[] { ent.Name }));
                    throw MakeSequenceErrorMessage(ex, " - ", " - ", entities, "");
                }


            }
        }

        /// <summary>
        /// Creates actions in the client for the WSDL operations, limited to the given methods when
        /// any are passed, and then sets parameter order on every action of the client.
        /// </summary>
        internal void CreateActionsInClient(ICustomClient client,
            IEnumerable<Method> methods)
        {
            // A null or empty method list passes a null filter instead of a predicate.
            if (methods != null && methods.Any())
            {
                // Only methods marked ToImport are kept. The query is lazy and the lambda captures
                // the reassigned variable, so each predicate call enumerates the filtered sequence
                // again.
                methods = methods.Where(m => m.ToImport);
                // An operation passes the filter when its Name equals the Name of a method marked
                // for import; a null operation is compared as a null name.
                InnerCreateActionsInClient(client, operation => methods.Any(m => m.Name == operation?.Name));
            }
            else
            {
                InnerCreateActionsInClient(client, null);
            }
            // Runs over all of client.Actions, not only the actions just created.
            SetOrderInActions(client.Actions);

        }
        /// <summary>
        /// For each action, gives inputs or outputs an explicit order only when two or more of them
        /// share an original name.
        /// </summary>
        private void SetOrderInActions(IEnumerable<ICustomAction> actions)
        {
            foreach (ICustomAction action in actions)
            {
                IEnumerable<ICustomActionInput> inputs = action.InputParameters;
                // Order is the zero-based position as a string: inputs with original names a, b, a
                // get "0", "1", "2". When no original name repeats, the inputs are left unchanged.
                if (inputs.GroupBy(input => SOAPActionInputDescriptor.OriginalNameProperty.GetValue(input)).Any(g => g.Count() > 1))
                {
                    for (int i = 0; i < inputs.Count(); i++)
                    {
                        SOAPActionInputDescriptor.OrderProperty.SetValue(inputs.ElementAt(i),(i).ToString());
                    }
                }
                IEnumerable<ICustomActionOutput> outputs = action.OutputParameters;
                // Outputs are checked separately from inputs, so an action can get ordered outputs
                // and unordered inputs.
                if (outputs.GroupBy(output => SOAPActionOutputDescriptor.OriginalNameProperty.GetValue(output)).Any(g => g.Count() > 1))
                {
                    for (int i = 0; i < outputs.Count(); i++)
                    {
                        SOAPActionOutputDescriptor.OrderProperty.SetValue(outputs.ElementAt(i),(i).ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Returns a map from operation to its new name that holds only operations whose name
        /// changes; it is empty when no cleaned names collide.
        /// </summary>
        private Dictionary<OperationDescription, string> CalculateOverridenMethodNames(IEnumerable<OperationDescription> operations)
        {
            Dictionary<OperationDescription, string> result = new Dictionary<OperationDescription, string>();
            // Names are compared after SOAPUtils.GetOperationNameWithoutInvalidChars, so two
            // operations whose names differ only in removed characters count as a clash.
            Boolean hasNameClash = operations.GroupBy(s => SOAPUtils.GetOperationNameWithoutInvalidChars(s.Name)).Any(g => g.Count() > 1);
            if (hasNameClash)
            {
                // One NameClashService instance is shared by the whole loop, and operations are
                // passed to it in their enumeration order.
                NameClashService nameClashService = new NameClashService();

                foreach (OperationDescription operation in operations)
                {
                    // Every operation goes through the service once a clash exists, not only the
                    // operations that collide.
                    string fixedName = nameClashService.Nameclash(SOAPUtils.GetOperationNameWithoutInvalidChars(operation.Name));
                    if (fixedName != SOAPUtils.GetOperationNameWithoutInvalidChars(operation.Name))
                    {
                        // The name is recorded only when the service returns something other than
                        // the cleaned name.
                        result[operation] = fixedName;
                    }

                }
            }
            return result;
        }
    }
}
