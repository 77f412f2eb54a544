/*
 * Represents one output parameter of an SAP action, storing the same original name, description,
 * type, length and decimals values as the input type, but through SapActionOutputDescriptor.
 * CustomSapAction creates these objects, and its OutputParameters cast depends on outputs being of
 * this type. The nested SapActionOutputKind builds key-only objects when loading or merging. It
 * builds full objects only when asked to add an output with the output descriptor singleton.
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

internal sealed class CustomSapActionOutput : CustomActionOutput, ISapActionOutput
{
    /// <summary>
    /// Only the kind's loader and merge factories call this: the object gets its key and a null
    /// descriptor, and no parent or name.
    /// </summary>
    private CustomSapActionOutput(ObjectKey key)
        : base(key, (CustomObjectDescriptor)null)
    {
    }

    public CustomSapActionOutput(AbstractObject parent, string name)
        : this(parent, null, name)
    {
    }

    /// <summary>
    /// Attaches the SapActionOutputDescriptor singleton. Both CreateOutputParameter methods on
    /// CustomSapAction and CreateInstanceInParent reach this constructor.
    /// </summary>
    [ModelAPIConstructor]
    internal CustomSapActionOutput(AbstractObject parent, ObjectKey key, string name)
        : base(parent, key, name, CustomObjectDescriptor<SapActionOutputDescriptor>.Instance)
    {
    }

    /// <summary>
    /// Rebuilds the output from an undo deserializer without setting any SAP-specific value here.
    /// </summary>
    public CustomSapActionOutput(IUndoDeserializer deserializer)
        : base(deserializer)
    {
    }

    /// <summary>
    /// Every explicit property below forwards to the matching static property on
    /// SapActionOutputDescriptor, passing this object as the owner.
    /// </summary>
    string ISapActionOutput.OriginalName
    {
        get
        {
            return SapActionOutputDescriptor.OriginalNameProperty.GetValue(this);
        }
        set
        {
            SapActionOutputDescriptor.OriginalNameProperty.SetValue(this, value);
        }
    }
    string ISapActionOutput.OriginalDescription
    {
        get
        {
            return SapActionOutputDescriptor.OriginalDescriptionProperty.GetValue(this);
        }
        set
        {
            SapActionOutputDescriptor.OriginalDescriptionProperty.SetValue(this, value);
        }
    }
    string ISapActionOutput.OriginalType
    {
        get
        {
            return SapActionOutputDescriptor.OriginalTypeProperty.GetValue(this);
        }
        set
        {
            SapActionOutputDescriptor.OriginalTypeProperty.SetValue(this, value);
        }
    }
    /// <summary>
    /// Typed int?, so a null length or decimal count can be stored and read back.
    /// </summary>
    int? ISapActionOutput.OriginalTypeLength
    {
        get
        {
            return SapActionOutputDescriptor.OriginalTypeLengthProperty.GetValue(this);
        }
        set
        {
            SapActionOutputDescriptor.OriginalTypeLengthProperty.SetValue(this, value);
        }
    }
    int? ISapActionOutput.OriginalTypeDecimals
    {
        get
        {
            return SapActionOutputDescriptor.OriginalTypeDecimalsProperty.GetValue(this);
        }
        set
        {
            SapActionOutputDescriptor.OriginalTypeDecimalsProperty.SetValue(this, value);
        }
    }

    /// <summary>
    /// Every output reports the single SapActionOutputKind object as its kind.
    /// </summary>
    protected override AbstractObjectKind ConcreteKind
    {
        get
        {
            return SapActionOutputKind.SharedInstance;
        }
    }

    public class SapActionOutputKind : CustomActionOutput.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new CustomSapActionOutput(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new CustomSapActionOutput(key);
        }

        /// <summary>
        /// Rejects any descriptor that is not the output descriptor singleton by reference,
        /// throwing InvalidOperationException with a message looked up by number.
        /// </summary>
        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SapActionOutputDescriptor>.Instance))
            {
                throw new InvalidOperationException(StringLookup.GetString(1895));
            }
            return new CustomSapActionOutput(parent, null, name);
        }

        protected override string ConcreteClassTagName
        {
            get
            {
                return StringLookup.GetString(1202);
            }
        }

        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapActionOutputDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapActionOutput);
            }
        }

        /// <summary>
        /// Kind object returned by ConcreteKind for all outputs.
        /// </summary>
        public static readonly SapActionOutputKind SharedInstance = new SapActionOutputKind();
    }
}
