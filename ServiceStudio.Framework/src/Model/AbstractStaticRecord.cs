/*
 * Keeps a static record's name and optional model folder, and carries both through editing,
 * reference replacement, merge, binary and XML save/load, and undo. Edits go through SetName and
 * SetFolder, which take the write lock, record the change through Operations.CreateChangeField,
 * assign the field and then raise OnPropertyUpdate. The static metadata and descriptors built in
 * the static constructor are what the property grid, serializers and merge use to identify the two
 * properties. Folder assignment made through SetFolder also keeps the folders' referer lists in
 * step, registering this record on the new folder and removing it from the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Base of the records of a static entity (StaticRecord, CustomStaticRecord, MetaStaticRecord,
    /// ReferenceStaticRecord): a named record (its identifier) that may sit in a model folder.
    /// </summary>
    public abstract partial class AbstractStaticRecord : AbstractPredefinedRecord, IObjectWithModelFolder, IReferer, IObjectWithWritableName
    {
        private string _name;
        private AbstractModelFolder _folder;
        /// <summary>
        /// These static accessor pairs let Operations.CreateChangeField read and write the private
        /// fields; one pair serves every instance.
        /// </summary>
        private static readonly Func<AbstractStaticRecord, string> _nameGetter = obj => obj._name;
        private static readonly Action<AbstractStaticRecord, string> _nameSetter = (obj, val) => obj._name = val;
        private static readonly Func<AbstractStaticRecord, AbstractModelFolder> _folderGetter = obj => obj._folder;
        private static readonly Action<AbstractStaticRecord, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        public static readonly NamePropertyDescriptor<AbstractStaticRecord> NamePropertyDescriptor;
        public static readonly ModelObjectPropertyDescriptor<AbstractStaticRecord, AbstractModelFolder> FolderPropertyDescriptor;
        /// <summary>
        /// A per-instance cache of the property list, built on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        public abstract AbstractStaticRecordKind AbstractStaticRecordKind { get; }

        /// <summary>
        /// Sealed so the predefined-record kind always follows the static-record kind that each
        /// subclass supplies.
        /// </summary>
        public sealed override AbstractPredefinedRecordKind AbstractPredefinedRecordKind
        {
            get { return AbstractStaticRecordKind; }
        }

        #region Name

        /// <summary>
        /// The reason decides the checks: only PropertyChanged runs NameClash, so merge-set names
        /// are kept as given while user and constructor names take whatever NameClash returns for
        /// this record.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            // The comparison uses the normalized value, so a set that normalizes to the current
            // name takes no lock, records no change and raises no event.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // Passes the old Name and the new value; the owner eSpace's
                        // SkipOnBeforeNameChange flag can suppress this notification.
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Runs before the assignment, while the getter still returns the old name.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only here; writes go through the public SetName or the merge path.
        /// </summary>
        public sealed override string Name { get => _name; }

        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// A static record is referred to by its name, so it always has one.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        #endregion

        #region Folder

        /// <summary>
        /// The folder is compared by reference, so an equal but distinct folder object still counts
        /// as a change.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (!ReferenceEquals(_folder, value))
            {
                EnterWriteLock();
                try
                {
                    // Only user edits are validated; merge and reference replacement pass folders
                    // that are already resolved.
                    if (reason == SetReason.PropertyChanged)
                    {
                        // The value is passed by ref, so validation may replace the folder that is
                        // then stored.
                        this.ValidateFolderChange(ref value);
                    }

                    // Captured before the field is overwritten, so the old folder can drop this
                    // record from its referers after the new one adds it.
                    AbstractModelFolder previousFolder = _folder;
                    Operations.CreateChangeField<AbstractStaticRecord, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    _folder?.AddReferer(this);
                    previousFolder?.RemoveReferer(this);
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public AbstractModelFolder Folder
        {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata => FolderPropertyMetadata;

        #endregion

        #region Attribute values

        /// <summary>
        /// The value this record holds for the given attribute of its entity, or null when it
        /// holds none.
        /// </summary>
        public AbstractExpression TryToGetValueForAttribute(AbstractAttribute attribute)
        {
            // Cast throws if any attribute value is not an AbstractStaticRecordAttributeValue; a
            // missing attribute gives null through the null-conditional.
            return GetAttributeValues().Cast<AbstractStaticRecordAttributeValue>().FirstOrDefault(v => v.GetAttribute() == attribute)?.Value;
        }

        /// <summary>
        /// The value this record holds for the given attribute; every record holds one value per
        /// attribute of its entity, so a missing one throws.
        /// </summary>
        public AbstractExpression GetValueForAttribute(AbstractAttribute attribute)
        {
            // First throws InvalidOperationException when no value matches the attribute.
            return GetAttributeValues().Cast<AbstractStaticRecordAttributeValue>().First(v => v.GetAttribute() == attribute).Value;
        }

        #endregion

        #region Properties

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once as an array of the base properties followed by Name and Folder, so
                // later reads return the same array.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        FolderPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Only the two descriptor names are checked here; any other name falls through to the base
        /// lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name) return FolderPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #endregion

        #region References

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // Acts only when a folder is set and it is the object being replaced.
            if (_folder is { } one && previousObject == one)
            {
                // The as cast turns a replacement that is not a model folder into null;
                // ReferenceReplaced skips folder validation.
                SetFolder(newObject as AbstractModelFolder, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Change tracking must be off, because the folder is cleared directly with no change
            // record, no referer removal and no update event.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_folder is { } one && previousObject == one)
            {
                _folder = null;
            }
        }

        /// <summary>
        /// Lists the base's referred objects first, then the folder when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject subObject in base.ReferedObjects)
                {
                    yield return subObject;
                }
                if (_folder != null)
                {
                    yield return _folder;
                }
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// Raises an update only for the properties the merge actually set, after the base has
        /// raised its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(FolderPropertyMetadata)) OnPropertyUpdate(FolderPropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The matched foreign object must be an AbstractStaticRecord, or the cast throws.
            var matchedObject = (AbstractStaticRecord)this.Match.ForeignObject;
            // Skipped properties are collected for the caller rather than merged.
            if (this.Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(matchedObject.Name, SetReason.Merge);
            if (this.Match.SkipProperty(FolderPropertyMetadata))
                skippedProperties.Add(FolderPropertyMetadata);
            else
            {
                // The foreign folder is mapped to its local counterpart through the match tree,
                // not referenced directly.
                var foreignFolder = matchedObject.Folder;
                // A zombie local counterpart is dropped to null rather than referenced.
                var mergedFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
                if (mergedFolder != null && mergedFolder.IsZombie)
                    mergedFolder = null;
                // Merge skips folder validation and NameClash-free naming alike, but still records
                // the change and updates referers.
                this.SetFolder(mergedFolder, SetReason.Merge);
            }
        }

        #endregion

        #region Load/Save

        /// <summary>
        /// Each value is written only when the writer allows it; the undo constructor reads both
        /// back unconditionally in this order.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
            if (writer.ShouldSerialize(FolderPropertyMetadata)) { writer.Write(_folder); }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Fields are set directly, with no change record, event, or referer registration done
            // here.
            _name = loader.GetString(NamePropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
            // The folder is saved as a reference to the folder object, not as its contents.
            if (saver.ShouldSave(this, FolderPropertyMetadata)) { saver.SaveReference(this, FolderPropertyMetadata, null, _folder); }
        }

        #endregion

        #region Scope

        /// <summary>
        /// Adds no scope entries of its own; AddEntries only delegates to the base.
        /// </summary>
        protected class AbstractStaticRecordScopeCache : AbstractPredefinedRecordScopeCache
        {
            private AbstractStaticRecord Owner { get { return (AbstractStaticRecord)this.owner; } }

            public AbstractStaticRecordScopeCache(AbstractStaticRecord owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractStaticRecordScopeEntry : AbstractPredefinedRecordScopeEntry
        {
            private AbstractStaticRecord Owner { get { return (AbstractStaticRecord)this.OwnerObject; } }

            public AbstractStaticRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractStaticRecord owner) : base(parent, context, owner)
            {
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The Name descriptor is an identifier whose writes go through the public SetName, so
        /// edits from a descriptor get name-clash handling; the Folder descriptor writes through
        /// the Folder setter, so they get folder validation.
        /// </summary>
        static AbstractStaticRecord()
        {
            // The name is set like an entity attribute's, the folder like every model folder property.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            NamePropertyDescriptor = new NamePropertyDescriptor<AbstractStaticRecord>(
                new PropertyDescriptorInfo(PropertyType.Identifier, "Name", ModelFrameworkConstants.PropertyDisplayNames.AbstractStaticRecord_Name, null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));
            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractStaticRecord, AbstractModelFolder>(
                new PropertyDescriptorInfo(PropertyType.Folder, "Folder", ModelFrameworkConstants.PropertyDisplayNames.AbstractStaticRecord_Folder, null, null, false, false, false, false, false, true, false, obj => null, null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);
        }

        /// <summary>
        /// SetName runs with PropertyChanged here, so a new record's name goes through NameClash;
        /// SetName takes the write lock again inside this one.
        /// </summary>
        protected AbstractStaticRecord(AbstractObject parent, string name)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Leaves the name null and no folder; values are expected to come later, for instance from
        /// LoadPropertyAttributes.
        /// </summary>
        protected AbstractStaticRecord(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Same naming path as the parent-only constructor, but with a given object key.
        /// </summary>
        protected internal AbstractStaticRecord(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the values in the order Serialize writes them.
        /// </summary>
        protected AbstractStaticRecord(IUndoDeserializer reader)
            : base(reader)
        {
            // These fields are set directly, so no referer registration or update event happens
            // here.
            reader.Read(out _name);
            reader.Read(out _folder);
        }

        #endregion
    }
}
