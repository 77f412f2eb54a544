/*
 * Models one input parameter of an SAP action, carrying an original name, description and type
 * together with that type's length and decimal count. Every property is stored by
 * SapActionInputDescriptor and reached through GetValue and SetValue on this object rather than
 * through a field. SapAction and SapCallbackActionFlow create these objects through their
 * CreateSapActionInput methods and pass themselves as parent. The nested Kind builds instances
 * when loading, merging or adding to a parent, and accepts only the SapActionInput descriptor.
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
    public interface ISapActionInput : IInputParameter
    {
        String OriginalName { get; set; }
        String OriginalDescription { get; set; }
        String OriginalType { get; set; }
        int? OriginalTypeLength { get; set; }
        int? OriginalTypeDecimals { get; set; }
    }

    internal sealed class SapActionInput : CustomActionInput, ISapActionInput
    {
        #region Constructor

        /// <summary>
        /// Used only by Kind for loading and merging, where the object's key already exists and no
        /// parent or name is passed.
        /// </summary>
        private SapActionInput(ObjectKey key) : base(key, null)
        {
        }

        public SapActionInput(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the object to the SapActionInputDescriptor singleton; all five Original properties
        /// read and write through it.
        /// </summary>
        [ModelAPIConstructor]
        internal SapActionInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SapActionInputDescriptor>.Instance)
        {
        }

        public SapActionInput(IUndoDeserializer reader) : base(reader) { }

        #endregion

        #region Properties

        /// <summary>
        /// Explicit implementation: callers need an ISapActionInput reference to read or set these
        /// properties.
        /// </summary>
        String ISapActionInput.OriginalName
        {
            get { return SapActionInputDescriptor.OriginalNameProperty.GetValue(this); }
            set { SapActionInputDescriptor.OriginalNameProperty.SetValue(this, value); }
        }

        String ISapActionInput.OriginalDescription
        {
            get { return SapActionInputDescriptor.OriginalDescriptionProperty.GetValue(this); }
            set { SapActionInputDescriptor.OriginalDescriptionProperty.SetValue(this, value); }
        }

        String ISapActionInput.OriginalType
        {
            get { return SapActionInputDescriptor.OriginalTypeProperty.GetValue(this); }
            set { SapActionInputDescriptor.OriginalTypeProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Nullable, so callers must handle a missing length as well as a number; the same holds
        /// for OriginalTypeDecimals.
        /// </summary>
        int? ISapActionInput.OriginalTypeLength
        {
            get { return SapActionInputDescriptor.OriginalTypeLengthProperty.GetValue(this); }
            set { SapActionInputDescriptor.OriginalTypeLengthProperty.SetValue(this, value); }
        }

        int? ISapActionInput.OriginalTypeDecimals
        {
            get { return SapActionInputDescriptor.OriginalTypeDecimalsProperty.GetValue(this); }
            set { SapActionInputDescriptor.OriginalTypeDecimalsProperty.SetValue(this, value); }
        }

        #endregion Properties

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomActionInput.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SapActionInput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SapActionInput(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Example: passing the SapActionOutput descriptor here throws
                // InvalidOperationException instead of creating an input with the wrong
                // descriptor.
                if (customObjectDescriptor != CustomObjectDescriptor<SapActionInputDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // The key is left null on this path; only the loader and merge paths supply one.
                return new SapActionInput(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.SAP.SapActionInput"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SapActionInputDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(ISapActionInput); }
            }

            /// <summary>
            /// Shared singleton returned by ConcreteKind for every SapActionInput.
            /// </summary>
            public static readonly SapActionInput.Kind Instance = new SapActionInput.Kind();
        }
    }
}
