/*
 * Defines the output parameter of a REST API callback action flow, in the same two-part form as
 * the input. A descriptor gives its editor behavior and placement rule, and a model class has a
 * singleton Kind whose factories build instances for loading, merging and creation under a parent.
 * The descriptor declares no base properties of its own. IsAllowedIn admits at most one output
 * into an OnRequest or OnResponse callback flow.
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
    /// Descriptor for the output parameter, owned through its generic argument by
    /// RestServiceCallbackActionFlowDescriptor; HasAddCommand is false, so the attribute offers no
    /// add command for it.
    /// </summary>
    [CustomObject("{6F5D6767-B515-4D0D-904E-542F8B59E475}")]
    [CustomServiceStudioObject(DisplayName = "Output Parameter", Description = "Output parameter of an exposed REST API Callback action (OnRequest or OnResponse).", HasAddCommand = false)]
    internal sealed class RestServiceCallbackActionFlowOutputDescriptor : CustomActionOutputDescriptor<RestServiceCallbackActionFlowOutputDescriptor, RestServiceCallbackActionFlowDescriptor>
    {
        /// <summary>
        /// yield break makes this an empty sequence, so only properties supplied by the base
        /// classes appear.
        /// </summary>
        protected override sealed IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield break;
        }

        /// <summary>
        /// Uninitialized objects return before the cast; otherwise the cast throws
        /// InvalidCastException for the wrong type, and the switch has only a default branch, so no
        /// update has any effect here.
        /// </summary>
        public override sealed void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;
            var actionOutput = (IRestServiceCallbackActionFlowOutput)obj;
            switch (property.Name)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the cast on every call, with no initialization check, and adds no validation
        /// message for any property.
        /// </summary>
        public override sealed void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var actionOutput = (IRestServiceCallbackActionFlowOutput)obj;
            switch (property.Name)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Virtual dispatch still applies through the base-type cast, so this ends in the override
        /// that returns a fixed string.
        /// </summary>
        string GetHelpUrl(IRestServiceCallbackActionFlowOutput obj) => ((CustomObjectDescriptor)this).GetHelpUrl((ICustomObject)obj);

        string GetHelpUrlForProperties(IRestServiceCallbackActionFlowOutput obj, string propertyName) => ((CustomObjectDescriptor)this).GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackActionFlowOutput);
        public override Type ConcreteClassType => typeof(RestServiceCallbackActionFlowOutput);

        /// <summary>
        /// Uses the Kind singleton's tree tab, keeping the descriptor and the object on the same
        /// tab.
        /// </summary>
        public override string GetESpaceTab() => (RestServiceCallbackActionFlowOutput.Kind.Instance as AbstractObjectKind).ESpaceTreeTab;

        /// <summary>
        /// Read-only is reported for every object.
        /// </summary>
        public override bool IsReadOnly(ICustomObject obj) => true;

        /// <summary>
        /// Returns true without looking at the target when its properties cannot be read.
        /// </summary>
        public override bool IsAllowedIn(PluginAPI.Model.IModelObject target, bool canReadTargetProperties)
        {
            if (!canReadTargetProperties)
                return true;

            // Only a custom action flow with callback type OnRequest or OnResponse and no outputs
            // qualifies. Example: an OnResponse flow with zero outputs returns true; after one
            // output is added the count is 1, so the result is false.
            if (target is PluginAPI.Model.Integration.ICustomActionFlow actionFlow)
            {
                var callbackType = RestServiceCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(actionFlow);
                if ((callbackType == CallbackType.OnRequest || callbackType == CallbackType.OnResponse) && actionFlow.OutputParameters.Count() == 0)
                    return true;
            }

            return false;
        }

        public override Version GetMinimumRequiredVersion() => new Version(9, 0, 1, 35);

        public override string GetHelpUrl(ICustomObject obj) => "30063";
    }


    /// <summary>
    /// Model object for the output parameter, built on CustomActionOutput and tied to its
    /// descriptor through the constructors and the Kind.
    /// </summary>
    internal sealed class RestServiceCallbackActionFlowOutput : CustomActionOutput, IRestServiceCallbackActionFlowOutput
    {
        /// <summary>
        /// Used by the loader and merge factories; the base receives the key and null.
        /// </summary>
        RestServiceCallbackActionFlowOutput(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Passes a null key down to the annotated constructor.
        /// </summary>
        public RestServiceCallbackActionFlowOutput(AbstractObject parent, string name)
            : this(parent, null, name) { }

        [ModelAPIConstructor]
        internal RestServiceCallbackActionFlowOutput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestServiceCallbackActionFlowOutputDescriptor>.Instance) { }

        public RestServiceCallbackActionFlowOutput(IUndoDeserializer reader) : base(reader) { }

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        /// <summary>
        /// Singleton factory whose Instance is returned by ConcreteKind.
        /// </summary>
        public new class Kind : CustomActionOutput.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new RestServiceCallbackActionFlowOutput(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new RestServiceCallbackActionFlowOutput(key);

            /// <summary>
            /// The reference check against the singleton descriptor rejects every other descriptor,
            /// null included, with InvalidOperationException.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestServiceCallbackActionFlowOutputDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new RestServiceCallbackActionFlowOutput(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestServiceCallbackActionFlowOutput";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestServiceCallbackActionFlowOutputDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackActionFlowOutput);
        }
    }
}
