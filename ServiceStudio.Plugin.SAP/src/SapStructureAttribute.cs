/*
 * Model object for one attribute of an SAP structure, built on CustomStructureAttribute. It adds
 * the attribute's original SAP name, description, type, length and decimals, each stored through a
 * SapStructureAttributeDescriptor property instead of a field. The nested
 * SapStructureAttributeKind creates instances: from a bare key when loading or merging, or under a
 * parent through CreateInstanceInParent, which accepts only this attribute's descriptor. The
 * remaining constructors cover creation by parent and name, the model API, and undo
 * deserialization.
 */
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;

internal sealed class SapStructureAttribute : CustomStructureAttribute, ISapStructureAttribute
{
    /// <summary>
    /// Private, and used only by SapStructureAttributeKind when it loads or merges an object by
    /// key.
    /// </summary>
    private SapStructureAttribute(ObjectKey objectKey)
        : base(objectKey, null)
    {
    }

    /// <summary>
    /// Delegates with a null ObjectKey to the constructor that binds
    /// SapStructureAttributeDescriptor.Instance.
    /// </summary>
    public SapStructureAttribute(AbstractObject parent, string name)
        : this(parent, null, name)
    {
    }

    [ModelAPIConstructor]
    internal SapStructureAttribute(AbstractObject parent, ObjectKey objectKey, string name)
        : base(parent, objectKey, name, SapStructureAttributeDescriptor.Instance)
    {
    }

    public SapStructureAttribute(IUndoDeserializer deserializer)
        : base(deserializer)
    {
    }

    /// <summary>
    /// The five original-value properties are explicit interface members, reachable only through
    /// ISapStructureAttribute. Each one reads or writes the matching descriptor property on this
    /// object.
    /// </summary>
    string ISapStructureAttribute.OriginalName
    {
        get
        {
            return SapStructureAttributeDescriptor.OriginalNameProperty.GetValue(this);
        }
        set
        {
            SapStructureAttributeDescriptor.OriginalNameProperty.SetValue(this, value);
        }
    }

    string ISapStructureAttribute.OriginalDescription
    {
        get
        {
            return SapStructureAttributeDescriptor.OriginalDescriptionProperty.GetValue(this);
        }
        set
        {
            SapStructureAttributeDescriptor.OriginalDescriptionProperty.SetValue(this, value);
        }
    }

    string ISapStructureAttribute.OriginalType
    {
        get
        {
            return SapStructureAttributeDescriptor.OriginalTypeProperty.GetValue(this);
        }
        set
        {
            SapStructureAttributeDescriptor.OriginalTypeProperty.SetValue(this, value);
        }
    }

    int? ISapStructureAttribute.OriginalTypeLength
    {
        get
        {
            // The descriptor value is cast to int? before it is returned.
            return (int?)SapStructureAttributeDescriptor.OriginalTypeLengthProperty.GetValue(this);
        }
        set
        {
            SapStructureAttributeDescriptor.OriginalTypeLengthProperty.SetValue(this, value);
        }
    }

    int? ISapStructureAttribute.OriginalTypeDecimals
    {
        get
        {
            return (int?)SapStructureAttributeDescriptor.OriginalTypeDecimalsProperty.GetValue(this);
        }
        set
        {
            SapStructureAttributeDescriptor.OriginalTypeDecimalsProperty.SetValue(this, value);
        }
    }

    /// <summary>
    /// Links every instance to the single shared SapStructureAttributeKind.
    /// </summary>
    protected override AbstractObjectKind ConcreteKind
    {
        get
        {
            return SapStructureAttributeKind.Instance;
        }
    }

    public class SapStructureAttributeKind : Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new SapStructureAttribute(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new SapStructureAttribute(key);
        }

        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            // Any descriptor other than SapStructureAttributeDescriptor.Instance throws
            // InvalidOperationException before an object is created.
            if (customObjectDescriptor != SapStructureAttributeDescriptor.Instance)
            {
                throw new InvalidOperationException(StringLookup.GetString(1340));
            }
            return new SapStructureAttribute(parent, null, name);
        }

        protected override string ConcreteClassTagName
        {
            get
            {
                return StringLookup.GetString(1355);
            }
        }

        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return SapStructureAttributeDescriptor.Instance;
            }
        }

        /// <summary>
        /// Objects of this kind are exposed as ISapStructureAttribute.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapStructureAttribute);
            }
        }

        public SapStructureAttributeKind()
        {
        }

        /// <summary>
        /// The shared instance returned by ConcreteKind.
        /// </summary>
        public static readonly SapStructureAttributeKind Instance = new SapStructureAttributeKind();
    }
}
