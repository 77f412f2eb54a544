/*
 * Holds the audit data of a process activity (who created it, who last modified or merged it, and
 * when) together with its metadata sequence, and exposes the same members to BridaNia through
 * explicit IFlowNode implementations. Each audit property setter goes through a private Set method
 * that normalizes the value, skips equal values, and inside the write lock records an undo change,
 * assigns the field and raises a property update. Properties and GetPropertyByName add the five
 * audit descriptors to whatever the base class returns. During a merge, MergeSequencesOrder aligns
 * the metadata order with the matched foreign object, and AcceptsKindInCollection decides which
 * child kinds the Metadata collection takes.
 */
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
    public abstract partial class AbstractProcessActivity : AbstractNode, BridaNia.Model.IFlowNode
    {
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Each read builds a new wrapper whose lambda reads Metadata at enumeration time, so the
        /// wrapper follows later replacements of the sequence; c =&gt; c works because every
        /// AbstractMetadata is passed through as an IMetadata.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        /// <summary>
        /// A null TextResources gives an empty sequence, so IFlowNode callers never get null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        /// <summary>
        /// This object is passed as the parent of the new metadata, and the second argument is left
        /// null.
        /// </summary>
        T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
        /// <summary>
        /// The BridaNia Culture is turned into a CultureInfo before it is handed to the local
        /// translation method.
        /// </summary>
        void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

        public abstract AbstractProcessActivityKind AbstractProcessActivityKind { get; }

        /// <summary>
        /// Sealed, so subclasses set the node kind only through AbstractProcessActivityKind, which
        /// is returned here as the AbstractNodeKind.
        /// </summary>
        public sealed override AbstractNodeKind AbstractNodeKind
        {
            get
            {
                return AbstractProcessActivityKind;
            }
        }

        /// <summary>
        /// Normalizes first so the equality check compares clean text; the undo change is recorded
        /// before the field changes so it captures the old value.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Newlines are removed rather than normalized, so the creator name is always a single
            // line.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                            
                    // Because this is in finally, the write lock is released even if the undo
                    // record or a property-update listener throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same steps as SetCreatedBy: newlines are removed, equal text exits early, and the undo
        /// record comes before the assignment inside the write lock.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Dates are compared as they are, with no normalization; any DateTime difference,
        /// including a change of Kind, counts as a change.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy: newlines are removed, and the undo change is recorded
        /// before the assignment.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same as SetLastModifiedDate: the DateTime is compared as given, and a value equal to the
        /// current one leaves the undo history and listeners untouched.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Each public setter passes SetReason.PropertyChanged to its Set method, so reading the
        /// property back returns the normalized value and not the raw input.
        /// </summary>
        public string CreatedBy
        {
            get => _createdBy;
            set => SetCreatedBy(value, SetReason.PropertyChanged);
        }

        public string LastModifiedBy
        {
            get => _lastModifiedBy;
            set => SetLastModifiedBy(value, SetReason.PropertyChanged);
        }

        public DateTime LastModifiedDate
        {
            get => _lastModifiedDate;
            set => SetLastModifiedDate(value, SetReason.PropertyChanged);
        }

        public string LastMergedBy
        {
            get => _lastMergedBy;
            set => SetLastMergedBy(value, SetReason.PropertyChanged);
        }

        public DateTime LastMergedDate
        {
            get => _lastMergedDate;
            set => SetLastMergedDate(value, SetReason.PropertyChanged);
        }
            
        /// <summary>
        /// Only activities visible to the user take part in the stack.
        /// </summary>
        public override bool IsStackElement
        {
            get
            {
                return IsUserVisible;
            }
        }
            
        /// <summary>
        /// Built once per instance and cached: the base descriptors, then the five audit properties
        /// in a fixed order.
        /// </summary>
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // ToArray runs the concatenation once, so base.Properties is read only on the
                    // first access and later reads return the same array.
                    properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                CreatedByPropertyDescriptor,
                LastModifiedByPropertyDescriptor,
                LastModifiedDatePropertyDescriptor,
                LastMergedByPropertyDescriptor,
                LastMergedDatePropertyDescriptor,
                              }).ToArray();
                }
                return properties;
            }
        }
            
        /// <summary>
        /// Matches the five audit properties; any other name falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // The comparison uses string ==, which is ordinal and case-sensitive, so a name such
            // as "createdby" does not match here and goes on to the base lookup.
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                // Can be null, which is why MergeSequencesOrder checks for null before merging.
                return _metadata;
            }
            // Records an undo change before replacing the sequence; assigning the same instance
            // records nothing.
            private set
            {
                if (this._metadata != value)
                {
                    // Unlike the audit setters, this private setter enters no write lock and
                    // raises no property update; it only records the undo change and then replaces
                    // the field.
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        /// <summary>
        /// Skipped when the match excludes Metadata or no local sequence exists. An update event is
        /// raised only when MergeOrderWith reports that the order changed.
        /// </summary>
        internal override void MergeSequencesOrder() 
        {
            base.MergeSequencesOrder();
            // The cast assumes the match pairs this object with another AbstractProcessActivity;
            // any other type throws InvalidCastException.
            AbstractProcessActivity foreignObject = (AbstractProcessActivity)Match.ForeignObject;
            // SkipProperty is checked first, so when the match excludes Metadata the local
            // sequence is not read at all.
            if(!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null)
            {
                if(Metadata.MergeOrderWith(foreignObject.Metadata))
                {
                    // ChildMoved is the reason given because only the order changes here; no child
                    // is added or removed.
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
            
        /// <summary>
        /// The Metadata collection takes only metadata kinds that also allow this object as a
        /// parent; other collections defer to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // With &&, a kind that is not an AbstractMetadataKind is rejected before
                // IsAllowedIn is called. A metadata kind whose IsAllowedIn(this) returns false is
                // also rejected, even though it is metadata.
                return (childKind is AbstractMetadataKind) && (childKind.IsAllowedIn(this));
            }
            else                                
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
    };
        }
}
