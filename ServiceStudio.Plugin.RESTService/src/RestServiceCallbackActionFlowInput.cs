/*
 * Defines the input parameter of a REST API callback action flow, in two parts: a descriptor that
 * supplies its properties, editor behavior and placement rule, and a model class whose singleton
 * Kind builds instances. Instances are built when loading, when merging, or when created under a
 * parent. The parent path accepts only this descriptor's singleton instance. IsAllowedIn admits
 * the input only into a callback flow of type OnRequest or OnResponse that has no inputs yet. The
 * descriptor and the Kind both report IRestServiceCallbackActionFlowInput as the interface type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.Undo;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.RESTService
{
    /// <summary>
    /// Descriptor for the input parameter, tied by its generic arguments to
    /// RestServiceCallbackActionFlowDescriptor as the owning flow's descriptor; HasAddCommand is
    /// false, so the attribute offers no add command for it.
    /// </summary>
    [CustomObject("{32A81134-0E8C-49F4-BEC8-7FEE71C1CC44}")]
    [CustomServiceStudioObject(DisplayName = "Input Parameter", Description = "Input parameter of an exposed REST API Callback action (OnRequest or OnResponse).", HasAddCommand = false)]
    internal sealed class RestServiceCallbackActionFlowInputDescriptor : CustomActionInputDescriptor<RestServiceCallbackActionFlowInputDescriptor, RestServiceCallbackActionFlowDescriptor>
    {
        /// <summary>
        /// Property names come from nameof on the interface members, so they match the switch cases
        /// in OnPropertyUpdate and ValidateProperty; renaming the interface member renames the
        /// property too.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty(nameof(IRestServiceCallbackActionFlowInput.IsMandatory), "", true, null);
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty(nameof(IRestServiceCallbackActionFlowInput.DefaultValue), "Advanced", true, null);

        /// <summary>
        /// Yields IsMandatory first and then DefaultValue, so the sequence always has exactly these
        /// two entries in that order.
        /// </summary>
        protected override sealed IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
        }

        /// <summary>
        /// Returns before the cast while the object is not yet initialized, so updates during
        /// construction never reach the switch; after that, the cast throws InvalidCastException
        /// for an object that does not implement the interface, and every branch then breaks
        /// without acting.
        /// </summary>
        public override sealed void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;
            var actionInput = (IRestServiceCallbackActionFlowInput)obj;
            switch (property.Name)
            {
                case nameof(IRestServiceCallbackActionFlowInput.IsMandatory):
                    break;
                case nameof(IRestServiceCallbackActionFlowInput.DefaultValue):
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike OnPropertyUpdate there is no initialization check, so the cast runs for every
        /// call; each branch breaks and no validation message is created.
        /// </summary>
        public override sealed void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var actionInput = (IRestServiceCallbackActionFlowInput)obj;
            switch (property.Name)
            {
                case nameof(IRestServiceCallbackActionFlowInput.IsMandatory):
                    break;
                case nameof(IRestServiceCallbackActionFlowInput.DefaultValue):
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Casting to the base type does not bypass virtual dispatch, so this wrapper still ends in
        /// the override below that returns a fixed string.
        /// </summary>
        string GetHelpUrl(IRestServiceCallbackActionFlowInput obj) => ((CustomObjectDescriptor)this).GetHelpUrl((ICustomObject)obj);

        string GetHelpUrlForProperties(IRestServiceCallbackActionFlowInput obj, string propertyName) => ((CustomObjectDescriptor)this).GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackActionFlowInput);
        public override Type ConcreteClassType => typeof(RestServiceCallbackActionFlowInput);

        /// <summary>
        /// Reads the tree tab from the model class's Kind singleton, so the descriptor and the
        /// object share one tab setting.
        /// </summary>
        public override string GetESpaceTab() => (RestServiceCallbackActionFlowInput.Kind.Instance as AbstractObjectKind).ESpaceTreeTab;

        /// <summary>
        /// Reports read-only for every object, whatever obj is.
        /// </summary>
        public override bool IsReadOnly(ICustomObject obj) => true;

        /// <summary>
        /// When the target's properties cannot be read the answer is permissive (true), so a caller
        /// must pass canReadTargetProperties to get the real check.
        /// </summary>
        public override bool IsAllowedIn(PluginAPI.Model.IModelObject target, bool canReadTargetProperties)
        {
            if (!canReadTargetProperties)
                return true;

            // Example: a custom action flow whose callback type is OnRequest and that has zero
            // inputs returns true; once one input exists Count() is 1 and the result becomes
            // false, so such a flow gets at most one input through this check. Any other target,
            // or another callback type, falls through to false.
            if (target is PluginAPI.Model.Integration.ICustomActionFlow actionFlow)
            {
                var callbackType = RestServiceCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(actionFlow);
                if ((callbackType == CallbackType.OnRequest || callbackType == CallbackType.OnResponse)
                    && actionFlow.InputParameters.Count() == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Fixed minimum version for this object type, returned as a new Version on each call.
        /// </summary>
        public override Version GetMinimumRequiredVersion() => new Version(9, 0, 1, 35);

        public override string GetHelpUrl(ICustomObject obj) => "30062";
    }

    /// <summary>
    /// Model object for the input parameter; all of its behavior comes from CustomActionInput plus
    /// the descriptor wired in through the constructors and the Kind.
    /// </summary>
    internal sealed class RestServiceCallbackActionFlowInput : CustomActionInput, IRestServiceCallbackActionFlowInput
    {
        /// <summary>
        /// Key-only constructor used by the Kind's loader and merge factories; it passes null as
        /// the base's second argument instead of this descriptor.
        /// </summary>
        RestServiceCallbackActionFlowInput(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Chains with a null key, so the base decides the key for a new object.
        /// </summary>
        public RestServiceCallbackActionFlowInput(AbstractObject parent, string name)
            : this(parent, null, name) { }

        [ModelAPIConstructor]
        internal RestServiceCallbackActionFlowInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestServiceCallbackActionFlowInputDescriptor>.Instance) { }

        /// <summary>
        /// Rebuilds the object from undo data.
        /// </summary>
        public RestServiceCallbackActionFlowInput(IUndoDeserializer reader) : base(reader) { }

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        /// <summary>
        /// Singleton factory; Instance is the only Kind object this class creates, and ConcreteKind
        /// returns it.
        /// </summary>
        public new class Kind : CustomActionInput.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new RestServiceCallbackActionFlowInput(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new RestServiceCallbackActionFlowInput(key);

            /// <summary>
            /// The descriptor check compares references, so only the exact singleton passes; any
            /// other descriptor, including null, throws InvalidOperationException before an object
            /// is built.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestServiceCallbackActionFlowInputDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new RestServiceCallbackActionFlowInput(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestServiceCallbackActionFlowInput";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestServiceCallbackActionFlowInputDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackActionFlowInput);
        }
    }
}
