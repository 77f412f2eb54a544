/*
 * Implements the REST consume action node. Every IRestAction property is stored through a
 * RestActionDescriptor property object rather than in fields. Input and output parameters are
 * created as RestActionInput and RestActionOutput, and the list views cast the inherited parameter
 * collections back to those types. When the request format is multipart, the action reports a
 * usage of the MultipartFormat model feature. The nested Kind builds instances for loading,
 * merging and creation in a parent, and identifies the class by its tag name.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Undo;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;
using Assert = System.Diagnostics.Debug;
using BridaNia.Model.Logic;
using ServiceStudio.Plugin.REST.Enumerations;
using BridaNia.Model.Logic.Integrations;
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestAction : CustomAction, IRestAction
    {
        #region Constructors

        /// <summary>
        /// Only Kind.CreateInstanceFromLoader and CreateInstanceOnMerge call this key-only
        /// constructor; it passes null as the second base argument.
        /// </summary>
        private RestAction(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Passes a null key to the constructor below, so key handling is left to the base class.
        /// </summary>
        public RestAction(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Binds the object to the RestActionDescriptor instance, the same one
        /// Kind.CreateInstanceInParent checks for.
        /// </summary>
        [ModelAPIConstructor]
        internal RestAction(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestActionDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds the action from undo data through the base deserializing constructor.
        /// </summary>
        public RestAction(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region IRestAction Members

        /// <summary>
        /// Like every IRestAction property here, this reads and writes through the descriptor
        /// property for this object, so values are kept by the descriptor mechanism, not by
        /// RestAction fields.
        /// </summary>
        string IRestAction.URLPath
        {
            get { return RestActionDescriptor.URLPathProperty.GetValue(this); }
            set { RestActionDescriptor.URLPathProperty.SetValue(this, value); }
        }

        HTTPMethod IRestAction.HTTPMethod
        {
            get { return RestActionDescriptor.HTTPMethodProperty.GetValue(this); }
            set { RestActionDescriptor.HTTPMethodProperty.SetValue(this, value); }
        }
        RequestFormat IRestAction.RequestFormat
        {
            get { return RestActionDescriptor.RequestFormatProperty.GetValue(this); }
            set { RestActionDescriptor.RequestFormatProperty.SetValue(this, value); }
        }

        ResponseFormat IRestAction.ResponseFormat
        {
            get { return RestActionDescriptor.ResponseFormatProperty.GetValue(this); }
            set { RestActionDescriptor.ResponseFormatProperty.SetValue(this, value); }
        }

        /// <summary>
        /// A null timeout is passed through unchanged in both directions.
        /// </summary>
        int? IRestAction.TimeoutinSeconds
        {
            get { return RestActionDescriptor.TimeoutinSecondsProperty.GetValue(this); }
            set { RestActionDescriptor.TimeoutinSecondsProperty.SetValue(this, value); }
        }

        string IRestAction.SampleRequest
        {
            get { return RestActionDescriptor.SampleRequestProperty.GetValue(this); }
            set { RestActionDescriptor.SampleRequestProperty.SetValue(this, value); }
        }
        
        string IRestAction.SampleResponse
        {
            get { return RestActionDescriptor.SampleResponseProperty.GetValue(this); }
            set { RestActionDescriptor.SampleResponseProperty.SetValue(this, value); }
        }

        string IRestAction.DateFormats
        {
            get { return RestActionDescriptor.DateFormatsProperty.GetValue(this); }
            set { RestActionDescriptor.DateFormatsProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Base usages are added first. MultipartFormat is then reported against
        /// RequestFormatProperty only when the request format equals MultipartFormat; any other
        /// format adds nothing here.
        /// </summary>
        protected override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Property> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);
            if (((IRestAction)this).RequestFormat == RequestFormat.MultipartFormat)
                addUsage(ModelFeatures.MultipartFormat, RestActionDescriptor.RequestFormatProperty);
        }

        /// <summary>
        /// Casts each inherited input to IRestActionInput and returns a new list. Cast throws
        /// InvalidCastException at ToList if any input is of another type.
        /// </summary>
        IEnumerable<IRestActionInput> IRestAction.InputParameters
        {
            get { return ((IConsumedAction)this).InputParameters.Cast<IRestActionInput>().ToList(); }
        }

        /// <summary>
        /// Creates the same concrete type as the protected override below, so inputs made through
        /// either path pass the cast in InputParameters.
        /// </summary>
        IRestActionInput IRestAction.CreateInputParameter(string name, IKey key)
        {
            return new RestActionInput(this, ToObjectKey(key), name);
        }

        protected override BridaNia.Model.IInputParameter CreateInputParameter(string name, IKey key)
        {
            return new RestActionInput(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Returns a new list on each read, so later parameter changes do not show up in a list
        /// already obtained.
        /// </summary>
        IEnumerable<IRestActionOutput> IRestAction.OutputParameters
        {
            get { return ((IConsumedAction)this).OutputParameters.Cast<IRestActionOutput>().ToList(); }
        }

        IRestActionOutput IRestAction.CreateOutputParameter(string name, IKey key)
        {
            return new RestActionOutput(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Keeps inherited creation paths producing RestActionOutput, matching the cast in
        /// OutputParameters.
        /// </summary>
        protected override IOutputParameter CreateOutputParameter(string name, IKey key)
        {
            return new RestActionOutput(this, ToObjectKey(key), name);
        }

        #endregion
        #region Non-public Members

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        #endregion

        #region Kind Class

        /// <summary>
        /// Hides the base Kind with a REST-specific factory. The single Instance is what
        /// ConcreteKind returns.
        /// </summary>
        public new class Kind : CustomAction.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestAction(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestAction(key);
            }

            /// <summary>
            /// Rejects any descriptor other than the RestActionDescriptor instance with
            /// InvalidOperationException. Otherwise it creates the action with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestActionDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new RestAction(parent, null, name);
            }

            /// <summary>
            /// The tag name that identifies this concrete class.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.REST.RestAction"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestActionDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(IRestAction); }
            }
        }

        #endregion
    }
}
