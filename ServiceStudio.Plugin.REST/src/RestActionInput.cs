/*
 * Models an input parameter of a REST action whose REST-specific settings are read and written
 * through static properties of RestActionInputDescriptor, not fields on the class. Instances come
 * from a parent and a name, from the ModelAPI constructor with an optional key, from an undo
 * reader, or from the nested Kind when loading, merging or creating inside a parent. The loader
 * and merge paths build a bare object from its key alone, so its state is filled in afterwards.
 * The parent-based constructors bind RestActionInputDescriptor at construction. Kind returns that
 * same descriptor, the saved tag name and IRestActionInput as the interface type.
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
    /// <summary>
    /// An input parameter of a REST action; placement, original name, content type, default
    /// behaviour and sensitivity are kept as descriptor properties.
    /// </summary>
    internal sealed class RestActionInput : CustomActionInput, IRestActionInput
    {
        #region Constructors

        /// <summary>
        /// Used by the loader and merge paths before state is read.
        /// </summary>
        private RestActionInput(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Passes a null key on to the ModelAPI constructor, so both parent-based paths end in the
        /// same base call.
        /// </summary>
        public RestActionInput(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// The descriptor handed to the base fixes which custom properties this input stores, and
        /// it is the same one Kind.Descriptor returns and CreateInstanceInParent checks against.
        /// </summary>
        [ModelAPIConstructor]
        internal RestActionInput(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestActionInputDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds the input from an undo stream by handing the reader to the base class.
        /// </summary>
        public RestActionInput(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region IRestActionInput Members

        /// <summary>
        /// Explicit interface members keep these settings off the class's public surface; each
        /// getter and setter goes through a descriptor property keyed on this object, so the values
        /// are stored with the model.
        /// </summary>
        InputPlacement IRestActionInput.InputPlacement
        {
            get { return RestActionInputDescriptor.InputPlacementProperty.GetValue(this); }
            set { RestActionInputDescriptor.InputPlacementProperty.SetValue(this, value); }
        }

        string IRestActionInput.OriginalName
        {
            get { return RestActionInputDescriptor.OriginalNameProperty.GetValue(this); }
            set { RestActionInputDescriptor.OriginalNameProperty.SetValue(this, value); }
        }

        string IRestActionInput.ContentType
        {
            get { return RestActionInputDescriptor.ContentTypeProperty.GetValue(this); }
            set { RestActionInputDescriptor.ContentTypeProperty.SetValue(this, value); }
        }

        DefaultValueBehavior IRestActionInput.DefaultValueBehavior
        {
            get { return RestActionInputDescriptor.DefaultValueBehaviorProperty.GetValue(this); }
            set { RestActionInputDescriptor.DefaultValueBehaviorProperty.SetValue(this, value); }
        }

        /// <summary>
        /// The sensitivity flag is saved with the parameter; it belongs to the input, not to its
        /// data type.
        /// </summary>
        IsSensitive IRestActionInput.IsSensitive
        {
            get { return RestActionInputDescriptor.IsSensitiveProperty.GetValue(this); }
            set { RestActionInputDescriptor.IsSensitiveProperty.SetValue(this, value); }
        }

        #endregion
        #region Non-public Members

        /// <summary>
        /// Returning the shared Kind.Instance links this object to the Kind that loads, merges and
        /// creates RestActionInput objects.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        #endregion

        #region Kind Class

        public new class Kind : CustomActionInput.Kind
        {
            /// <summary>
            /// Single shared instance, returned by ConcreteKind for every RestActionInput.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            /// <summary>
            /// Loading and merging both start from the key only; the private constructor leaves the
            /// rest of the state to be filled in later.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestActionInput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestActionInput(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Only the input descriptor is accepted, so inputs and outputs cannot be swapped.
                if (customObjectDescriptor != CustomObjectDescriptor<RestActionInputDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                // Creates with a null key, exactly like the public two-argument constructor.
                return new RestActionInput(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                // Tag name written to saved models; it has to stay fixed for them to load.
                get { return "BridaNia.Plugin.REST.RestActionInput"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestActionInputDescriptor>.Instance; }
            }

            /// <summary>
            /// IRestActionInput is the interface type reported for objects of this kind.
            /// </summary>
            public override Type ConcreteInterfaceType
            {
                get { return typeof(IRestActionInput); }
            }
        }

        #endregion
    }
}
