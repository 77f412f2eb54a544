/*
 * Defines a reference entity attribute: a child of a ReferenceEntity that carries an OriginalKey
 * used to match it against the attribute it came from, plus a cached IsUnused flag. OriginalKey
 * changes go through SetOriginalKey, which takes the write lock, records a field change and raises
 * a property update. Loading and undo restore fields directly instead, so they skip those steps.
 * The same values flow through binary, XML and undo serialization and through merge. The nested
 * Kind describes the type to the framework and creates bare instances from a key for the loader
 * and for merge.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Data;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Types;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    #region Reference Entity Attribute

    public sealed partial class ReferenceEntityAttribute : AbstractEntityAttribute, ISignatureVisibleReferenceElement, IReferenceElementWithUsage
    {
        /// <summary>
        /// Per-instance cache of the base properties plus OriginalKey, built on the first read of
        /// Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region PropertyInfo - OriginalKey

        private BridaNia.ObjectKeys.ObjectKey _originalKey;  
        /// <summary>
        /// Null means not computed yet; IsUnused fills it, and ClearUnused or the undo constructor
        /// resets or restores it.
        /// </summary>
        private bool? _isUnused;
        /// <summary>
        /// Gives the change-field operation direct access to the backing field, without going
        /// through the OriginalKey setter.
        /// </summary>
        private static readonly Func<ReferenceEntityAttribute, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static readonly Action<ReferenceEntityAttribute, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
        private static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
        private static readonly PropertyMetadata IsUnusedPropertyMetadata = new PropertyMetadata("IsUnused", "IsUnused", false, "false", false, false, false, false, false, false, true, false, true, true, false, false, false, true, null);

        public static readonly PropertyDescriptor<ReferenceEntityAttribute, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor =
            new PropertyDescriptor<ReferenceEntityAttribute, BridaNia.ObjectKeys.ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,
                obj => obj.OriginalKey,
                (obj, val) => obj.OriginalKey = val);
        
        ///<summary>
        ///Unique key used to identify what was the attribute in its source that originated the custom entity attribute 
        ///This property is immutable. It's imported through the XIF and only used for matching purposes  
        ///This feature won't be documented for the public 
        ///</summary>
        public BridaNia.ObjectKeys.ObjectKey OriginalKey 
        { 
            get { return _originalKey ; } 
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        } 

        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            // An equal key returns early, so it takes no lock, records no change and raises no
            // update event.
            if (_originalKey != value)
            {
                #region StateMachine
                EnterWriteLock();

                try
                {
                    // The change is recorded before the assignment, while the getter still returns
                    // the old key.
                    Operations.CreateChangeField<ReferenceEntityAttribute, ObjectKey> (this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);

                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Represents if this attribute is unused, meaning it's not being used by other model elements
        /// </summary>
        public bool IsUnused
        {
            get {
                // The scan runs only once per invalidation, so repeated reads cost nothing until a
                // referer is added or removed.
                if (!_isUnused.HasValue)
                {
                    _isUnused = CalculateIsUnused();
                }
                return _isUnused.Value;
            }
        }

        #region AbstractObject
        /// <summary>
        /// Visibility follows the parent entity: attributes of a hidden reference entity are not
        /// user-visible.
        /// </summary>
        public override bool IsUserVisible { get { return !Parent.Hidden; } }

        public override bool IsMergeUnit { get { return false; } }
        #endregion

        public ReferenceEntity Parent { get { return (ReferenceEntity)GetParent(); } }

        ITopLevelReferenceElement IReferenceElementWithUsage.Parent => Parent;

        PropertyMetadata IReferenceElementWithUsage.IsUnusedPropertyMetadata => IsUnusedPropertyMetadata;

        #region Constructors

        /// <summary>
        /// Casts to the IParent form so that both public paths share the initialization in the next
        /// constructor.
        /// </summary>
        public ReferenceEntityAttribute(ReferenceEntity parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : this((IParent<ReferenceEntityAttribute>) parent, name, originalKey)
        { }

        public ReferenceEntityAttribute(IParent<ReferenceEntityAttribute> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : base(((IObject)parent).AsAbstractObject, name)
        {
            // OriginalKey is set through its setter under the write lock, so the initial key goes
            // through SetOriginalKey, and OnAfterInit runs only after the key is in place.
            EnterWriteLock();
            try
            {
                this.OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates a bare object with only a key, used by Kind for the loader and for merge;
        /// OriginalKey is filled in later by LoadCriticalPropertyAttributes or
        /// MergeRegularProperties.
        /// </summary>
        private ReferenceEntityAttribute(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        { }

        #region ModelAPIConstructor
        [ModelAPIConstructor]
        internal ReferenceEntityAttribute(IParent<ReferenceEntityAttribute> parent, BridaNia.ObjectKeys.ObjectKey key, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
            : base(((IObject) parent).AsAbstractObject, key, name)
        {
            EnterWriteLock();

            try
            {
                OriginalKey = originalKey;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        #endregion
        #endregion

        #region Undo/Redo
        /// <summary>
        /// Reads the original key and then the cached unused flag, in that order. This restores
        /// IsUnused as stored instead of recomputing it.
        /// </summary>
        public ReferenceEntityAttribute(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _originalKey);
            reader.Read(out bool isUnused);
            _isUnused = isUnused;
        }
        #endregion

        #region Serialization      
        public sealed override AbstractEntityAttributeKind AbstractEntityAttributeKind
        {
            get { return AbstractEntityAttributeKind<Kind>.Instance; }
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
            {
                writer.Write(_originalKey);
            }

            if (writer.ShouldSerialize(IsUnusedPropertyMetadata))
            {
                // Reading IsUnused here may trigger the referer scan if the flag is not cached
                // yet.
                writer.Write(IsUnused);
            }
        }

        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);

            // Assigns the field directly, so loading records no change and raises no update event,
            // unlike the OriginalKey setter.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if(saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);

            if(saver.ShouldSave(this, IsUnusedPropertyMetadata))
                saver.AddAttribute(IsUnusedPropertyMetadata, IsUnused);
        }
        #endregion

        #region Merge
        /// <summary>
        /// If merge set OriginalKey, the update event is raised here, after the property has been
        /// merged.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(OriginalKeyPropertyMetadata))
            {
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The foreign object is cast before the skip check, so it must be a
            // ReferenceEntityAttribute even when the key is skipped.
            var foreign = (ReferenceEntityAttribute)Match.ForeignObject;
            // A skipped key is reported to the caller through skippedProperties, and the local key
            // stays unchanged.
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
            {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
                return;
            }

            // Goes through SetOriginalKey, so an identical foreign key changes nothing.
            SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
        }
        #endregion

        #region Scope
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceEntityAttributeScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceEntityAttributeScopeCache(this);
        }
        #endregion

        #region AbstractObject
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
        
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The array is built on the first read and then reused, so base properties added
                // later would not show up here.
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { OriginalKeyPropertyDescriptor }).ToArray());
            }
        }      
        
        /// <summary>
        /// Resolves OriginalKey by name before deferring to the base lookup for every other
        /// property.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }
        
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Adds a message through addMessage when OriginalKey does not pass the mandatory
            // check.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion
        
        /// <summary>
        /// Returns the given type unchanged, so any type is accepted.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type)
        {
            return type; // Reference Entity Attribute has no restrictions in which type it has
        }

        #region AbstractAttribute
#region Child Collections

        /// <summary>
        /// Length, decimals and default value are the only child collections this attribute
        /// exposes.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return LengthCollectionMetadata;
                yield return DecimalsCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
            }
        }
#endregion
        #endregion

        #region Reference Entity Attribute Kind
        public sealed class Kind : AbstractEntityAttributeKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceEntityAttribute"; }
            }
            public override string DisplayName
            {
                get { return "Entity Attribute"; }
            }

            /// <summary>
            /// Both factory methods build the bare keyed instance; the loader or merge then fills
            /// in the properties.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader (ObjectKey key)
            {
                return new ReferenceEntityAttribute (key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceEntityAttribute(key);
            }

            /// <summary>
            /// Besides the base rule, attributes of this kind may only be placed under a
            /// ReferenceEntity kind.
            /// </summary>
            public override bool IsAllowedInKind (AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractEntityKind<ReferenceEntity.Kind>.Instance;
            }

            /// <summary>
            /// Lists the same properties, in the same order, as the instance's inherited list, with
            /// OriginalKey appended last.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor) LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LengthPropertyDescriptor, LengthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DecimalsPropertyDescriptor, DecimalsPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsAutoNumberPropertyDescriptor, IsAutoNumberPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor) DeleteRulePropertyDescriptor, DeleteRulePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DatabaseNamePropertyDescriptor, DatabaseNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalTypePropertyDescriptor, OriginalTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor) OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override bool IsSoftwareUnit
            {
                get { return true; }
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override string DocName
            {
                get { return "AttributeReference"; }
            }

            #region Event registration
            public override bool CountReferers
            {
                get { return true; }
            }
            #endregion
            public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return global::BridaNia.Model.Implementation.SoftwareUnitClass.EntityAttribute; }
            }
            
            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }
        #endregion

        /// <summary>
        /// Scope cache for the attribute that adds no entries beyond those of the base class.
        /// </summary>
        private class ReferenceEntityAttributeScopeCache : AbstractEntityAttributeScopeCache
        {
            public ReferenceEntityAttributeScopeCache(ReferenceEntityAttribute owner) : base(owner) { }

            /// <summary>
            /// Casts the base owner field back to the concrete attribute type.
            /// </summary>
            private new ReferenceEntityAttribute Owner
            {
                get { return (ReferenceEntityAttribute)owner; }
            }

            protected override void AddEntries()
            {
                base.AddEntries();
                //Nothing to add. If anyone is already refering the owner scope, it's shadowed by the AdvertisesScopeEntry.
                //Otherwise, analogous to TreeDataItem.
            }
        }
        
        /// <summary>
        /// Scope entry for the attribute that adds no behavior beyond the base entry apart from a
        /// typed Owner.
        /// </summary>
        private class ReferenceEntityAttributeScopeEntry : AbstractEntityAttributeScopeEntry
        {
            private new ReferenceEntityAttribute Owner
            {
                get { return (ReferenceEntityAttribute)OwnerObject; }
            }

            public ReferenceEntityAttributeScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceEntityAttribute owner)
                : base(parent, context, owner)
            {
            }
        }
    }
    #endregion
}
