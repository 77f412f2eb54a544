/*
 * Describes the SAP callback action flow and lets a client's reference properties pick or create
 * one. CallbackTypeProperty tags each flow as OnBeforeConnection, OnBeforeCall or OnAfterCall, and
 * every lookup matches on that tag. When a dropdown is opened, CallbackFlowReferenceProperty lists
 * the client's existing flows for its configured kinds, then a create entry for each kind that has
 * none, then an empty entry. Choosing a create entry runs AssignCallbackFlow, then
 * CreateSapCallbackFlow, then the matching inner creator. That creator returns an existing flow of
 * the kind if there is one; otherwise it creates the flow, tags it, and gives the call callbacks
 * one Object-typed input.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin = BridaNia.Model.Plugins;
using static ServiceStudio.Plugin.SAP.Constants;
using ServiceStudio.Plugin.SAP.Enumerations;
using System.Security.Cryptography;
using System.Collections;

namespace ServiceStudio.Plugin.SAP
{
    #region Main Descriptor

    /// <summary>
    /// Custom ESpace element that allows the function of SAP with user customization.
    /// </summary>
    [CustomServiceStudioObject(DisplayName = "SAP Callback", 
        Description = "Action that allows the customization of the calls to SAP remote functions. Once defined, they are executed" +
        " on every call to any SAP remote functions under the connection. There are three available action flows" +
        " for implementing these customizations: OnBeforeConnection, OnBeforeCall, OnAfterCall (defined in the SAP Connection element).", 
        HasAddCommand = false, Icon = IconCallback)]
    [Plugin::CustomObject(SapCallbackActionFlowDescriptor_Guid)]
    public class SapCallbackActionFlowDescriptor : CustomCallbackFlowDescriptor<SapCallbackActionFlowDescriptor, SapClientDescriptor>
    {
        /// <summary>
        /// Defaults to Unknown, and the validator lambda accepts every value. The stored kind is
        /// the key that GetSapCallbackFlow and the dropdown use to find a client's flow of a given
        /// kind.
        /// </summary>
        public static readonly EnumProperty<CallbackType> CallbackTypeProperty = new EnumProperty<CallbackType>(
            DescriptorSapCallbackActionFlow_Prop_CallbackType, String.Empty, CallbackType.Unknown, "", "", false, false,
            new EnumProperty<CallbackType>.Values
            {
                { CallbackType.Unknown, _Unknown },
                { CallbackType.OnBeforeConnection, OnBeforeConnection },
                { CallbackType.OnBeforeCall, OnBeforeCall },
                { CallbackType.OnAfterCall, OnAfterCall },
            },
            (ICustomObject obj, CallbackType value) => true);

        #region Nested Classes

        /// <summary>
        /// A client property that references one callback action flow; the kinds it can offer are
        /// fixed when it is constructed.
        /// </summary>
        internal class CallbackFlowReferenceProperty : 
            ModelReferenceProperty<ICustomActionFlow>
        {
            /// <summary>
            /// The order of this array sets the order of both the existing-flow entries and the
            /// create entries in the dropdown.
            /// </summary>
            private readonly Enumerations.CallbackType[] m_callbackTypes;
            public CallbackFlowReferenceProperty(string name,
            string displayName, string description = "", string defaultValue = "",
            bool showOnDialog = true, Enumerations.CallbackType[]? callbackTypes = null) : 
            base(name, displayName, null, description, false, defaultValue, showOnDialog)
            {
                // A null argument becomes an empty array, so the dropdown then holds only the
                // empty entry.
                m_callbackTypes = callbackTypes ?? [];
            }

            /// <summary>
            /// A parent that is not an ICustomClient gets only the empty entry. Example: kinds
            /// [OnBeforeCall, OnAfterCall] with only an OnAfterCall flow named X yields X, then the
            /// create entry for OnBeforeCall, then the empty entry.
            /// </summary>
            protected override IEnumerable<PredefinedValue> InnerGetPredefinedValues(ICustomObject parent)
            {
                if (parent is ICustomClient client)
                {
                    var createValues = new List<PredefinedValue>(m_callbackTypes.Length);

                    // Only flows owned by this descriptor are considered. ToArray evaluates the
                    // filter once instead of once per kind in the loop below.
                    var customActionFlowDescriptors = client.CallbackFlows
                        .Where(x => x.GetCustomObjectDescriptor() == SapCallbackActionFlowDescriptor.Instance).ToArray();

                    foreach (var m_callbackType in m_callbackTypes)
                    {
                        // If several flows share a kind, only the first one found is offered.
                        var foundValue = customActionFlowDescriptors.FirstOrDefault(
                            cafd =>
                            SapCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(cafd) == m_callbackType);

                        if (foundValue is not null)
                        {
                            yield return new Property<ICustomActionFlow>.PredefinedValue(foundValue, foundValue.Name);

                        }
                        else
                        {
                            // The label joins the _Create constant with the enum member's name,
                            // and it serves as both display text and name of the entry.
                            var createLabel = _Create + " " + m_callbackType.ToString();
                            // This entry holds a callback instead of an existing flow, so choosing
                            // it creates the flow on demand. Each loop iteration captures its own
                            // m_callbackType, so every entry creates the kind shown in its label.
                            createValues.Add(new Property<ICustomActionFlow>.PredefinedValue(
                                _ => AssignCallbackFlow(client, m_callbackType),
                                createLabel,
                                createLabel,
                                CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance,
                                null));
                        }
                    }

                    // Create entries are buffered during the loop and yielded only here, so all
                    // existing flows come before any create entry.
                    foreach (var createValue in createValues)
                    {
                        yield return createValue;
                    }
                }

                // Yielded for every parent; choosing it sets the reference to null.
                yield return new Property<ICustomActionFlow>.PredefinedValue(null, _Empty);

            }

            /// <summary>
            /// Binds the new or reused flow to this property on the client. For Unknown the factory
            /// returns null, and the current value is left unchanged.
            /// </summary>
            private void AssignCallbackFlow(ICustomClient client, Enumerations.CallbackType callbackType)
            {
                var callbackFlow = CreateSapCallbackFlow(client, callbackType);
                if (callbackFlow != null)
                {
                    SetValue(client, callbackFlow);
                }
            }
        }
        #endregion

        public override Type ConcreteInterfaceType => typeof(ISapCallbackActionFlow);

        public override Type ConcreteClassType => typeof(SapCallbackActionFlow);

        public override string GetESpaceTab() => SapCallbackActionFlow.Kind.Instance.ESpaceTreeTab;

        /// <summary>
        /// Unlike the dropdown, this search does not filter by descriptor; it returns the first of
        /// the client's callback flows whose kind matches, or null.
        /// </summary>
        private static ICustomActionFlow GetSapCallbackFlow(ICustomClient client, CallbackType type)
            => client.CallbackFlows.FirstOrDefault(x => CallbackTypeProperty.GetValue(x) == type);

        /// <summary>
        /// Any kind other than the three handled ones, Unknown included, yields null.
        /// </summary>
        private static ICustomActionFlow CreateSapCallbackFlow(ICustomClient client, CallbackType type)
        {
            return type switch
                {
                    CallbackType.OnBeforeConnection => InnerCreateOnBeforeConnection(client),
                    CallbackType.OnBeforeCall => InnerCreateOnBeforeCall(client),
                    CallbackType.OnAfterCall => InnerCreateOnAfterCall(client),
                    _ => null,
                };

            // Each inner creator returns an existing flow of its kind before creating one, so
            // choosing the create entry again does not add a duplicate.
            static ICustomActionFlow InnerCreateOnAfterCall(ICustomClient client)
            {
                var onAfterCallFlow = GetSapCallbackFlow(client, CallbackType.OnAfterCall);
                if (onAfterCallFlow != null)
                {
                    return onAfterCallFlow;
                }

                // The new flow is named after the enum member, here "OnAfterCall".
                onAfterCallFlow = client.CreateCallbackFlow(CallbackType.OnAfterCall.ToString(), CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance);

                // Tagging the kind right after creation is what lets GetSapCallbackFlow and the
                // dropdown find this flow later.
                CallbackTypeProperty.SetValue(onAfterCallFlow, CallbackType.OnAfterCall);

                // The after-call flow gets one input whose name comes from the OnAfter constant
                // and whose type is set to Object below.
                var input = onAfterCallFlow.CreateActionInput(SapCallbackActionFlowInputDescriptor_Prop_OnAfterInputType,
                    CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance);

                input.SetType(Plugin::TypeKind.Object);

                return onAfterCallFlow;
            }

            // Follows the same find-or-create steps as the after-call creator but uses the
            // OnBefore input name.
            static ICustomActionFlow InnerCreateOnBeforeCall(ICustomClient client)
            {
                var onBeforeCallFlow = GetSapCallbackFlow(client, CallbackType.OnBeforeCall);
                if (onBeforeCallFlow != null)
                {
                    return onBeforeCallFlow;
                }

                onBeforeCallFlow = client.CreateCallbackFlow(CallbackType.OnBeforeCall.ToString(), CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance);


                CallbackTypeProperty.SetValue(onBeforeCallFlow, CallbackType.OnBeforeCall);

                var input = onBeforeCallFlow.CreateActionInput(SapCallbackActionFlowInputDescriptor_Prop_OnBeforeInputType,
                    CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance);

                input.SetType(Plugin::TypeKind.Object);

                return onBeforeCallFlow;
            }

            // Only tags the kind; unlike the two call callbacks, the connection callback gets no
            // input.
            static ICustomActionFlow InnerCreateOnBeforeConnection(ICustomClient client)
            {
                var onBeforeConnectionFlow = GetSapCallbackFlow(client, CallbackType.OnBeforeConnection);
                if (onBeforeConnectionFlow != null)
                {
                    return onBeforeConnectionFlow;
                }

                onBeforeConnectionFlow = client.CreateCallbackFlow(CallbackType.OnBeforeConnection.ToString(), CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance);

                CallbackTypeProperty.SetValue(onBeforeConnectionFlow, CallbackType.OnBeforeConnection);

                return onBeforeConnectionFlow;
            }
        }

        /// <summary>
        /// Every callback flow returns the same help link constant.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj) => HelpSapCallbackActionFlow;

        #region Parent Relationships

        #endregion

        #region Properties

        /// <summary>
        /// The callback kind is the only property this descriptor adds; sealing stops subclasses
        /// from changing that list.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return CallbackTypeProperty;

        }

        #endregion

        #region Property Group Definitions

        #endregion

        #region Standard Methods

        /// <summary>
        /// Objects that are not yet initialized return before the cast, so updates made during
        /// creation are ignored here.
        /// </summary>
        public sealed override void OnPropertyUpdate(
            ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }
            ISapCallbackActionFlow concreteObj = (ISapCallbackActionFlow)obj;

            // Properties are matched by their name constant rather than by instance.
            if (property.Name == DescriptorSapCallbackActionFlow_Prop_CallbackType)
            {
            }
        }

        /// <summary>
        /// Unlike OnPropertyUpdate, this casts without first checking whether the object is
        /// initialized.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
            IValidationMessageCreator validationMessageCreator)
        {
            ISapCallbackActionFlow concreteObj = (ISapCallbackActionFlow)obj;

            if (property.Name == DescriptorSapCallbackActionFlow_Prop_CallbackType)
            {
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Typed helpers that cast a concrete flow back to ICustomObject and forward to the general
        /// help-link lookups.
        /// </summary>
        private string GetHelpUrl(ISapCallbackActionFlow abstraction) => GetHelpUrl((ICustomObject)abstraction);
        private string GetHelpUrl(ISapCallbackActionFlow abstraction, string propertyName)
            => GetHelpUrlForProperties((ICustomObject)abstraction, propertyName);
        #endregion
    }

    #endregion
    #region Custom extensions Code

    #endregion
}
