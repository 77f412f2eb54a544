/*
 * Describes the REST API callback action flows (OnRequest and OnResponse) that belong to an
 * exposed REST service, and manages their lifecycle in the model. A picker entry from
 * CallbackReferenceProperty calls CreateNewCallbackAndSetProperty, which goes through
 * CreateCallbackAction and CreateOrReuseCallbackFlow. That path reuses a flow of the requested
 * type or builds a new one, together with a shared HTTPRequest or HTTPResponse structure for its
 * input and output. Deleting a flow runs OnBeforeDelete, which uses IsUsedStructure and
 * DeleteStructure to remove callback structures that nothing else references, then clears the
 * service's references to the flow. Validate reports a flow that neither service reference points
 * to.
 */
using System;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.RESTService {
    /// <summary>
    /// Descriptor for callback flows owned by a REST service. HasAddCommand is false, so flows are
    /// created through the reference property's picker or the static CreateOrReuse methods rather
    /// than by a direct add command.
    /// </summary>
    [CustomObject("{F4F38F0F-53B5-492D-B399-81F2344E6DDF}")]
    [CustomServiceStudioObject(
        DisplayName = "REST API Callback",
        Description = 
            "Action used to preprocess the request or to customize the response of an exposed " +
            "REST API method call. There are two available action flows for implementing " +
            "these customizations: OnRequest, OnResponse (defined in the exposed " +
            "REST API element).",
        HasAddCommand = false,
        Icon = "Callback.ico")]
    sealed class RestServiceCallbackActionFlowDescriptor : CustomCallbackFlowDescriptor<RestServiceCallbackActionFlowDescriptor, RestServiceDescriptor> {
        /// <summary>
        /// Stores which callback a flow implements and is the key that GetActionFlow, the picker
        /// and GetHelpUrl match on. It defaults to Unknown, and its validator lambda accepts every
        /// value.
        /// </summary>
        public static readonly EnumProperty<CallbackType> CallbackTypeProperty = new EnumProperty<CallbackType>("CallbackType", "Callback Type", CallbackType.Unknown, "", "", false, false,
            new EnumProperty<CallbackType>.Values
            {
                { CallbackType.Unknown, "Unknown" },
                { CallbackType.OnRequest, "OnRequest" },
                { CallbackType.OnResponse, "OnResponse" }
            },
            (obj, value) => true);

        sealed protected override IEnumerable<Property> GetBasePropertyDefinitions() {
            // This is the only property this descriptor contributes on top of the base
            // definitions.
            yield return CallbackTypeProperty;
        }

        sealed public override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            if (!obj.IsInitialized) {
                return;
            }
            var flow = (IRestServiceCallbackActionFlow)obj;
        }

        sealed public override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            var flow = (IRestServiceCallbackActionFlow)obj;
        }

        private string GetHelpUrl(IRestServiceCallbackActionFlow obj) {
            return base.GetHelpUrl(obj);
        }

        private string GetHelpUrlForProperties(IRestServiceCallbackActionFlow obj, string propertyName) {
            return base.GetHelpUrlForProperties(obj, propertyName);
        }

        /// <summary>
        /// Together with ConcreteClassType, this ties the descriptor to the interface and class
        /// that model objects of this kind use.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackActionFlow);

        public override Type ConcreteClassType => typeof(RestServiceCallbackActionFlow);

        public override string GetESpaceTab() => RestServiceCallbackActionFlow.Kind.Instance.ESpaceTreeTab;

        /// <summary>
        /// Returns null when the type is neither a structure nor a list whose element is a
        /// structure, so callers comparing against a structure simply get no match.
        /// </summary>
        private static IStructureType GetSelfOrElementStructure(IType type) {
            // if the type is a structure or an error structure, return it
            return (type as IStructureType)
                // or if it is a list of structures, the element is returned
                ?? (type.ListElementType as IStructureType);
        }

        /// <summary>
        /// Runs while the flow still exists. IsUsedStructure is told to ignore this flow, so
        /// structures used only by this flow count as unused. Any other callback structure that
        /// nothing references is removed as well.
        /// </summary>
        public override void OnBeforeDelete(ICustomObject obj) {
            var customService = (ICustomService)((IModelObject)obj).GetParent();

            // ToArray takes a snapshot first, so deleting structures does not change Structures
            // while it is being enumerated.
            foreach (var structure in customService.Structures.Where(structure =>
                (structure.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance)
                && !IsUsedStructure(structure, obj))
                .ToArray())
            {
                DeleteStructure(structure);
            }

            //Remove references in the parents
            if (obj == RestServiceDescriptor.OnRequestCallbackProperty.GetValue(customService)) {
                RestServiceDescriptor.OnRequestCallbackProperty.SetValue(customService, null);
            }

            if (obj == RestServiceDescriptor.OnResponseCallbackProperty.GetValue(customService)) {
                RestServiceDescriptor.OnResponseCallbackProperty.SetValue(customService, null);
            }
        }

        /// <summary>
        /// Finds the first callback flow of this descriptor whose CallbackType matches, or returns
        /// null. Flows from other descriptors are skipped even if they carry the same property
        /// value.
        /// </summary>
        private static ICustomActionFlow GetActionFlow(ICustomService customService, CallbackType callbackType) {
            return customService
                .CallbackFlows
                .Where(flow => flow.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance)
                .FirstOrDefault(flowI => CallbackTypeProperty.GetValue(flowI) == callbackType);
        }

        /// <summary>
        /// An existing flow of the given type is returned as is; its parameters are not checked or
        /// rebuilt. A new flow is named after the enum value, for example "OnRequest".
        /// </summary>
        private static ICustomActionFlow CreateOrReuseCallbackFlow(ICustomService customService, CallbackType callback) {
            var callbackFlow = GetActionFlow(customService, callback);

            if (callbackFlow == null) {
                callbackFlow = customService.CreateCallbackFlow(callback.ToString(), CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance);
                // The type is set right after creation, so later GetActionFlow lookups find this
                // flow instead of creating a duplicate.
                CallbackTypeProperty.SetValue(callbackFlow, callback);

                // Unknown matches no case, so such a flow is returned with no parameters.
                switch (callback) {
                    case CallbackType.OnRequest:
                        // The same structure types both the input and the output, so the callback
                        // receives a request and returns one of the same shape, which it may have
                        // changed.
                        var structure = CreateOrReuseCallbackStructure(customService, "HTTPRequest",
                            new FieldDescriptor("RequestText", TypeKind.Text, "The request body received in text/plain format."),
                            new FieldDescriptor("RequestBinary", TypeKind.BinaryData, "The request body received in binary format.")
                        );
                        callbackFlow.CreateActionInput("Request", CustomObjectDescriptor<RestServiceCallbackActionFlowInputDescriptor>.Instance).SetType(TypeKind.Structure, structure);
                        callbackFlow.CreateActionOutput("CustomizedRequest", CustomObjectDescriptor<RestServiceCallbackActionFlowOutputDescriptor>.Instance).SetType(TypeKind.Structure, structure);
                        break;
                    case CallbackType.OnResponse:
                        // This mirrors the OnRequest branch with the HTTPResponse structure and
                        // the Response and CustomizedResponse parameters.
                        var structureResponse = CreateOrReuseCallbackStructure(customService, "HTTPResponse", 
                            new FieldDescriptor("ResponseText", TypeKind.Text, "The response body in text/plain format sent by the API."),
                            new FieldDescriptor("ResponseBinary", TypeKind.BinaryData, "The response body in binary format sent by the API.")
                        );
                        callbackFlow.CreateActionInput("Response", CustomObjectDescriptor<RestServiceCallbackActionFlowInputDescriptor>.Instance).SetType(TypeKind.Structure, structureResponse);
                        callbackFlow.CreateActionOutput("CustomizedResponse", CustomObjectDescriptor<RestServiceCallbackActionFlowOutputDescriptor>.Instance).SetType(TypeKind.Structure, structureResponse);
                        break;
                }
            }
            return callbackFlow;
        }

        /// <summary>
        /// A thin wrapper that lets the nested property class reach the private creation path.
        /// </summary>
        private static ICustomActionFlow CreateCallbackAction(ICustomService customService, CallbackType type) {
            return CreateOrReuseCallbackFlow(customService, type);
        }

        public static ICustomActionFlow CreateOrReuseOnRequestFlow(ICustomService customService) {
            return CreateOrReuseCallbackFlow(customService, CallbackType.OnRequest);
        }

        public static ICustomActionFlow CreateOrReuseOnResponseFlow(ICustomService customService) {
            return CreateOrReuseCallbackFlow(customService, CallbackType.OnResponse);
        }

        /// <summary>
        /// Shifts ordering by name prefix on top of the base index. For example, with a base index
        /// of 5, "OnBeforeX" gives 6, "OnAfterX" gives 7, and any other or null name stays at 5.
        /// </summary>
        public override int GetTreeOrderIndex(ICustomObject obj) {
            var index = 0;
            if (obj.Name != null)
            {
                if (obj.Name.StartsWith("OnBefore"))
                {
                    index = 1;
                }
                else if (obj.Name.StartsWith("OnAfter"))
                {
                    index = 2;
                }
            }

            return base.GetTreeOrderIndex(obj) + index;
        }

        /// <summary>
        /// A structure counts as used if another callback structure has an attribute of that
        /// structure or a list of it, or if any callback flow other than objectToIgnoreUsage has
        /// such a parameter. Passing null as objectToIgnoreUsage counts every flow.
        /// </summary>
        private bool IsUsedStructure(ICustomStructure structure, ICustomObject objectToIgnoreUsage) {
            var customService = (ICustomService)((IModelObject)structure).GetParent();
            var structures = customService.Structures
                .Where(s => s.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance && s != structure);

            foreach (var item in structures) {
                if (item.Attributes.Any(attr => GetSelfOrElementStructure(attr.Type) == structure)) {
                    return true;
                }
            }

            var callbackFlows = customService.CallbackFlows.Where(c => c != objectToIgnoreUsage);

            foreach (var callbackFlow in callbackFlows) {

                if (callbackFlow.InputParameters.Any(inp => GetSelfOrElementStructure(inp.Type) == structure))
                {
                    return true;
                }

                if (callbackFlow.OutputParameters.Any(inp => GetSelfOrElementStructure(inp.Type) == structure))
                {
                    return true;
                }
            }

            return false;
        }

        private void DeleteStructure(ICustomStructure structure) {
            foreach (var attribute in structure.Attributes) {
                // The cast keeps only structures that are ICustomStructure, which are the only
                // kind this code can delete.
                ICustomStructure structureReferenceLocalvariable = GetSelfOrElementStructure(attribute.Type) as ICustomStructure;

                if (structureReferenceLocalvariable != null) {
                    // The attribute's type is cleared before the check, because otherwise this
                    // attribute would still make the nested structure look used by the structure
                    // being deleted.
                    attribute.SetType(default(TypeKind), null);

                    // Recursion removes chains of nested callback structures that become orphaned
                    // once their parent goes.
                    if (!IsUsedStructure(structureReferenceLocalvariable, null)) {
                        DeleteStructure(structureReferenceLocalvariable);
                    }
                }
            }

            // Children are handled before the structure itself is deleted.
            structure.Delete();
        }

        /// <summary>
        /// A reference property whose picker lists the service's callback flows of the allowed
        /// types, with an option to create any that are missing.
        /// </summary>
        internal class CallbackReferenceProperty : ModelReferenceProperty<ICustomActionFlow>
        {
            private readonly CallbackType[] allowedCallbackTypes;

            public CallbackReferenceProperty(string name, string displayName, string description = "", string group = "",
                bool shownInProperties = true, CallbackType[] allowedCallbackTypes = null) : base(name, displayName, null, description, false, group,
                shownInProperties, false)
            {
                // A null argument becomes an empty array, in which case the picker offers only
                // "(None)".
                this.allowedCallbackTypes = allowedCallbackTypes ?? new CallbackType[0];
            }

            /// <summary>
            /// Existing flows are yielded first, in allowedCallbackTypes order, followed by the
            /// "New" entries and then "(None)". For example, with allowed {OnRequest, OnResponse}
            /// and only a flow named "OnResponse", the order is "OnResponse", "New OnRequest",
            /// "(None)".
            /// </summary>
            protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
            {
                if (parent is ICustomService service)
                {
                    var possibilities = new List<PredefinedValue>(allowedCallbackTypes.Length);
                    var callbacks = service.CallbackFlows
                        .Where(flow => flow.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance).ToArray();
                    foreach (var type in allowedCallbackTypes)
                    {
                        var existentFlow = callbacks.FirstOrDefault(flow => CallbackTypeProperty.GetValue(flow) == type);
                        if (existentFlow != null)
                        {
                            yield return new PredefinedValue(existentFlow, existentFlow.Name);
                        }
                        else
                        {
                            var title = "New " + type.ToString();
                            // Creation is deferred: the lambda runs only when the entry is chosen,
                            // and it then assigns the new flow to this property on the service.
                            possibilities.Add(new PredefinedValue(ctx => CreateNewCallbackAndSetProperty(service, type), title,
                                title, CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance));
                        }
                    }

                    foreach (var possibility in possibilities)
                    {
                        yield return possibility;
                    }
                }

                // Yielded for every parent, including parents that are not services.
                yield return new PredefinedValue(null, "(None)");
            }

            private void CreateNewCallbackAndSetProperty(ICustomService service, CallbackType type)
            {
                var flow = CreateCallbackAction(service, type);
                if (flow != null)
                {
                    SetValue(service, flow);
                }
            }
        }

        /// <summary>
        /// This is a prefix match, so a structure named "HTTPRequest2" would also satisfy
        /// "HTTPRequest"; the first match in Structures wins.
        /// </summary>
        private static ICustomStructure GetCallbackStructure(ICustomService customService, string name) {
            return customService.Structures.FirstOrDefault(str =>
                str.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance
                && str.Name.StartsWith(name));
        }

        private static void CreateCallbackStructureAttribute(ICustomStructure structure, string name, TypeKind type, string description, ICustomStructure recordTypeOwner) {
            var structureAttribute = structure.CreateStructureAttribute(name, CustomObjectDescriptor<RestServiceCallbackStructureAttributeDescriptor>.Instance);
            structureAttribute.Description = description;
            structureAttribute.SetType(type, recordTypeOwner);
        }

        /// <summary>
        /// Fields are applied only when the structure is created. An existing match is returned
        /// without checking its attributes.
        /// </summary>
        private static ICustomStructure CreateOrReuseCallbackStructure(ICustomService service, string structureName, params FieldDescriptor[] fields)
        {
            var structure = GetCallbackStructure(service, structureName);

            if (structure == null) {
                structure = service.CreateStructure(structureName, CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance);
                foreach (var field in fields) {
                    CreateCallbackStructureAttribute(structure, field.Name, field.Type, field.Description, null);
                }
            }
            return structure;
        }

        /// <summary>
        /// Reports an error when neither OnRequest nor OnResponse on the parent service references
        /// this flow.
        /// </summary>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator) {
            var parentService = (ICustomObject)((IModelObject)obj).GetParent();
            if (RestServiceDescriptor.OnRequestCallbackProperty.GetValue(parentService) != obj &&
                RestServiceDescriptor.OnResponseCallbackProperty.GetValue(parentService) != obj) {
                // This callback is unused
                validationMessageCreator.CreateErrorMessage("Unused Callback",
                    obj.Name + " is not used by " + parentService.Name + " REST API.",
                    helpUrl: "17221");
            }
        }

        public override Version GetMinimumRequiredVersion() {
            return new Version(9, 0, 1, 35);
        }

        /// <summary>
        /// An OnRequest flow gets one help id; every other type, including Unknown, gets the
        /// second. A null object falls back to the base lookup.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            if (obj != null)
            {
                if (CallbackTypeProperty.GetValue(obj) == CallbackType.OnRequest)
                {
                    return "17259";
                }

                return "17260";
            }

            return base.GetHelpUrl(obj);
        }

        /// <summary>
        /// An immutable name, type and description used to seed the attributes of a new callback
        /// structure.
        /// </summary>
        private class FieldDescriptor
        {
            public FieldDescriptor(string name, TypeKind type, string description)
            {
                Name = name;
                Type = type;
                Description = description;
            }

            public string Name { get; }

            public TypeKind Type { get; }

            public string Description { get; }
        }
    }
}
