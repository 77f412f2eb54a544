/*
 * Represents one input parameter of an SAP action, keeping its original name, description, type,
 * type length and decimal count as descriptor-backed values. Each explicit property passes this
 * object to a static property on SapActionInputDescriptor, so the class holds no fields of its
 * own. The nested SapActionInputKind builds instances for the model. Loading and merging use the
 * key-only constructor, while adding to a parent accepts only the SAP action input descriptor
 * singleton.
 */
using System;
using System.Text;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Undo;

internal sealed class CustomSapActionInput : CustomActionInput, ISapActionInput
{
    /// <summary>
    /// Used only by the kind's loader and merge factories: sets the key and a null descriptor, with
    /// no parent or name.
    /// </summary>
    private CustomSapActionInput(ObjectKey key)
        : base(key, (CustomObjectDescriptor)null)
    {
    }

    public CustomSapActionInput(AbstractObject parent, string name)
        : this(parent, null, name)
    {
    }

    /// <summary>
    /// Attaches the SapActionInputDescriptor singleton. CustomSapAction.CreateSapActionInput, the
    /// two-argument constructor and CreateInstanceInParent all build inputs through this
    /// constructor.
    /// </summary>
    [ModelAPIConstructor]
    internal CustomSapActionInput(AbstractObject parent, ObjectKey key, string name)
        : base(parent, key, name, CustomObjectDescriptor<SapActionInputDescriptor>.Instance)
    {
    }

    /// <summary>
    /// Used when the undo system rebuilds the input; no SAP-specific state is set here.
    /// </summary>
    public CustomSapActionInput(IUndoDeserializer deserializer)
        : base(deserializer)
    {
    }

    /// <summary>
    /// The three string properties and the two int? properties all read and write through
    /// SapActionInputDescriptor. Length and decimals are nullable, so null can be written to and
    /// read back from them.
    /// </summary>
    string ISapActionInput.OriginalName
    {
        get
        {
            return SapActionInputDescriptor.OriginalNameProperty.GetValue(this);
        }
        set
        {
            SapActionInputDescriptor.OriginalNameProperty.SetValue(this, value);
        }
    }
    string ISapActionInput.OriginalDescription
    {
        get
        {
            return SapActionInputDescriptor.OriginalDescriptionProperty.GetValue(this);
        }
        set
        {
            SapActionInputDescriptor.OriginalDescriptionProperty.SetValue(this, value);
        }
    }
    string ISapActionInput.OriginalType
    {
        get
        {
            return SapActionInputDescriptor.OriginalTypeProperty.GetValue(this);
        }
        set
        {
            SapActionInputDescriptor.OriginalTypeProperty.SetValue(this, value);
        }
    }
    int? ISapActionInput.OriginalTypeLength
    {
        get
        {
            return SapActionInputDescriptor.OriginalTypeLengthProperty.GetValue(this);
        }
        set
        {
            SapActionInputDescriptor.OriginalTypeLengthProperty.SetValue(this, value);
        }
    }
    int? ISapActionInput.OriginalTypeDecimals
    {
        get
        {
            return SapActionInputDescriptor.OriginalTypeDecimalsProperty.GetValue(this);
        }
        set
        {
            SapActionInputDescriptor.OriginalTypeDecimalsProperty.SetValue(this, value);
        }
    }

    /// <summary>
    /// Ties every instance to the single SapActionInputKind object.
    /// </summary>
    protected override AbstractObjectKind ConcreteKind
    {
        get
        {
            return SapActionInputKind.SharedInstance;
        }
    }

    public class SapActionInputKind : CustomActionInput.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new CustomSapActionInput(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new CustomSapActionInput(key);
        }

        /// <summary>
        /// Compares the descriptor by reference with the input descriptor singleton. Any other
        /// descriptor throws InvalidOperationException before an object is created.
        /// </summary>
        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SapActionInputDescriptor>.Instance))
            {
                throw new InvalidOperationException(StringLookup.GetString(1845));
            }
            return new CustomSapActionInput(parent, null, name);
        }

        protected override string ConcreteClassTagName
        {
            get
            {
                return StringLookup.GetString(1856);
            }
        }

        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapActionInputDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapActionInput);
            }
        }

        /// <summary>
        /// Shared kind returned by ConcreteKind; one object serves all inputs.
        /// </summary>
        public static readonly SapActionInputKind SharedInstance = new SapActionInputKind();
    }
}
