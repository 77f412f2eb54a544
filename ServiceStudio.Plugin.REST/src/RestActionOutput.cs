/*
 * Implements an output parameter of a REST consume action. Its placement, original name and
 * sensitivity are read and written through RestActionOutputDescriptor property objects, not stored
 * in fields. The nested Kind creates instances for the loader, for merges and for creation under a
 * parent, and rejects any other descriptor. The same pattern is used by RestAction, which creates
 * these outputs.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using System;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.REST.Enumerations;
using BridaNia.Model.Logic.Integrations;
using BridaNia.MetaModel;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestActionOutput : CustomActionOutput, IRestActionOutput
    {
        #region Constructors

        /// <summary>
        /// Key-only constructor reached only from Kind when loading or merging; it passes null as
        /// the second base argument.
        /// </summary>
        private RestActionOutput(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Passes a null key to the constructor below.
        /// </summary>
        public RestActionOutput(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Attaches the RestActionOutputDescriptor instance that Kind.CreateInstanceInParent
        /// requires.
        /// </summary>
        [ModelAPIConstructor]
        internal RestActionOutput(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestActionOutputDescriptor>.Instance)
        {
        }

        public RestActionOutput(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region IRestActionOutput Members

        /// <summary>
        /// Stored through the descriptor property for this object; nothing is cached on the
        /// instance.
        /// </summary>
        OutputPlacement IRestActionOutput.OutputPlacement
        {
            get { return RestActionOutputDescriptor.OutputPlacementProperty.GetValue(this); }
            set { RestActionOutputDescriptor.OutputPlacementProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Read and written through the descriptor like the other members, so it is kept separately
        /// from the parameter's own name.
        /// </summary>
        string IRestActionOutput.OriginalName
        {
            get { return RestActionOutputDescriptor.OriginalNameProperty.GetValue(this); }
            set { RestActionOutputDescriptor.OriginalNameProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Also descriptor-backed, using the IsSensitive enumeration type.
        /// </summary>
        IsSensitive IRestActionOutput.IsSensitive
        {
            get { return RestActionOutputDescriptor.IsSensitiveProperty.GetValue(this); }
            set { RestActionOutputDescriptor.IsSensitiveProperty.SetValue(this, value); }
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
        /// Hides the base Kind. The shared Instance is what ConcreteKind returns for every output.
        /// </summary>
        public new class Kind : CustomActionOutput.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestActionOutput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestActionOutput(key);
            }

            /// <summary>
            /// Throws InvalidOperationException unless given the RestActionOutputDescriptor
            /// instance. Otherwise it creates the output with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestActionOutputDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new RestActionOutput(parent, null, name);
            }

            /// <summary>
            /// The tag name that identifies this concrete class.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.REST.RestActionOutput"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestActionOutputDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(IRestActionOutput); }
            }
        }

        #endregion
    }    
}
