/*
 * Models one output parameter of an SAP action, with the same original name, description, type,
 * length and decimal settings as SapActionInput. Each property is stored by
 * SapActionOutputDescriptor through GetValue and SetValue on this object. SapAction and
 * SapCallbackActionFlow build these objects from both their public and their overridden
 * CreateOutputParameter methods, which lets their OutputParameters views cast every output to
 * ISapActionOutput. The nested Kind builds instances on load, merge or creation in a parent, and
 * accepts only the SapActionOutput descriptor.
 */
using BridaNia.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors;
using System;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.SAP
{
    public interface ISapActionOutput : IOutputParameter
    {
        String OriginalName { get; set; }
        String OriginalDescription { get; set; }
        String OriginalType { get; set; }
        int? OriginalTypeLength { get; set; }
        int? OriginalTypeDecimals { get; set; }
    }

    internal sealed class SapActionOutput : CustomActionOutput, ISapActionOutput
    {
        #region Constructor

        /// <summary>
        /// Used only by Kind for loading and merging, where the key already exists and no parent or
        /// name is passed.
        /// </summary>
        private SapActionOutput(ObjectKey key) : base(key, null)
        {
        }

        public SapActionOutput(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the object to the SapActionOutputDescriptor singleton, which holds the values of
        /// all five Original properties.
        /// </summary>
        [ModelAPIConstructor]
        internal SapActionOutput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SapActionOutputDescriptor>.Instance)
        {
        }

        public SapActionOutput(IUndoDeserializer reader) : base(reader) { }

        #endregion

        #region Properties

        /// <summary>
        /// Explicit implementation: these properties are visible only through an ISapActionOutput
        /// reference.
        /// </summary>
        String ISapActionOutput.OriginalName
        {
            get { return SapActionOutputDescriptor.OriginalNameProperty.GetValue(this); }
            set { SapActionOutputDescriptor.OriginalNameProperty.SetValue(this, value); }
        }

        String ISapActionOutput.OriginalDescription
        {
            get { return SapActionOutputDescriptor.OriginalDescriptionProperty.GetValue(this); }
            set { SapActionOutputDescriptor.OriginalDescriptionProperty.SetValue(this, value); }
        }

        String ISapActionOutput.OriginalType
        {
            get { return SapActionOutputDescriptor.OriginalTypeProperty.GetValue(this); }
            set { SapActionOutputDescriptor.OriginalTypeProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Nullable, so a missing length must be handled by callers; OriginalTypeDecimals behaves
        /// the same way.
        /// </summary>
        int? ISapActionOutput.OriginalTypeLength
        {
            get { return SapActionOutputDescriptor.OriginalTypeLengthProperty.GetValue(this); }
            set { SapActionOutputDescriptor.OriginalTypeLengthProperty.SetValue(this, value); }
        }

        int? ISapActionOutput.OriginalTypeDecimals
        {
            get { return SapActionOutputDescriptor.OriginalTypeDecimalsProperty.GetValue(this); }
            set { SapActionOutputDescriptor.OriginalTypeDecimalsProperty.SetValue(this, value); }
        }

        #endregion Properties

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomActionOutput.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SapActionOutput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SapActionOutput(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Example: passing the SapActionInput descriptor here throws
                // InvalidOperationException, so an output is never bound to an input's descriptor.
                if (customObjectDescriptor != CustomObjectDescriptor<SapActionOutputDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // No key is supplied here, unlike the loader and merge paths.
                return new SapActionOutput(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.SAP.SapActionOutput"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SapActionOutputDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(ISapActionOutput); }
            }

            /// <summary>
            /// Shared singleton returned by ConcreteKind for every SapActionOutput.
            /// </summary>
            public static readonly SapActionOutput.Kind Instance = new SapActionOutput.Kind();
        }
    }
}
