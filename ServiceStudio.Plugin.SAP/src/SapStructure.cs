/*
 * Defines the model object for an SAP structure, a CustomStructure tied to the
 * SapStructureDescriptor singleton and created under an SAP client by SapClient.CreateStructure. A
 * nested kind class acts as factory for load, merge and insertion, and ConcreteKind returns its
 * shared instance. The original name and ABAP structure type are held through descriptor
 * properties, not fields. Attributes are exposed as a cast, copied list of the base attributes.
 * Both attribute create paths build SapStructureAttribute, which keeps that cast valid.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Types;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Data;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Plugin.SAP.Enumerations;
using System.Collections.Generic;
using System.Linq;

internal sealed class SapStructure : CustomStructure, ISapStructure
{
    /// <summary>
    /// Factory for SapStructure objects; the loader and merge paths pass a key, and
    /// CreateInstanceInParent passes a parent and name.
    /// </summary>
    public class SapStructureKind : CustomStructure.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new SapStructure(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new SapStructure(key);
        }

        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            // Only the exact descriptor singleton is accepted; any other reference throws.
            if (customObjectDescriptor != CustomObjectDescriptor<SapStructureDescriptor>.Instance)
            {
                throw new InvalidOperationException("This function should only be used for SapStructure instances.");
            }
            return new SapStructure(parent, null, name);
        }
        protected override string ConcreteClassTagName { get { return "sapStructure"; } }
        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapStructureDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapStructure);
            }
        }

        public static readonly SapStructure.SapStructureKind Instance = new SapStructure.SapStructureKind();
    }

    /// <summary>
    /// Key-only constructor used solely by the kind's loader and merge methods.
    /// </summary>
    private SapStructure(ObjectKey key) : base(key, null)
    {
    }

    public SapStructure(AbstractObject parent, string name) : this(parent, null, name) { }

    [ModelAPIConstructor]
    internal SapStructure(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SapStructureDescriptor>.Instance) { }
    public SapStructure(IUndoDeserializer undoDeserializer) : base(undoDeserializer) { }

    /// <summary>
    /// Read and written through the descriptor's OriginalName property; the cast to
    /// Property&lt;string&gt; throws InvalidCastException if the property has another type.
    /// </summary>
    string ISapStructure.OriginalName
    {
        get
        {
            return ((Property<string>)SapStructureDescriptor.OriginalNameProperty).GetValue(this);
        }

        set
        {
            ((Property<string>)SapStructureDescriptor.OriginalNameProperty).SetValue(this, value);
        }
    }

    /// <summary>
    /// An enum-typed descriptor property accessed with the same GetValue and SetValue pattern.
    /// </summary>
    OriginalABAPStructureType ISapStructure.OriginalABAPStructureType
    {
        get
        {
            return ((Property<OriginalABAPStructureType>)SapStructureDescriptor.OriginalABAPStructureTypeProperty).GetValue(this);
        }

        set
        {
            ((Property<OriginalABAPStructureType>)SapStructureDescriptor.OriginalABAPStructureTypeProperty).SetValue(this, value);
        }
    }

    /// <summary>
    /// Casts every base IStructure attribute to ISapStructureAttribute and copies the result into a
    /// list, so a non-SAP attribute throws when this property is read.
    /// </summary>
    IEnumerable<ISapStructureAttribute> ISapStructure.Attributes
    {
        get { return Enumerable.ToList(Enumerable.Cast<ISapStructureAttribute>(((IStructure)this).Attributes)); }
    }

    /// <summary>
    /// The interface method and the protected override both create SapStructureAttribute, so every
    /// attribute created through this class fits the cast in Attributes.
    /// </summary>
    ISapStructureAttribute ISapStructure.CreateAttribute(string name, IKey key)
    {
        return new SapStructureAttribute(this, AbstractObject.ToObjectKey(key), name);
    }

    protected override IStructureAttribute CreateAttribute(string name, IKey key)
    {
        return new SapStructureAttribute(this, AbstractObject.ToObjectKey(key), name);
    }

    /// <summary>
    /// Returns the shared kind instance, so all SapStructure objects report the same kind.
    /// </summary>
    protected override AbstractObjectKind ConcreteKind { get { return SapStructureKind.Instance; } }
}
