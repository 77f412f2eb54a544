/*
 * Declares the serialization part of an abstract output parameter whose type is an
 * AbstractSerializableType. It holds static descriptors and metadata for its Type and
 * PreviousTypeValue properties, plus their backing fields. It also adds the Type object to
 * whatever the base class reports as additional serializable properties. The nested scope cache
 * and scope entry classes derive from the output-parameter versions and only retype Owner to this
 * class, and the cache adds no entries beyond the base ones.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;
    using C5;
    
    using ServiceStudio;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ModelMetadata = BridaNia.Model.IMetadata;
    using ObjectKeys = BridaNia.ObjectKeys;

    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class Variables {
        #region AbstractSerializableOutputParameter
        [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
        public abstract partial class AbstractSerializableOutputParameter: AbstractOutputParameter {
            
            #region Property: Type

            /// <summary>
            /// Created in the static constructor (AbstractSerializableOutputParameter.cs), after the
            /// type metadata it reads.
            /// </summary>
            public static readonly TypePropertyDescriptor<AbstractSerializableOutputParameter, AbstractSerializableType> TypePropertyDescriptor;

            /// <summary>
            /// Registered under "Type" for both name arguments; the boolean flags are positional,
            /// so their meaning follows the PropertyMetadata constructor's parameter order.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Backing store for the Type property; protected, so subclasses and the other partial
            /// parts of this class can reach it.
            /// </summary>
            protected AbstractSerializableType _type;
            #endregion
            
            #region Property: PreviousTypeValue

            /// <summary>
            /// Created in the static constructor, tied to TypePropertyDescriptor; PreviousValue
            /// descriptors are not written out with the element.
            /// </summary>
            public static readonly PreviousValuePropertyDescriptor<AbstractSerializableOutputParameter> PreviousTypeValuePropertyDescriptor;

            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "PreviousTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Backing store for PreviousTypeValue, whose PreviousName is what
            /// Get_PreviousTypeValue_Names reports.
            /// </summary>
            protected PreviousValue _previousTypeValue;

            [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Requested by productivity. Should be fixed in Linked Entities.")]
            public IEnumerable<String> Get_PreviousTypeValue_Names() {
                // Yields at most one name: PreviousName when PreviousTypeValue is set, and an
                // empty sequence otherwise. Being an iterator, it reads the property only when
                // enumerated, not when called.
                if(PreviousTypeValue != null) { yield return PreviousTypeValue.PreviousName; }
            }
            #endregion
            
            /// <summary>
            /// Base items come first, then Type. A null Type is skipped rather than yielded, so
            /// this override adds no null entry of its own.
            /// </summary>
            protected override IEnumerable<AbstractObject> OnGetAdditionalSerializableProperties() {
                foreach(var baseItem in base.OnGetAdditionalSerializableProperties())
                    yield return baseItem;

                if (Type != null)
                    yield return Type;
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractSerializableOutputParameterScopeCache : AbstractOutputParameter.AbstractOutputParameterScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to this class, which holds because the
                /// constructor only accepts an AbstractSerializableOutputParameter.
                /// </summary>
                private new AbstractSerializableOutputParameter Owner { get { return (AbstractSerializableOutputParameter)owner; } }
                
                public AbstractSerializableOutputParameterScopeCache(AbstractSerializableOutputParameter owner) : base(owner)
                {
                }
                
                protected override void AddEntries()
                {
                    // Contributes only the base entries, so subclasses that override this and call
                    // base still get the output-parameter entries.
                    base.AddEntries();
                }
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractSerializableOutputParameterScopeEntry : AbstractOutputParameter.AbstractOutputParameterScopeEntry
            {
                /// <summary>
                /// Retypes OwnerObject as this class; the constructor hands an owner of this type
                /// to the base.
                /// </summary>
                private new AbstractSerializableOutputParameter Owner { get { return (AbstractSerializableOutputParameter)OwnerObject; } }
                
                public AbstractSerializableOutputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSerializableOutputParameter owner) : base(parent, context, owner)
                {
                }
                
            }
        }
        #endregion
    }
}
