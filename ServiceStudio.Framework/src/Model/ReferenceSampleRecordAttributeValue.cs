/*
 * Represents one attribute value inside a reference sample record by pointing at a
 * ReferenceEntityAttribute, and plugs that pointer into the model's undo, serialization, merge,
 * scope and verification machinery. The nested Kind tells the loader and the merge engine how to
 * create the object, and allows it only under a ReferenceSampleRecord. SetAttribute is the main
 * write path: it records an undo change, moves referer bookkeeping from the old attribute to the
 * new one, raises a property update, and deletes the node when the new value is null. The undo
 * deserializer, the XML loader and CleanupReferences write the field directly and skip those side
 * effects. Property descriptor lists are built lazily and cached in static fields that every
 * instance shares.
 */
using System;
using System.Linq;
using BridaNia.Model;
using System.Diagnostics;
using BridaNia.MetaModel;
using System.Collections;
using System.Collections.Generic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Hashes;
using ServiceStudio.Verify;
using ServiceStudio.Properties;
using ServiceStudio.WeakReferences;
using Operations = ServiceStudio.Undo.Operations;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceSampleRecordAttributeValue : AbstractSampleRecordAttributeValue, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Built on first use by SpecificPropertyCollection and shared by all instances; holds only
        /// the descriptors this class adds.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Descriptors taken from the base class. PropertyCollection fills it on first use, under
        /// the type lock, and puts it before the specific ones.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Metadata for this object type, used by the loader and the merge engine to create
        /// instances and by the model to check where they may sit.
        /// </summary>
        public sealed class Kind : AbstractSampleRecordAttributeValueKind<Kind>
        {
            public override string TagName => "ReferenceSampleRecordAttributeValue";

            public override string DisplayName => "ReferenceSampleRecordAttributeValue";

            public override bool ExcludeFromAutoDoc => true;

            /// <summary>
            /// The key-only constructor sets no attribute, so a loaded object stays without one
            /// until LoadPropertyAttributes reads it.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceSampleRecordAttributeValue(key);
            }

            /// <summary>
            /// As with loading, the merge-created instance has no attribute until
            /// MergeRegularProperties assigns one through SetAttribute.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceSampleRecordAttributeValue(key);
            }

            /// <summary>
            /// Both conditions must hold: the generic base check, and a parent whose kind is
            /// exactly the ReferenceSampleRecord kind instance. Any other parent is refused.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind)
                    && parentKind == AbstractSampleRecordKind<ReferenceSampleRecord.Kind>.Instance;
            }

            public override bool StoresTextResources => false;


            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ExtReferenceSoftwareAspectRecordEcf;

            /// <summary>
            /// Yields the inherited Value property first and then Attribute, pairing each
            /// descriptor with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractSampleRecordAttributeValue.ValuePropertyDescriptor, AbstractSampleRecordAttributeValue.ValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)ReferenceSampleRecordAttributeValue.AttributePropertyDescriptor, ReferenceSampleRecordAttributeValue.AttributePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children => Enumerable.Empty<CollectionMetadata>();

        }

        public sealed override AbstractSampleRecordAttributeValueKind AbstractSampleRecordAttributeValueKind => AbstractSampleRecordAttributeValueKind<Kind>.Instance;

        #region Attribute

        private ReferenceEntityAttribute _attribute;

        /// <summary>
        /// This getter and setter touch only the field. Undo uses them so that restoring a value
        /// does not run SetAttribute's referer updates or deletion.
        /// </summary>
        private static readonly Func<ReferenceSampleRecordAttributeValue, ReferenceEntityAttribute> _attributeGetter = (obj) => obj._attribute;
        private static readonly Action<ReferenceSampleRecordAttributeValue, ReferenceEntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;

        public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Every change made through this method is undoable and keeps the referer lists on both
        /// attributes consistent. The reason argument is not read in this method.
        /// </summary>
        private void SetAttribute(ReferenceEntityAttribute value, SetReason reason)
        {
            // When the value is unchanged, no undo entry, referer change or event is produced. The
            // null check at the end still runs.
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    ReferenceEntityAttribute oldValue = _attribute;
                    // Registered before the field is assigned, so the undo operation can still
                    // read the previous value through the getter.
                    Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);

                    _attribute = value;

                    // The new attribute gains this referer before the old one loses it. Setting A
                    // to B therefore runs B.AddReferer, then A.RemoveReferer.
                    if (_attribute != null)
                    {
                        ((ReferenceEntityAttribute)_attribute).AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        ((ReferenceEntityAttribute)oldValue).RemoveReferer(this);
                    }

                    // Raised while the write lock is still held, after both referer lists are
                    // updated.
                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Runs outside the lock and even when the value did not change, so assigning null
            // always deletes this node. A value with no attribute is not kept.
            if (value == null)
            {
                Delete();
            }
        }

        /// <summary>
        /// The setter always passes SetReason.PropertyChanged. Merge and reference replacement call
        /// SetAttribute directly with their own reasons.
        /// </summary>
        public ReferenceEntityAttribute Attribute
        {
            get
            {
                return _attribute;
            }
            set
            {
                SetAttribute(value, SetReason.PropertyChanged);
            }
        }

        // ReSharper disable InconsistentNaming
        public static readonly AbstractAttributeValueAttributePropertyDescriptor<
            ReferenceSampleRecordAttributeValue,
            ReferenceEntityAttribute
        > AttributePropertyDescriptor =
            new AbstractAttributeValueAttributePropertyDescriptor<ReferenceSampleRecordAttributeValue, ReferenceEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.AttributeReference, "Attribute", "Attribute", null, null, false, false, false, true, true, false, true, (IObject obj) => null, null),
                (ReferenceSampleRecordAttributeValue o) => ReferenceSampleRecordAttributeValue.AttributePropertyMetadata,
                (obj) => obj.Attribute,
                (obj, val) => obj.Attribute = val
        );
        // ReSharper restore InconsistentNaming

        #endregion

        public sealed override string DisplayName => Attribute != null ? Attribute.GetDisplayNameUsedInReference(this) : base.DisplayName;

        /// <summary>
        /// The cast throws InvalidCastException if the parent is not a ReferenceSampleRecord.
        /// Kind.IsAllowedInKind keeps other parents out.
        /// </summary>
        public ReferenceSampleRecord Parent
        {
            get
            {
                return (ReferenceSampleRecord)GetParent();
            }
        }

        /// <summary>
        /// Hands both the parent record and this value to the action, so the action can act in the
        /// parent's context.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }


        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// The display name comes from Attribute, so a change to that property is the only one
        /// reported as affecting it.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return AttributePropertyDescriptor;
            }
        }

        /// <summary>
        /// Cached per instance on the first read of Properties. Base descriptors come first, then
        /// Attribute.
        /// </summary>
        private PropertyDescriptor[] properties;
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        AttributePropertyDescriptor
                    }).ToArray());
            }
        }

        /// <summary>
        /// Matches Attribute by name. Every other name falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AttributePropertyDescriptor.Name)
            {
                return AttributePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds a verification message when the mandatory Attribute is not set, after the base
        /// checks run.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }


        /// <summary>
        /// Casts the record to its parent interface and forwards to the model API constructor.
        /// </summary>
        public ReferenceSampleRecordAttributeValue(ReferenceSampleRecord parent, ReferenceEntityAttribute attribute) : this((IParent<ReferenceSampleRecordAttributeValue>)parent, attribute)
        {

        }

        /// <summary>
        /// Assigns through the Attribute property so that the undo entry and the referer
        /// registration happen during construction. OnAfterInit runs only after the attribute is in
        /// place, and all of it runs inside the write lock.
        /// </summary>
        [ModelAPIConstructor]
        public ReferenceSampleRecordAttributeValue(IParent<ReferenceSampleRecordAttributeValue> parent, ReferenceEntityAttribute attribute) : base(((IObject)parent).AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
                Attribute = (ReferenceEntityAttribute)attribute.AndCheckNotNull();

                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind when loading or merging; the attribute is filled in later.
        /// </summary>
        private ReferenceSampleRecordAttributeValue(ObjectKey key) : base(key)
        {

        }

        /// <summary>
        /// Reads the field directly after the base state, with no referer update and no undo entry.
        /// </summary>
        public ReferenceSampleRecordAttributeValue(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _attribute);
        }

        /// <summary>
        /// The attribute is written after the base data, and only when the writer asks for it.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write(_attribute);
            }
        }

        /// <summary>
        /// Assigns the field directly, so loading adds no undo entry and does not call AddReferer.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _attribute = loader.LoadReference<ReferenceEntityAttribute>(this, AttributePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributePropertyMetadata))
            {
                saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
            }
        }

        /// <summary>
        /// Acts only when the current attribute is the very object being replaced. If newObject is
        /// not a ReferenceEntityAttribute, the as-cast yields null and SetAttribute deletes this
        /// value.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_attribute != null)
            {
                if (ReferenceEquals(previousObject, _attribute))
                {
                    ReferenceEntityAttribute newReferedObject = newObject as ReferenceEntityAttribute;

                    SetAttribute(newReferedObject, SetReason.ReferenceReplaced);
                }
            }
        }

        /// <summary>
        /// Asserts that change tracking is off, because this path clears the field without an undo
        /// entry, without RemoveReferer, and without deleting the node.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_attribute != null)
            {
                if (ReferenceEquals(previousObject, _attribute))
                {
                    _attribute = null;
                }
            }
        }

        /// <summary>
        /// Yields the base class's referred objects first, then the attribute if one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }

                if (_attribute != null)
                {
                    yield return _attribute;
                }
            }
        }

        /// <summary>
        /// After a merge, raises the update event for Attribute only when the merge set it.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(AttributePropertyMetadata))
            {
                OnPropertyUpdate(AttributePropertyMetadata);
            }
        }

        /// <summary>
        /// Takes the attribute from the foreign object of the match and translates it into this
        /// tree. If no local counterpart exists, or the counterpart is a zombie, null is passed,
        /// and SetAttribute then deletes this value. A skipped property is only recorded in
        /// skippedProperties.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            ReferenceSampleRecordAttributeValue mergedObject = (ReferenceSampleRecordAttributeValue)Match.ForeignObject;


            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
            }
            else
            {
                ReferenceEntityAttribute localAttribute = mergedObject.Attribute;
                ReferenceEntityAttribute tempAttribute = localAttribute != null ? (ReferenceEntityAttribute)MatchTree.ForeignToLocal(localAttribute) : null;
                if (tempAttribute != null && tempAttribute.IsZombie)
                {
                    tempAttribute = null;
                }

                SetAttribute(tempAttribute, SetReason.Merge);
            }
        }

        /// <summary>
        /// Wraps this object in its own scope entry type under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceSampleRecordAttributeValueScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceSampleRecordAttributeValueScopeCache(this);
        }

        /// <summary>
        /// Runs after the base refresh. For imported or merged objects, a missing attribute deletes
        /// this value and returns at once, so CoerceValueAndKeepPrevious never runs on a deleted
        /// node.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            //When we import an object and have a reference for an attribute that does not exist
            //we have to delete the ReferenceSampleRecordAttributeValue
            if ((reason == RefreshReason.ImportedObject ||
                reason == RefreshReason.MergedObject) && 
                Attribute == null)
            {
                this.Delete();
                return;
            }

            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject))
            {
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Holds only Attribute. Unlike PropertyCollection, this getter is not under the type lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                return specificProperties ??
                   (specificProperties = new List<IPropertyDescriptor>()
                    {
                        AttributePropertyDescriptor
                    });
            }
        }

        /// <summary>
        /// Locks on the type so that all instances build the shared lists only once. The combined
        /// list is inherited descriptors, then specific ones, reordered by
        /// CustomizePropertiesOrder, and later calls return the same cached list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ReferenceSampleRecordAttributeValue))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            AbstractSampleRecordAttributeValue.ValuePropertyDescriptor
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// These three overrides let base-class code reach the attribute, its descriptor and its
        /// metadata without knowing the concrete type.
        /// </summary>
        public override AbstractAttribute GetAttribute()
        {
            return Attribute;
        }
        public override PropertyDescriptor GetAttributePropertyDescriptor()
        {
            return AttributePropertyDescriptor;
        }
        public override PropertyMetadata GetAttributePropertyMetadata()
        {
            return AttributePropertyMetadata;
        }

        /// <summary>
        /// Adds no entries beyond those of the base cache; the Owner helper casts the stored owner
        /// back to this type.
        /// </summary>
        private class ReferenceSampleRecordAttributeValueScopeCache : AbstractSampleRecordAttributeValueScopeCache
        {
            private ReferenceSampleRecordAttributeValue Owner
            {
                get
                {
                    return (ReferenceSampleRecordAttributeValue)owner;
                }
            }

            public ReferenceSampleRecordAttributeValueScopeCache(ReferenceSampleRecordAttributeValue owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for this value. The base class does all the work, and Owner casts the owner
        /// object back to this type.
        /// </summary>
        private class ReferenceSampleRecordAttributeValueScopeEntry : AbstractSampleRecordAttributeValueScopeEntry
        {
            private ReferenceSampleRecordAttributeValue Owner
            {
                get
                {
                    return (ReferenceSampleRecordAttributeValue)OwnerObject;
                }
            }

            public ReferenceSampleRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceSampleRecordAttributeValue owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// The merge id is the referenced attribute's own id, so Attribute must be set here; a null
        /// Attribute makes this call throw.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            return (MergeId)Attribute.GetMergeId();
        }
    }
}
