/*
 * Models one attribute value inside a reference static record by pairing the inherited value
 * expression with a reference to a ReferenceEntityAttribute. The nested Kind supplies the type's
 * metadata: tag, allowed parent and how bare instances are built for loading and merging. Most
 * attribute writes go through SetAttribute, which takes the write lock, records the field change,
 * moves this object's referer registration from the old attribute to the new one and deletes the
 * value when the attribute becomes null. Undo deserialization, XML loading and reference cleanup
 * write the field directly instead. Merge identity follows the attribute, and the static
 * property-descriptor lists are built lazily and shared by all instances.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model.Data;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using System;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{

    public sealed class ReferenceStaticRecordAttributeValue : AbstractStaticRecordAttributeValue, IReferenceElement, IRecordAttributeValueSignature, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Per-instance cache for Properties, filled on the first read and reused afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every instance; propertyCollection and inheritedProperties are
        /// filled under a lock on the type in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Singleton metadata for this element type, used when loading, merging and checking where
        /// an instance may be placed.
        /// </summary>
        public sealed class Kind : AbstractStaticRecordAttributeValueKind<Kind>
        {
            #region Public properties

            public override string TagName { get { return "ReferenceStaticRecordAttributeValue"; } }
            public override string DisplayName { get { return "ReferenceStaticRecordAttributeValue"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Builds a bare instance holding only its key; the loader fills the fields afterwards
            /// through LoadPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceStaticRecordAttributeValue(key);
            }

            /// <summary>
            /// Same bare, key-only construction as for loading; merge fills the fields later
            /// through MergeRegularProperties.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceStaticRecordAttributeValue(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base rule, the parent must be exactly the ReferenceStaticRecord
                // kind, so this value cannot sit under other static record kinds.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractStaticRecordKind<ReferenceStaticRecord.Kind>.Instance;
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.EspaceContent; }
            }

            /// <summary>
            /// Declares two properties for the metadata layer: the inherited Value first, then
            /// Attribute.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStaticRecordAttributeValue.ValuePropertyDescriptor, AbstractStaticRecordAttributeValue.ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStaticRecordAttributeValue.AttributePropertyDescriptor, ReferenceStaticRecordAttributeValue.AttributePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }
            #endregion
        }

        #region Private properties

        /// <summary>
        /// Accessor delegates that give Operations.CreateChangeField direct access to the private
        /// _attribute field in SetAttribute.
        /// </summary>
        static readonly Func<ReferenceStaticRecordAttributeValue, ReferenceEntityAttribute> _attributeGetter = obj => obj._attribute;
        static readonly Action<ReferenceStaticRecordAttributeValue, ReferenceEntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;

        #endregion

        #region Public and overriden properties

        public sealed override AbstractStaticRecordAttributeValueKind AbstractStaticRecordAttributeValueKind
        {
            get { return ServiceStudio.Model.ReferenceStaticRecordAttributeValue.Kind.Instance; }
        }

        IEntityAttributeSignature IRecordAttributeValueSignature.Attribute
        {
            get { return Attribute; }
        }

        BridaNia.Model.IExpression IRecordAttributeValueSignature.Value
        {
            get { return Value; }
        }

        /// <summary>
        /// Central write path for the attribute. An unchanged value skips locking and recording
        /// entirely. CreateChangeField runs before the assignment, so it can still read the old
        /// value through _attributeGetter. The new attribute gains this object as a referer before
        /// the old one drops it.
        /// </summary>
        void SetAttribute(ReferenceEntityAttribute value, SetReason reason)
        {
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _attribute;
                    Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    _attribute = value;
                    if( _attribute != null )
                        _attribute.AddReferer( this );
                    if( oldValue != null )
                        oldValue.RemoveReferer( this );

                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Runs outside the lock and regardless of whether anything changed, so assigning null
            // always deletes this value, even when the attribute was already null.
            if (value == null)
                Delete();
        }

        public ReferenceEntityAttribute Attribute
        {
            get { return _attribute; }
            // Public writes are tagged PropertyChanged; merge and reference replacement pass their
            // own reasons.
            set { SetAttribute(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// With an attribute set, the attribute decides the text shown for this reference; without
        /// one, the base name is used.
        /// </summary>
        public sealed override string DisplayName
        {
            get
            {
                if (Attribute != null)
                {
                    return Attribute.GetDisplayNameUsedInReference(this);
                }

                return base.DisplayName;
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException if the parent is not a ReferenceStaticRecord, which
        /// IsAllowedInKind is meant to keep from happening.
        /// </summary>
        public ReferenceStaticRecord Parent { get { return (ReferenceStaticRecord)GetParent(); } }
        #endregion

        #region Visitor
        /// <summary>
        /// Hands the action both the owning record and this value.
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
        #endregion

        #region "Properties" implementation
        /// <summary>
        /// Only the attribute affects the name, matching how DisplayName is built.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return AttributePropertyDescriptor;
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            // Base descriptors plus Attribute, copied with ToArray once so later reads skip the
            // Concat.
            get { return properties ?? (properties = base.Properties.Concat(AttributePropertyDescriptor).ToArray()); }
        }

        /// <summary>
        /// Attribute is matched by name first; all other names go to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AttributePropertyDescriptor.Name)
                return AttributePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // After base checks, a missing attribute is reported through addMessage as a
            // mandatory-property message.
            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region "Child elements" implementation
        /// <summary>
        /// The Value expression is the only child collection; the attribute is a reference, not a
        /// child.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return ValueCollectionMetadata;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Convenience overload that casts the record to its parent interface and reuses the
        /// constructor below.
        /// </summary>
        public ReferenceStaticRecordAttributeValue(ReferenceStaticRecord parent, ReferenceEntityAttribute attribute)
            : this((IParent<ReferenceStaticRecordAttributeValue>)parent, attribute) {}

        [ModelAPIConstructor]
        public ReferenceStaticRecordAttributeValue(IParent<ReferenceStaticRecordAttributeValue> parent, ReferenceEntityAttribute attribute)
            : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
                // AndCheckNotNull rejects a null attribute before it is stored, and assigning
                // through the property registers this object as a referer. Setting and OnAfterInit
                // share one write lock.
                Attribute = attribute.AndCheckNotNull();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor used by Kind for loading and merging.
        /// </summary>
        ReferenceStaticRecordAttributeValue(ObjectKey key) : base(key) { }

        /// <summary>
        /// Undo restore reads base state first, then the field directly, so no referer changes,
        /// change records or deletion happen here.
        /// </summary>
        public ReferenceStaticRecordAttributeValue(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _attribute);
        }
        #endregion
        #region Serialization

        /// <summary>
        /// Base state is written before the attribute, the same order the IUndoDeserializer
        /// constructor reads it back in.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Write the attribute
            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write(_attribute);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Loading assigns the field directly, bypassing SetAttribute, its lock and its referer
            // bookkeeping.
            _attribute = loader.LoadReference<ReferenceEntityAttribute>(this, AttributePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributePropertyMetadata))
                saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
        }

        /// <summary>
        /// Acts only when the replaced object is this value's attribute. If newObject is not a
        /// ReferenceEntityAttribute, the cast yields null and SetAttribute deletes this value.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_attribute != null && previousObject == _attribute)
            {
                var newAttr = newObject as ReferenceEntityAttribute;
                SetAttribute(newAttr, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Cleanup expects change tracking to be off for the owning eSpace.
            OwnerESpace.TrackChanges.MustBeFalse();

            // The field is cleared directly, so unlike SetAttribute no referer update, change
            // record or deletion follows.
            if (_attribute != null && previousObject == _attribute)
                _attribute = null;
        }

        /// <summary>
        /// Yields the base references first, then the attribute when one is set.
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
                    yield return _attribute;
            }
        }

        #endregion

        #region Merging

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // Raises the Attribute update only when the merge actually set that property.
            if (wasSet(AttributePropertyMetadata))
                OnPropertyUpdate(AttributePropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The matched foreign object is assumed to be the same type, so the cast fails for any
            // other.
            var foreignRecordAttributeValue = (ReferenceStaticRecordAttributeValue)Match.ForeignObject;
            // A skipped property is reported back to the caller through skippedProperties and left
            // untouched.
            if (Match.SkipProperty(AttributePropertyMetadata))
                skippedProperties.Add(AttributePropertyMetadata);
            else
            {
                var foreignAttribute = foreignRecordAttributeValue.Attribute;
                // The foreign attribute is mapped to its local counterpart in the match tree.
                var attribute = foreignAttribute == null ? null : (ReferenceEntityAttribute)MatchTree.ForeignToLocal(foreignAttribute);
                // A zombie local attribute counts as missing, so the SetAttribute call below
                // deletes this value rather than pointing it at a zombie.
                if (attribute != null && attribute.IsZombie)
                    attribute = null;

                SetAttribute(attribute, SetReason.Merge);
            }
        }

        #endregion

        /// <summary>
        /// Scope entry that wraps this value under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceStaticRecordAttributeValueScopeEntry(parent, context, this);
        }

        class ReferenceStaticRecordAttributeValueScopeEntry : AbstractStaticRecordAttributeValueScopeEntry
        {
            ReferenceStaticRecordAttributeValue Owner
            {
                get { return (ReferenceStaticRecordAttributeValue)OwnerObject; }
            }

            public ReferenceStaticRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceStaticRecordAttributeValue owner)
                : base(parent, context, owner)
            {}
        }

        /// <summary>
        /// Each instance gets a cache for its top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceStaticRecordAttributeValueScopeCache(this);
        }

        class ReferenceStaticRecordAttributeValueScopeCache : AbstractStaticRecordAttributeValueScopeCache
{
            ReferenceStaticRecordAttributeValue Owner
            {
                get { return (ReferenceStaticRecordAttributeValue)owner; }
            }

            public ReferenceStaticRecordAttributeValueScopeCache(ReferenceStaticRecordAttributeValue owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Adds only the base class entries; this type contributes none of its own.
            /// </summary>
            protected override void AddEntries()
{
                base.AddEntries();
            }
        }

        #region Importing

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // After import or merge, a value without an attribute is deleted, and the return skips
            // the coercion below.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (Attribute == null)
                {
                    Delete();
                    return;
                }
            }

            // Reached only by imported or merged objects that still have an attribute.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Attribute is the only property specific to this type; the list is built once and shared.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { AttributePropertyDescriptor }); }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes the first build of the shared lists across
                // threads. Value comes first, then the specific properties, and
                // CustomizePropertiesOrder may reorder the combined list before it is cached for
                // all instances.
                lock (typeof(ReferenceStaticRecordAttributeValue))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>() { ValuePropertyDescriptor };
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

        #endregion

        #region GetAttribute

        /// <summary>
        /// Lets base-class code reach the attribute, its descriptor and its metadata without
        /// knowing the concrete attribute type.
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

        #endregion

        #region GetMergeId

        protected override MergeId InnerGetMergeId()
        {
            // The merge identity comes from the attribute, so two values under one record with the
            // same attribute match each other. With no attribute set, the base merge id is used.
            return Attribute == null ? base.InnerGetMergeId() : Attribute.GetMergeId();
        }

        #endregion
#region Fields

        /// <summary>
        /// Backing field read and written by SetAttribute, the loaders and the cleanup paths.
        /// </summary>
        private ReferenceEntityAttribute _attribute;
        /// <summary>
        /// Metadata key for the Attribute property, used in ShouldSerialize, ShouldSave, merge-skip
        /// and update notifications.
        /// </summary>
        private readonly static PropertyMetadata AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Object-reference descriptor whose getter and setter go through the Attribute property,
        /// so writes made via the descriptor also use SetAttribute.
        /// </summary>
        private readonly static AbstractAttributeValueAttributePropertyDescriptor<ReferenceStaticRecordAttributeValue, ReferenceEntityAttribute> AttributePropertyDescriptor = new AbstractAttributeValueAttributePropertyDescriptor<ReferenceStaticRecordAttributeValue, ReferenceEntityAttribute>(
                                                                                        new PropertyDescriptorInfo(PropertyType.ObjectReference, "Attribute", "Attribute", null, null, false, false, false, true, true, false, true, obj => null, null),
                                                                                        o => ReferenceStaticRecordAttributeValue.AttributePropertyMetadata,
                                                                                        obj => obj.Attribute,
                                                                                        (obj, val) => obj.Attribute = val);

        #endregion // Fields

    }
}
