/*
 * Models a REST service action and exposes it through the IRestServiceAction interface. The nested
 * Kind singleton builds instances during loading, merging and creation under a parent, and it
 * accepts only the REST action descriptor. URL, URLPath and HTTPMethod have no backing fields:
 * they are read and written through static properties on RestServiceActionDescriptor. The
 * interface's factory methods and the base-class factory overrides both create REST-specific
 * parameter objects, and the interface's parameter views cast the inherited lists to those types.
 * Model-feature reporting adds PATCH and hyphenated-path usages to the ones the base class
 * reports.
 */
using BridaNia.Model.Logic.Integrations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.RESTService.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.RESTService {

    #region Internal

    /// <summary>
    /// The new members hide the inherited ones so that callers get REST-typed parameter collections
    /// and factories.
    /// </summary>
    public interface IRestServiceAction : ICustomActionFlow, IExposedAction
    {
        new string Name { get; }
        String URL { get; set; }
        String URLPath { get; set; }
        HTTPMethod HTTPMethod { get; set; }
        new IEnumerable<IRestServiceActionInput> InputParameters { get; }
        IRestServiceActionInput CreateInputParameter(String name, BridaNia.Model.IKey key = null);
        new IEnumerable<IRestServiceActionOutput> OutputParameters { get; }
        IRestServiceActionOutput CreateOutputParameter(String name, BridaNia.Model.IKey key = null);
    }

    internal sealed class RestServiceAction : CustomActionFlow, IRestServiceAction
    {

        #region Kind

        public class Kind: CustomActionFlow.Kind
        {
            /// <summary>
            /// This single instance is the one that ConcreteKind returns for every
            /// RestServiceAction.
            /// </summary>
            public static readonly RestServiceAction.Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new RestServiceAction(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new RestServiceAction(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, String name, CustomObjectDescriptor customObjectDescriptor) {
                // The check compares the passed descriptor against the singleton instance, so any
                // other descriptor throws before an object is built.
                if (customObjectDescriptor != CustomObjectDescriptor<RestServiceActionDescriptor>.Instance) {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new RestServiceAction(parent, null, name);
            }

            protected override String ConcreteClassTagName { get { return "BridaNia.Plugin.RESTService.RestServiceAction"; } }
            public override CustomObjectDescriptor Descriptor { get { return CustomObjectDescriptor<RestServiceActionDescriptor>.Instance; } }
            public override Type ConcreteInterfaceType { get { return typeof(IRestServiceAction); } }
        }

        #endregion

        #region ModelAPI

        /// <summary>
        /// Loader and merge construction passes a null second argument to the base constructor.
        /// </summary>
        private RestServiceAction(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) { }

        public RestServiceAction(AbstractObject parent, String name) : this(parent, null, name) { }

        /// <summary>
        /// The key may be null, as it is when CreateInstanceInParent uses this constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal RestServiceAction(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, String name) : base(parent, key, name,
            CustomObjectDescriptor<RestServiceActionDescriptor>.Instance ) { }

        #endregion

        #region Undo/Deserialization constructors

        public RestServiceAction(Undo.IUndoDeserializer reader) : base(reader) {}

        #endregion

        #region Properties

        /// <summary>
        /// These are explicit interface implementations, so they can be reached only through an
        /// IRestServiceAction reference, which is why other members cast this first.
        /// </summary>
        String IRestServiceAction.URL {
            get { return RestServiceActionDescriptor.URLProperty.GetValue(this); }
            set { RestServiceActionDescriptor.URLProperty.SetValue(this, value); }
        }

        String IRestServiceAction.URLPath {
            get { return RestServiceActionDescriptor.URLPathProperty.GetValue(this); }
            set { RestServiceActionDescriptor.URLPathProperty.SetValue(this, value); }
        }

        HTTPMethod IRestServiceAction.HTTPMethod
        {
            get { return RestServiceActionDescriptor.HTTPMethodProperty.GetValue(this); }
            set { RestServiceActionDescriptor.HTTPMethodProperty.SetValue(this, value); }
        }

        /// <summary>
        /// A path such as "orders-list" reports RestURLPathWithHyphens against URLPath. A null or
        /// empty path is skipped before Contains is called.
        /// </summary>
        void ExtraAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Property> addUsage)
        {
            var urlPath = ((IRestServiceAction)this).URLPath;
            if( !urlPath.IsNullOrEmpty() && urlPath.Contains("-"))
                addUsage( ModelFeatures.RestURLPathWithHyphens, RestServiceActionDescriptor.URLPathProperty );
        }

        protected override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Property> addUsage)
        {
            // Base usages are added first and the two REST checks run independently, so one action
            // can report both PATCH and hyphenated-path usage.
            base.AddModelFeaturesUsages(addUsage);

            if( ((IRestServiceAction)this).HTTPMethod == HTTPMethod.PATCH )
                addUsage( ModelFeatures.PATCHMethod, RestServiceActionDescriptor.HTTPMethodProperty );

            ExtraAddModelFeaturesUsages(addUsage);
        }

        #endregion

        #region Input Parameters

        /// <summary>
        /// The list is a snapshot. Cast throws InvalidCastException if any inherited input is not
        /// an IRestServiceActionInput, so both input factories must keep creating
        /// RestServiceActionInput.
        /// </summary>
        IEnumerable<IRestServiceActionInput> IRestServiceAction.InputParameters { get { return ((BridaNia.Model.Logic.IAction)this).InputParameters.Cast<IRestServiceActionInput>().ToList(); } }
        IRestServiceActionInput IRestServiceAction.CreateInputParameter(string name, BridaNia.Model.IKey key) {
            return new RestServiceActionInput(this, ToObjectKey(key), name);
        }
        /// <summary>
        /// Base-class code creates inputs through this override, and it must produce the same type
        /// as the interface factory above.
        /// </summary>
        protected override BridaNia.Model.IInputParameter CreateInputParameter(string name, BridaNia.Model.IKey key) {
            return new RestServiceActionInput(this, ToObjectKey(key), name);
        }

        #endregion

        #region Output Parameters

        /// <summary>
        /// This mirrors the input view: Cast fails unless every output comes from one of the two
        /// output factories below.
        /// </summary>
        IEnumerable<IRestServiceActionOutput> IRestServiceAction.OutputParameters { get { return ((BridaNia.Model.Logic.IAction)this).OutputParameters.Cast<IRestServiceActionOutput>().ToList(); } }
        IRestServiceActionOutput IRestServiceAction.CreateOutputParameter(string name, BridaNia.Model.IKey key) {
            return new RestServiceActionOutput(this, ToObjectKey(key), name);
        }
        protected override BridaNia.Model.IOutputParameter CreateOutputParameter(string name, BridaNia.Model.IKey key) {
            return new RestServiceActionOutput(this, ToObjectKey(key), name);
        }

        #endregion

        /// <summary>
        /// This ties each instance to the Kind singleton and its descriptor, tag name and interface
        /// type.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind { get { return Kind.Instance; } }
    }
    #endregion
}
