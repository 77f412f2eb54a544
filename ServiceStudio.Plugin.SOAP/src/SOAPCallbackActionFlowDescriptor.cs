/*
 * Describes the SOAP callback action flow to the plugin host: how it is shown, which interface and
 * class back it, its one stored property and how it is checked. Each callback flow is tagged with
 * a CallbackType value. The nested reference property offers a client's tagged flows as choices,
 * plus an entry that creates a missing OnRequest flow, plus "(None)". Picking the creation entry
 * runs CreateOrReuseOnRequestFlow and stores the result on the client, and Validate then reports
 * any flow that the client's OnRequest callback property does not point at.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomServiceStudioObject(
        DisplayName = "SOAP Callback", 
        Description = "Action that allows the customization of the calls to SOAP remote functions. Once defined, they are executed on every call to any SOAP remote functions under the connection.",
        HasAddCommand = false,
        Icon = "Callback.ico")]
    [BridaNia.Model.Plugins.CustomObject("{A7BCAF67-E6E2-461F-A26C-5C6CECBF0A22}")]
    internal sealed class SOAPCallbackActionFlowDescriptor : CustomCallbackFlowDescriptor<SOAPCallbackActionFlowDescriptor, SOAPClientDescriptor>
    {
        #region Public and internal static Properties
        /// <summary>
        /// The tag that marks what each callback flow is for. It defaults to Unknown, is hidden
        /// from the properties pane, and supportsValue accepts every value. GetActionFlow and the
        /// predefined value list both find flows by matching this tag.
        /// </summary>
        public static readonly EnumProperty<CallbackType> CallbackTypeProperty = new EnumProperty<CallbackType>(nameof(ISOAPCallbackActionFlow.CallbackType), "Callback Type", CallbackType.Unknown, group: "", description: "", shownInProperties: false, predefinedValues: new EnumProperty<CallbackType>.Values
        {
            { CallbackType.Unknown, "Unknown" },
            {
                CallbackType.OnRequest,
                nameof(CallbackType.OnRequest)
            }
        }, supportsValue: (obj, value) => true);

        internal class CallbackReferenceProperty : ModelReferenceProperty<ICustomActionFlow>
        {
            private readonly CallbackType[] allowedCallbackTypes;
            internal const string CallbackName = "OnBeforeRequestAdvanced";
            internal const string CallbackCommandName = "New OnBeforeRequest (Advanced)";

            /// <summary>
            /// A null allowedCallbackTypes becomes an empty array so the lookup loop needs no null
            /// check; with no types, only "(None)" is offered.
            /// </summary>
            public CallbackReferenceProperty(string name, string displayName, string description, string group, bool shownInProperties, CallbackType[] allowedCallbackTypes) : base(name, displayName, null, description, false, group, shownInProperties, false, null)
            {
                this.allowedCallbackTypes = allowedCallbackTypes ?? new CallbackType[0];
            }

            /// <summary>
            /// Existing flows are yielded as they are found, creation entries are held back until
            /// all types are checked, and "(None)" comes last. Example: allowed types {OnRequest}
            /// and no tagged flow gives "New OnBeforeRequest (Advanced)" then "(None)"; if a flow
            /// named X carries the OnRequest tag, the result is X then "(None)".
            /// </summary>
            protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
            {
                if (parent is ICustomClient client)
                {
                    List<Property<ICustomActionFlow>.PredefinedValue> predefinedValues = new List<PredefinedValue>(allowedCallbackTypes.Length);
                    // Only flows with this descriptor are matched, so other kinds of callback flow
                    // on the same client are never offered here.
                    ICustomActionFlow[] soapActionCallbacks = client.CallbackFlows.Where(flow => flow.GetCustomObjectDescriptor() == CustomObjectDescriptor<SOAPCallbackActionFlowDescriptor>.Instance).ToArray();
                    foreach (CallbackType type in allowedCallbackTypes)
                    {
                        ICustomActionFlow flow = soapActionCallbacks.FirstOrDefault(existingFlow => CallbackTypeProperty.GetValue(existingFlow) == type);
                        if (flow != null)
                        {
                            yield return new PredefinedValue(flow, flow.Name);
                            continue;
                        }

                        string displayName;

                        // Only OnRequest gets a creation entry, so any other allowed type with no
                        // matching flow adds nothing to the list.
                        if (type == CallbackType.OnRequest)
                        {
                            displayName = CallbackCommandName;
                            predefinedValues.Add(new PredefinedValue(
                                (ctx) => this.CreateNewCallbackAndSetProperty(client, type),
                                displayName,
                                displayName,
                                CustomObjectDescriptor<SOAPCallbackActionFlowDescriptor>.Instance,
                                null));
                        }
                    }

                    foreach (var predefinedValue in predefinedValues)
                    {
                        yield return predefinedValue;
                    }
                }
                // Also reached when the parent is not a client, so "(None)" is offered in every
                // case.
                yield return new PredefinedValue(null, "(None)");
            }

            /// <summary>
            /// When no flow comes back, the client's property keeps its current value.
            /// </summary>
            internal void CreateNewCallbackAndSetProperty(ICustomClient client, CallbackType type)
            {
                ICustomActionFlow newCallback = CreateCallbackAction(client, type);
                if (newCallback != null)
                    this.SetValue(client, newCallback);
            }
        }
        #endregion Public and internal static Properties

        #region Public instance methods
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            // Assumes the flow's parent is a client; the cast throws for any other parent.
            var client = (ICustomClient) obj.GetParent();
            if (SOAPClientDescriptor.OnRequestCallbackProperty.GetValue(client) != obj)
            {
                validationMessageCreator.CreateErrorMessage("Unused Callback", $"{obj.Name} is not used by {client.Name} SOAP Web Service.", "17221");
            }
        }
        #endregion Public instance methods

        #region Internal static methods
        internal static ICustomActionFlow GetActionFlow(ICustomClient customClient, CallbackType callbackType)
        {
            // Returns the first of the client's callback flows whose tag matches, or null. Unlike
            // the predefined value list, it does not filter by descriptor.
            return customClient.CallbackFlows.FirstOrDefault(flow => CallbackTypeProperty.GetValue(flow) == callbackType);
        }
        #endregion Internal static methods

        #region Private static methods
        /// <summary>
        /// Any type other than OnRequest yields null, which makes CreateNewCallbackAndSetProperty
        /// leave the property unchanged.
        /// </summary>
        private static ICustomActionFlow CreateCallbackAction(ICustomClient customClient, CallbackType type)
        {
            if (type == CallbackType.OnRequest)
            {
                return CreateOrReuseOnRequestFlow(customClient);
            }
            return null;
        }

        private static ICustomActionFlow CreateOrReuseOnRequestFlow(ICustomClient customClient)
        {
            // Reusing a flow that already carries the tag keeps the creation entry from adding a
            // second OnRequest flow to the same client.
            var newFlow = GetActionFlow(customClient, CallbackType.OnRequest);
            if (newFlow == null)
            {
                newFlow = customClient.CreateCallbackFlow(CallbackReferenceProperty.CallbackName, CustomObjectDescriptor<SOAPCallbackActionFlowDescriptor>.Instance);
                // The tag must be set right after creation, because later lookups find the flow
                // only by this value and would otherwise create another one.
                CallbackTypeProperty.SetValue(newFlow, CallbackType.OnRequest);
            }
            return newFlow;
        }
        #endregion Private static methods

        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30174";
        }

        #region ICustomCallbackFlow implementation

        public override Type ConcreteInterfaceType => typeof(ISOAPCallbackActionFlow);

        public override Type ConcreteClassType => typeof(SOAPCallbackActionFlow);

        public override string GetESpaceTab()
        {
            return SOAPCallbackActionFlow.Kind.Instance.ESpaceTreeTab;

        }
        #endregion ICustomCallbackFlow implementation
        
        #region Base class methods
        /// <summary>
        /// CallbackTypeProperty is the only property this descriptor adds to the flow.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return CallbackTypeProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates made while the object is still being initialized are ignored.
            if (!obj.IsInitialized)
                return;
            ISOAPCallbackActionFlow customActionFlow = (ISOAPCallbackActionFlow) obj;
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ISOAPCallbackActionFlow customActionFlow = (ISOAPCallbackActionFlow) obj;
        }
        #endregion Base class methods

        #region Private methods

        private string GetHelpUrl(ISOAPCallbackActionFlow obj)
        {
            return GetHelpUrl((ICustomObject) obj);
        }

        private string GetHelpUrlForProperties(ISOAPCallbackActionFlow obj, string propertyName)
        {
            return base.GetHelpUrlForProperties(obj, propertyName);
        }
        #endregion
   }
}
