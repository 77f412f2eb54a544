/*
 * Provides persistence, merge and property-listing support for an abstract structure attribute
 * that holds five audit values and a child collection of metadata entries. Each override calls its
 * base first and then handles these members, so base data always comes first in every stream and
 * list. The binary undo stream is written by Serialize and read back by the reader constructor.
 * XML uses LoadPropertyAttributes and SavePropertyAttributes for the scalar values, and
 * InnerLoadChildren and SaveChildren for the metadata collection. During a merge,
 * MergeRegularProperties copies foreign values through the setters, and
 * CallEventsForMergedProperties then raises updates. Descriptor lists are built lazily into static
 * fields that all instances share.
 */
using System.Collections.Generic;
using C5;
using BridaNia.Model.Implementation;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using System;
using System.Linq;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractReferenceableStructureAttribute
    {
        /// <summary>
        /// Static, so one lazily built list serves every instance; it holds this class's five audit
        /// descriptors plus one wrapper descriptor for the metadata collection.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Also static; it is filled once under the type lock in PropertyCollection and lists the
        /// descriptors declared on the base attribute classes.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// This is the combined list that PropertyCollection returns. Once it is non-null it is
        /// never rebuilt, so later changes to the two source lists do not reach it.
        /// </summary>
        private static List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        #region Generated Code
        /// <summary>
        /// Every constructor starts with the shared empty sequence so Metadata is never null; the
        /// real collection is created on the first add or load.
        /// </summary>
        protected AbstractReferenceableStructureAttribute (AbstractObject parent, string name) : base(parent, name)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock ();
            try
            {
            }
            finally
            {
                ExitWriteLock ();
            }
            
        }
        
        /// <summary>
        /// This key-only constructor takes no write lock and sets nothing but the placeholder
        /// collection.
        /// </summary>
        protected AbstractReferenceableStructureAttribute (BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        
        /// <summary>
        /// Same setup as the parent-and-name constructor, except that an explicit key is also
        /// passed to the base.
        /// </summary>
        protected internal AbstractReferenceableStructureAttribute (AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock ();
            try
            {
            }
            finally
            {
                ExitWriteLock ();
            }
            
        }

        /// <summary>
        /// Fields are read in the same order that Serialize writes them; changing one side without
        /// the other corrupts undo data.
        /// </summary>
        protected AbstractReferenceableStructureAttribute (ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // By this point base(reader) has already read the base fields, so this class's values
            // follow them in the stream.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            // This read replaces the placeholder set above with whatever collection was stored,
            // which may be null.
            reader.Read(out _metadata);
            // A stored null collection is replaced by the empty sequence, keeping the non-null
            // invariant.
            if( _metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        
        /// <summary>
        /// Each field is written only when the writer asks for it, in the fixed order the undo
        /// constructor reads it back.
        /// </summary>
        public override void Serialize (IBinarySerializer writer)
        {
            base.Serialize(writer);
            // ShouldSerialize lets the writer leave a field out, while the reader constructor
            // reads all six in a row, so the writer and reader must agree on which fields appear.
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                // The collection object is written as it is, even when it is still the empty
                // placeholder.
                writer.Write(_metadata);
            }
        }
        
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Values come straight into the fields, with no undo record and no update event, as is
            // expected while a document is loading.
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            // Dates are read with GetDateTime and strings with GetString; the metadata collection
            // is not read here but in InnerLoadChildren.
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // ShouldSave receives this object, so the saver can decide per instance and per
            // property whether an attribute is written.
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }
        
        protected override void InnerLoadChildren (ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // When ShouldLoad is false, this method leaves the metadata collection untouched.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                // Children are routed to the metadata slot by collection index, and
                // InitializeCollectionDuringLoad turns the placeholder into a real collection.
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        
        public override void SaveChildren (ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // The count is passed along with the collection so the saver knows how many children
            // to write.
            if(saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        
        /// <summary>
        /// Raises update events only for the properties the merge actually set, in the same order
        /// they are merged.
        /// </summary>
        protected override void CallEventsForMergedProperties (Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties (wasSet);
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        /// <summary>
        /// A skipped property is added to skippedProperties rather than merged, so the caller can
        /// tell which properties were left out; every other one takes the foreign value through its
        /// setter, which records undo.
        /// </summary>
        internal override void MergeRegularProperties (System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties (skippedProperties);
            // The cast requires the match to pair this object with one of the same class; any
            // other foreign type throws InvalidCastException here.
            var foreignObj = (AbstractReferenceableStructureAttribute)Match.ForeignObject;

            if (Match.SkipProperty (CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                // SetReason.Merge is passed, but the setters do not read it. A merged value is
                // therefore normalised and undo-recorded just like a user edit, and it raises its
                // own update when it differs.
                SetCreatedBy(foreignObj.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty (LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreignObj.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty (LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreignObj.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty (LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreignObj.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty (LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreignObj.LastMergedDate, SetReason.Merge);
            }
        }

        // Property Descriptors
        
        protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Filled on first read. PropertyCollection reads this getter from inside its type
                // lock when it first builds the combined list.
                if( specificProperties == null)
                {
                    specificProperties = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
                    {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new global::ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        protected override List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection { 
            get 
            { 
                // Locks on the type because the cached lists are shared; the inherited descriptors
                // are placed first, then this class's own, before CustomizePropertiesOrder
                // reorders them.
                lock(typeof(AbstractReferenceableStructureAttribute))
                {
                    if( inheritedProperties == null)
                    {
                        inheritedProperties = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
                        {
                            // The inherited descriptors come from both base classes, interleaved
                            // rather than grouped by the class that declares them.
                            AbstractAttribute.DescriptionPropertyDescriptor,
                            AbstractStructureAttribute.NamePropertyDescriptor,
                            AbstractStructureAttribute.LabelPropertyDescriptor,
                            AbstractStructureAttribute.TypePropertyDescriptor,
                            AbstractAttribute.LengthPropertyDescriptor,
                            AbstractAttribute.DecimalsPropertyDescriptor,
                            AbstractAttribute.IsMandatoryPropertyDescriptor,
                            AbstractAttribute.DefaultValuePropertyDescriptor,
                            AbstractStructureAttribute.NameInJSONPropertyDescriptor
                        };
                    }
                    if( propertyCollection == null)
                    {                        
                        propertyCollection = new List<global::ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        // Example: the 9 inherited descriptors plus the 6 specific ones give a
                        // list of 15 entries before CustomizePropertiesOrder is applied to it.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder (propertyCollection);
                    }
                    return propertyCollection;
                }
            } 
        }

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            // Base usages are reported first; this class adds at most one usage, with a null
            // descriptor.
            base.InnerAddModelFeaturesUsages(addUsage);
            // The ElementsMetadata feature is reported when any child's kind has no feature or a
            // feature other than ElementsMetadata.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
        
        #region ScopeCache
        /// <summary>
        /// This cache contributes no entries beyond those of the base cache; the Owner property
        /// only gives typed access to the owning attribute.
        /// </summary>
        protected class AbstractReferenceableStructureAttributeScopeCache  : AbstractStructureAttribute.AbstractStructureAttributeScopeCache
        {
            private AbstractReferenceableStructureAttribute Owner
            {
                get
                {
                    // The cast relies on the constructor having received an
                    // AbstractReferenceableStructureAttribute as owner, which its parameter type
                    // ensures.
                    return (AbstractReferenceableStructureAttribute)owner;
                }
            }
            
            public AbstractReferenceableStructureAttributeScopeCache(AbstractReferenceableStructureAttribute owner) : base(owner)
            {
            }
            
            protected override void AddEntries()
            {
                base.AddEntries ();
            }
            
        }
        #endregion
        
        #region ScopeEntry

        /// <summary>
        /// This scope entry for the attribute type adds only a typed Owner view over OwnerObject.
        /// </summary>
        protected class AbstractReferenceableStructureAttributeScopeEntry : AbstractStructureAttribute.AbstractStructureAttributeScopeEntry
        {
            private AbstractReferenceableStructureAttribute Owner
            {
                get
                {
                    return (AbstractReferenceableStructureAttribute)OwnerObject;
                }
            }
            
            /// <summary>
            /// All three arguments are passed straight to the base entry, and nothing else is
            /// stored.
            /// </summary>
            public AbstractReferenceableStructureAttributeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceableStructureAttribute owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion
        
        #endregion
    }
}
