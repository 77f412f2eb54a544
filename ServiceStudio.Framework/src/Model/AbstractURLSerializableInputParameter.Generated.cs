/*
 * Defines the abstract base for input parameters whose type is URL serializable, holding a
 * description, the type, a record of the previous type and a metadata sequence. It filters that
 * metadata for down conversion and adds the type object after the base items when the extra
 * serializable objects are listed. The nested scope cache and scope entry types hold no state of
 * their own and only narrow their owner to this class.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    
    using ServiceStudio;
    using ServiceStudio.Hashes;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ModelMetadata = BridaNia.Model.IMetadata;
    using ObjectKeys = BridaNia.ObjectKeys;

    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class Variables {
        #region AbstractURLSerializableInputParameter
    
        [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
        public abstract partial class AbstractURLSerializableInputParameter : AbstractInputParameter {
            
            #region Property: Description

            protected string _description;
            #endregion
            
            #region Property: Type

            protected AbstractURLSerializableType _type;
            #endregion
            
            #region Property: PreviousTypeValue

            /// <summary>
            /// Read through PreviousTypeValue by Get_PreviousTypeValue_Names, which returns its
            /// PreviousName when one is recorded.
            /// </summary>
            protected PreviousValue _previousTypeValue;

            [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="Requested by productivity. Should be fixed in Linked Entities.")]
            public IEnumerable<String> Get_PreviousTypeValue_Names() {
                // Yields nothing when there is no previous value and at most one name otherwise.
                if(PreviousTypeValue != null) { yield return PreviousTypeValue.PreviousName; }
            }
            #endregion
            
            #region Collection Metadata: Metadata


            /// <summary>
            /// Starts as an empty sequence rather than null, so code reading it before any metadata
            /// is added gets an empty collection.
            /// </summary>
            protected ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            /// <summary>
            /// Support for down convert
            /// </summary>
            public IEnumerable<ModelMetadata> SequenceModelMetadata  {
                // For example, an item whose kind has the ElementsMetadata feature is dropped,
                // while items whose kind has no feature or another feature pass through.
                get {
                    // Excludes metadata whose kind belongs to the ElementsMetadata feature; kinds
                    // without a feature are always kept.
                    return Metadata.Where(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata);
                }
            }
            #endregion
            
            /// <summary>
            /// The base items come first, then Type when it is set.
            /// </summary>
            protected override IEnumerable<AbstractObject> OnGetAdditionalSerializableProperties() {
                // Iteration is lazy, so the base items are only produced as the caller enumerates.
                foreach(var baseItem in base.OnGetAdditionalSerializableProperties())
                    yield return baseItem;

                // The null check keeps a null entry out of the sequence handed to callers.
                if (Type != null)
                    yield return Type;
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractURLSerializableInputParameterScopeCache : AbstractInputParameter.AbstractInputParameterScopeCache
            {
                /// <summary>
                /// Hides the base Owner and casts the stored owner; the cast holds because the
                /// constructor accepts only this class.
                /// </summary>
                private new AbstractURLSerializableInputParameter Owner { get { return (AbstractURLSerializableInputParameter)owner; } }
                
                public AbstractURLSerializableInputParameterScopeCache(AbstractURLSerializableInputParameter owner) : base(owner)
                {
                }
                
                /// <summary>
                /// Adds no entries beyond those of the base input parameter cache.
                /// </summary>
                protected override void AddEntries()
                {
                    // Calling the base keeps the inherited entries registered in this cache.
                    base.AddEntries();
                }
            }
            
            [ServiceStudio.DataStructures.AllowedMerge(ServiceStudio.DataStructures.AllowedMergeAttribute.MergeOptions.InternalMerge)]
            protected class AbstractURLSerializableInputParameterScopeEntry : AbstractInputParameter.AbstractInputParameterScopeEntry
            {
                /// <summary>
                /// The cast on OwnerObject is valid because the constructor takes only an
                /// AbstractURLSerializableInputParameter.
                /// </summary>
                private new AbstractURLSerializableInputParameter Owner { get { return (AbstractURLSerializableInputParameter)OwnerObject; } }
                
                /// <summary>
                /// Passes parent, context and owner straight to the base entry and keeps no state
                /// of its own.
                /// </summary>
                public AbstractURLSerializableInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractURLSerializableInputParameter owner) : base(parent, context, owner)
                {
                }
                
            }
        }
        #endregion
    }
}
