/*
 * Adds a name-referable record that can serve as a data source, with a Description property and a
 * lazily found or created singleton anonymous structure wrapping the record. Description changes
 * pass through one normalising setter that records undo and raises property updates, and the same
 * field is written to binary and XML and read back, merged and validated. When attributes are
 * added or removed, the class pushes refreshes to referring asserts, test parameters and
 * advanced-query SQL. RefreshTypes creates or reuses the anonymous structure that
 * SingletonAnonymousStructure later finds again by scanning referers and then the eSpace's
 * anonymous structures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Internal.Db;
using BridaNia.Model.Enumerations;
using IObject = ServiceStudio.Model.Interfaces.IObject;

using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.ObjectKeys;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractNamedRecord : AbstractRecord, IDataSource, IReferedByName, IObjectWithDescription
    {
        public abstract bool IsAllowedInJoins { get; }
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.Interfaces.IDataSourceAttribute> PreviewableAttributes { get; }
        private string _description;
        /// <summary>
        /// Per-instance cache for Properties, built on the first read and reused afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
        /// <summary>
        /// Static, so a single list is shared by every instance and by all subclasses.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Only a newly created attribute triggers this, so data asserts that refer to the
            // record can pick up the new attribute.
            if (reason == UpdateReason.ChildCreated && collection == GetAttributesCollectionMetadata()) { this.ReferersOfType<global::ServiceStudio.Model.TestNodes.DataAssert>().Apply(assert => assert.RefreshAttributeValues()); }
            // Only test-value parameters whose parent is testable are refreshed, and the cast
            // assumes each referer is also an IObject.
            if (reason == UpdateReason.ChildCreated && collection == GetAttributesCollectionMetadata()) { this.ReferersOfType<IInputParameterWithTestValue>().Where(param => (param as IObject).AsAbstractObject.GetParent() is ITestableObject).Apply(param => param.RefreshTestAttributeValues()); }


            if (reason == UpdateReason.ChildDeleted || reason == UpdateReason.ChildCreated)
            {
                if (collection == GetAttributesCollectionMetadata())
                {
                    // Referring advanced-query records lead to their parent queries, and a query
                    // whose SQL is null is skipped.
                    this.ReferersOfType<AdvancedQueryRecord>().Select(r => r.Parent).Where(q => q.SQL != null).Apply(q => q.SQL.InvalidateSelfVerifyCache());
                }
            }
        }

        public override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            base.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            // Simple query records that refer to this record also drop their cached top-level
            // scope entries, because their scope depends on this record.
            this.ReferersOfType<SimpleQueryRecord>().Apply(queryRecord => queryRecord.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers());
        }

        public override AbstractRecord GetRecordWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            // The record is replaced only when it is the one being swapped, and otherwise it stays
            // itself.
            return from == this ? to : this;
        }

#region Anonymous Structures

        internal override void RefreshTypes()
        {
            base.RefreshTypes();
            
            AnonymousStructure anonStructure = SingletonAnonymousStructure;

            if (NeedsCompoundTypes) {

                if (anonStructure == null) {
                    // Only a SystemStructure supplies fixed keys for the anonymous structure, its
                    // attribute and its list, and other records pass null for all three.
                    var anonymousKey = this is SystemStructure ? (this as SystemStructure).AnonymousKey : null;
                    var anonymousAttributeKey = (this as SystemStructure)?.AnonymousAttributeKey;
                    var anonymousListKey = (this as SystemStructure)?.AnonymousListKey;
                    // A non-empty base name makes the eSpace look up or supply the structure for
                    // this record, and otherwise a new structure is built here with a single
                    // attribute that points back to this record.
                    if (this.GetBaseNameForCalculatedName(AnonymousStructureAttribute.Kind.Instance).IsNotEmpty()) {
                        anonStructure = OwnerESpace.GetAnonymousStructure(this.ToEnumerable(), anonymousKey, anonymousAttributeKey, anonymousListKey);
                    } else {
                        anonStructure = new AnonymousStructure(OwnerESpace, anonymousKey, anonymousListKey);
                        new AnonymousStructureAttribute(anonStructure, this, anonymousAttributeKey);
                    }
                }                
            
                // Runs both for a structure found earlier and for one just created, so its types
                // follow this record's current state.
                anonStructure.RefreshTypes();
            
            }
        }

        public AnonymousStructureAttribute SingletonAnonymousStructureField {
            // Single throws unless the structure has exactly one attribute, and a missing
            // structure fails on the null access.
            get { return SingletonAnonymousStructure.Attributes.Single(); }
        }
        
        internal override ListType Deprecated_RecordListType {
            get { return GetOrCreateSingletonAnonymousStructure().ListType; }
        }

        public AnonymousStructure GetOrCreateSingletonAnonymousStructure() {
            if (SingletonAnonymousStructure == null) {
                // RefreshTypes creates the structure only when NeedsCompoundTypes holds, so the
                // result can still be null.
                RefreshTypes();
            }
            return SingletonAnonymousStructure;
        }

        public AnonymousStructure SingletonAnonymousStructure {
            get {
                // The record's own referers are searched first, and structures that are being
                // replaced are skipped.
                var anonymousStruct = ReferersOfType<AnonymousStructureAttribute>().Select(a => a.Parent).FirstOrDefault(s => !s.IsBeingReplaced && s.RecordForWhichThisIsTheSingletonAnonymousStructure == this);
                if (anonymousStruct != null)
                {
                    return anonymousStruct;
                }
                // As a fallback, every anonymous structure in the eSpace is scanned under the same
                // two conditions.
                return OwnerESpace.AnonymousStructures.FirstOrDefault(s => !s.IsBeingReplaced && s.RecordForWhichThisIsTheSingletonAnonymousStructure == this);
            }            
        }

        AbstractType IDataSource.ElementType { get { return this; } }

#endregion
        public override string DisplayName
        {
            get
            {
                var displayName = base.DisplayName;
                var notClash = OwnerESpace.BasicTypes.Any(t => t.DisplayName == displayName);
                // When a basic type shares the record's display name, the result is that name, a
                // space and the kind's display name. For example, a record whose name equals a
                // basic type's display name gets the kind's name appended, and otherwise the name
                // is unchanged.
                return notClash ? displayName + " " + AbstractObjectKind.DisplayName : displayName;
            }
        }

        public override string DisplayNameForESpaceTree
        {
            // The eSpace tree always shows the plain name, without the suffix that DisplayName may
            // add.
            get { return base.DisplayName; }
        }
        
        public abstract AbstractNamedRecordKind AbstractNamedRecordKind { get; }

        public sealed override AbstractRecordKind AbstractRecordKind
        {
            get { return AbstractNamedRecordKind; }
        }

        #region IDescriptionObject

        public virtual PropertyMetadata GetDescriptionPropertyMetadata()
        {
            return DescriptionPropertyMetadataDefault;
        }

        private void SetDescription(string value, SetReason reason)
        {
            // Normalising before the comparison means that values which normalise to the stored
            // one create no undo entry and raise no update.
            value = value.FixEmptyStringAndNormalizeNewLines();

            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo change is recorded before the assignment, so the getter still
                    // captures the old value for undo.
                    Undo.Operations.CreateChangeField<AbstractNamedRecord, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(GetDescriptionPropertyMetadata());
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // Edits made through the property use the PropertyChanged reason, while merges
                // call SetDescription with the Merge reason.
                SetDescription(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        #region Properties

        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Description is appended after the base properties once, and the array is cached
                // for this instance.
                return properties ?? (properties = base.Properties.Concat(new[] { DescriptionPropertyDescriptor }).ToArray());
            }
        }

        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // The description is answered here without asking the base class.
            if (name == DescriptionPropertyDescriptor.Name) {
                return DescriptionPropertyDescriptor;
            }
                       
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // A message is added when the description is longer than 2000 characters.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }
        #endregion

        #region PropertyMetadata and PropertyDescriptors

        /// <summary>
        /// These static accessors let the undo operation read and restore the field directly,
        /// without going back through SetDescription.
        /// </summary>
        private static readonly Func<AbstractNamedRecord, string> _descriptionGetter = obj => obj._description;
        private static readonly Action<AbstractNamedRecord, string> _descriptionSetter = (obj, val) => obj._description = val;

        /// <summary>
        /// This is the default returned by GetDescriptionPropertyMetadata, which subclasses may
        /// override.
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadataDefault = new PropertyMetadata("Description", "Description", false, (string) string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The descriptor reads metadata through the virtual GetDescriptionPropertyMetadata and
        /// writes through the Description property, so edits made through it get normalisation,
        /// undo and notifications.
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<AbstractNamedRecord> DescriptionPropertyDescriptor =
            new DescriptionPropertyDescriptor<AbstractNamedRecord>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.String,                    
                    "Description",
                    "Description",
                    null,
                    null,
                    false,
                    false,
                     false,
                     true,
                     true,
                     true,
                     false,
                        
                    obj => null,
                    null
                    ),
                o => o.GetDescriptionPropertyMetadata(),
                obj => obj.Description,
                (obj, val) => obj.Description = val);

        #endregion Properties

        #region Ctor
        protected AbstractNamedRecord(AbstractObject parent) : 
            base(parent)
        {
            EnterWriteLock();
            try 
			{
                
			}
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractNamedRecord(ObjectKey key) :
            base(key)
        {
        }

        internal protected AbstractNamedRecord(AbstractObject parent, ObjectKey key) :
            base(parent, key) 
        {
            EnterWriteLock();
            try {
            
            }
            finally
            {
                ExitWriteLock();
            }

        }
        #endregion

        #region Serialization

        protected AbstractNamedRecord(IUndoDeserializer reader) :
            base(reader)
        {
            // The description is read right after the base state, where Serialize writes it.
            reader.Read(out _description);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Description
            if (writer.ShouldSerialize(GetDescriptionPropertyMetadata()))
            {
                // Written only when the writer says the description metadata should be serialised.
                writer.Write(_description);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Loading assigns the field directly, so no undo entry and no property update is
            // produced.
            _description = loader.GetString(GetDescriptionPropertyMetadata());
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            //Description
            if (saver.ShouldSave(this, GetDescriptionPropertyMetadata()))
            {
                // Added as an XML attribute only when the saver decides the description should be
                // saved for this object.
                saver.AddAttribute(GetDescriptionPropertyMetadata(), _description);
            }
        }

        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // The update is raised only if the merge actually set the description.
            if (wasSet(GetDescriptionPropertyMetadata())) OnPropertyUpdate(GetDescriptionPropertyMetadata());
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The cast assumes the merged foreign object is also an AbstractNamedRecord.
            var match = (AbstractNamedRecord)Match.ForeignObject;
			
            #region Description
            if (MergeExtensions.SkipProperty(Match, GetDescriptionPropertyMetadata()))
            {
                // The skipped property is added to the caller's set instead of being merged.
                skippedProperties.Add(GetDescriptionPropertyMetadata());
            }
            else
            {
                // Going through SetDescription means the merged value is normalised, recorded for
                // undo and announced.
                SetDescription(match.Description, SetReason.Merge);
            }
            #endregion
        }
        #endregion Merge

        #region Refresh

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);    
        }

        #endregion Refresh

        #region IDescriptionObject

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return GetDescriptionPropertyMetadata(); }
        }

        string IObjectWithDescription.CompleteDescription
        {
            get { return Description; }
        }

        #endregion IDescriptionObject

        #region Properties

        private List<IPropertyDescriptor> specificProperties;
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built lazily on first access and cached for this instance.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        DescriptionPropertyDescriptor
                    };
                }

                return specificProperties;
            }
        }


        private List<IPropertyDescriptor> propertyCollection;

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type serialises the first build across all instances, because
                // inheritedProperties is shared static state.
                lock(typeof(AbstractNamedRecord))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // copy all properties from base class
                        propertyCollection.AddRange(inheritedProperties);
                        // and now copy all specific properties from the classes that inherit this.                        
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Lets subclasses reorder the combined list once, before it is cached and
                        // returned.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        #endregion


        protected class AbstractNamedRecordScopeCache : AbstractRecordScopeCache
        {
            private AbstractNamedRecord Owner
            {
                // The cast matches the constructor, which only accepts an AbstractNamedRecord as
                // owner.
                get { return (AbstractNamedRecord)owner; }
            }

            public AbstractNamedRecordScopeCache(AbstractNamedRecord owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Adds no scope entries beyond those of the base record cache.
                base.AddEntries();
            }
        }

        protected class AbstractNamedRecordScopeEntry : AbstractRecordScopeEntry
        {
            private AbstractNamedRecord Owner
            {
                // Casts the base entry's owner object back to this record type.
                get { return (AbstractNamedRecord)OwnerObject; }
            }

            public AbstractNamedRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractNamedRecord owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}
