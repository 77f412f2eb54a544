/*
 * Handles persistence, reference upkeep, rebinding and merge for QueryOrderByAttribute. The undo
 * deserializing constructor reads the four fields in the order Serialize writes them. XML load and
 * save go through property metadata, and the attribute is saved together with its previous-value
 * metadata. ReplaceReferences goes through the Set methods with ReferenceReplaced, so a lost
 * attribute leaves its name behind, while CleanupReferences just nulls the fields. Rebind and
 * merge both use the remembered name to reattach or record an attribute that cannot be mapped.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using System;
using System.Collections.Generic;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model
{
    public sealed partial class QueryOrderByAttribute
    {


        /// <summary>
        /// Fields are assigned directly, with no setters, undo entries, referer links or events.
        /// The read order must stay the same as the write order in Serialize.
        /// </summary>
        public QueryOrderByAttribute(Undo.IUndoDeserializer reader) : base(reader)
        {
            reader.Read<global::BridaNia.Model.Implementation.Enumerations.Sort>(out _sort);
            reader.Read<SimpleQueryRecord>(out _queryRecord);
            reader.Read<AbstractEntityAttribute>(out _attribute);
            reader.Read(out _previousAttributeValue);
        }

        /// <summary>
        /// Each field is written only when the writer asks for its metadata; the order must match
        /// the deserializing constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(SortPropertyMetadata))
            {
                writer.Write(_sort);
            }
            if (writer.ShouldSerialize(QueryRecordPropertyMetadata))
            {
                writer.Write(_queryRecord);
            }
            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write(_attribute);
            }
            if (writer.ShouldSerialize(PreviousAttributeValuePropertyMetadata))
            {
                writer.Write(_previousAttributeValue);
            }
        }

        /// <summary>
        /// Assigns the raw fields with no undo, events or named-reference registration;
        /// InnerRefreshState later resolves a loaded previous name after import.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // ReSharper disable once PossibleInvalidOperationException
            _sort = loader.GetEnum<global::BridaNia.Model.Implementation.Enumerations.Sort>(SortPropertyMetadata);
            _queryRecord = loader.LoadReference<SimpleQueryRecord>(this, QueryRecordPropertyMetadata);
            _attribute = loader.LoadReference<AbstractEntityAttribute>(this, AttributePropertyMetadata);
            _previousAttributeValue = loader.GetPreviousValue(PreviousAttributeValuePropertyMetadata);
        }

        /// <summary>
        /// Passes the previous-value metadata along with the attribute reference. The previous name
        /// is written only when there is no attribute, so a resolved attribute does not keep a
        /// stale name in the file.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, SortPropertyMetadata))
            {
                // ReSharper disable once PossibleInvalidOperationException
                saver.AddAttribute(SortPropertyMetadata, _sort);
            }
            if (saver.ShouldSave(this, QueryRecordPropertyMetadata))
            {
                saver.SaveReference(this, QueryRecordPropertyMetadata, null, _queryRecord == null ? null : _queryRecord);
            }
            if (saver.ShouldSave(this, AttributePropertyMetadata))
            {
                saver.SaveReference(this, AttributePropertyMetadata, PreviousAttributeValuePropertyMetadata, _attribute == null ? null : _attribute);
            }
            if (saver.ShouldSave(this, PreviousAttributeValuePropertyMetadata) && _previousAttributeValue != null && _attribute == null)
            {
                saver.AddAttribute(PreviousAttributeValuePropertyMetadata, _previousAttributeValue);
            }
        }

        /// <summary>
        /// The new object is cast with "as", so a wrong type becomes null. A null query record then
        /// deletes the entry, and a null attribute keeps the old name if the entry is not a zombie.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_queryRecord != null && ReferenceEquals(previousObject, _queryRecord))
            {
                SimpleQueryRecord newQueryRecord = newObject as SimpleQueryRecord;
                SetQueryRecord(newQueryRecord, SetReason.ReferenceReplaced);
            }
            if (_attribute != null && ReferenceEquals(previousObject, _attribute))
            {
                AbstractEntityAttribute newAttribute = newObject as AbstractEntityAttribute;
                SetAttribute(newAttribute, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the fields raw, with no undo, previous name or deletion, and asserts that change
        /// tracking is off.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_queryRecord != null && ReferenceEquals(previousObject, _queryRecord))
            {
                _queryRecord = null;
            }
            if (_attribute != null && ReferenceEquals(previousObject, _attribute))
            {
                _attribute = null;
            }
        }

        /// <summary>
        /// Lazily yields the base referenced objects, then the query record and the attribute when
        /// set. The previous value is a name, not an object, so it is not yielded.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject item in base.ReferedObjects)
                {
                    yield return item;
                }
                if (_queryRecord != null)
                    yield return _queryRecord;
                if (_attribute != null)
                    yield return _attribute;
            }
        }

        #region Rebind
        /// <summary>
        /// Returns true when there is nothing to bind or binding succeeds, and false when the name
        /// matches but binding fails. Example: previous name "Age" and an attribute renamed to
        /// "age" match case-insensitively. Binding then also requires the name used in the
        /// reference to match, and the descriptor and rebind checks to pass.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            bool bindAll = true;
            string referenceToRebind = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            string newName = ((IObject)renamedObj).AsAbstractObject.Name;
            if (PreviousAttributeValue != null && newName.EqualsIgnoreCase(PreviousAttributeValue.PreviousName))
            {
                if (renamedObj is not AbstractEntityAttribute convertedNewReferedValue)
                {
                    bindAll = false;
                }
                else if (referenceToRebind.EqualsIgnoreCase(PreviousAttributeValue.PreviousNameUsedInReference) && AttributePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(AttributePropertyDescriptor, renamedObj))
                {
                    // The Attribute setter already clears the previous value when given a non-null
                    // attribute; the explicit reset keeps the outcome clear.
                    Attribute = convertedNewReferedValue;
                    PreviousAttributeValue = null;
                }
                else
                {
                    bindAll = false;
                }
            }

            return bindAll;
        }
        /// <summary>
        /// Yields at most one name, the unresolved attribute's.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousAttributeValue != null)
                    yield return PreviousAttributeValue.PreviousName;
            }
        }

        #endregion



        #region Merge
        /// <summary>
        /// Raises one property update for each property the merge reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(SortPropertyMetadata))
            {
                OnPropertyUpdate(SortPropertyMetadata);
            }

            if (wasSet(QueryRecordPropertyMetadata))
            {
                OnPropertyUpdate(QueryRecordPropertyMetadata);
            }

            if (wasSet(AttributePropertyMetadata))
            {
                OnPropertyUpdate(AttributePropertyMetadata);
            }

            if (wasSet(PreviousAttributeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
            }
        }
        /// <summary>
        /// The previous value is merged first so that the attribute step below can override it.
        /// References are mapped from the foreign tree to the local one, and a mapped zombie counts
        /// as absent.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            QueryOrderByAttribute foreignObj = (QueryOrderByAttribute)Match.ForeignObject;

            if (Match.SkipProperty(PreviousAttributeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousAttributeValuePropertyMetadata);
            }
            else
            {

                // Takes the foreign object's PreviousValue instance as it is.
                SetPreviousAttributeValue(foreignObj.PreviousAttributeValue, SetReason.Merge);
            }


            if (Match.SkipProperty(SortPropertyMetadata))
            {
                skippedProperties.Add(SortPropertyMetadata);
            }
            else
            {
                SetSort(foreignObj.Sort, SetReason.Merge);
            }


            if (Match.SkipProperty(QueryRecordPropertyMetadata))
            {
                skippedProperties.Add(QueryRecordPropertyMetadata);
            }
            else
            {
                SimpleQueryRecord foreignQueryRecord = foreignObj.QueryRecord;
                SimpleQueryRecord fixedForeignQueryRecord = foreignQueryRecord == null ? null : (SimpleQueryRecord)MatchTree.ForeignToLocal(foreignQueryRecord);
                if (fixedForeignQueryRecord != null && fixedForeignQueryRecord.IsZombie)
                    fixedForeignQueryRecord = null;
                // A null here deletes this entry through SetQueryRecord.
                SetQueryRecord(fixedForeignQueryRecord, SetReason.Merge);
            }

            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
            }
            else
            {
                AbstractEntityAttribute foreignAttribute = foreignObj.Attribute;
                AbstractEntityAttribute fixedForeignAttribute = foreignAttribute == null ? null : (AbstractEntityAttribute)MatchTree.ForeignToLocal(foreignAttribute);
                if (fixedForeignAttribute != null && fixedForeignAttribute.IsZombie)
                    fixedForeignAttribute = null;
                // The foreign side had an attribute with no live local match, so its name is
                // remembered before the attribute is set to null. Because the reason is Merge,
                // SetAttribute does not overwrite that name.
                if (fixedForeignAttribute == null && foreignAttribute != null)
                {
                    IReferedByName nameRef = foreignAttribute;
                    PreviousAttributeValue = new PreviousValue(this, nameRef);
                }
                SetAttribute(fixedForeignAttribute, SetReason.Merge);
            }
        }
        #endregion


        #region Scope
        /// <summary>
        /// Scope entries for this entry add nothing beyond what the base order-item scope provides.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new QueryOrderByAttributeScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new QueryOrderByAttributeScopeCache(this);
        }
        private class QueryOrderByAttributeScopeCache : AbstractQueryOrderItemScopeCache
        {
            private new QueryOrderByAttribute Owner { get { return (QueryOrderByAttribute)owner; } }

            public QueryOrderByAttributeScopeCache(QueryOrderByAttribute owner) : base(owner)
            {
            }

            /// <summary>
            /// Only the base entries are added.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        private class QueryOrderByAttributeScopeEntry : AbstractQueryOrderItemScopeEntry
        {
            private new QueryOrderByAttribute Owner { get { return (QueryOrderByAttribute)OwnerObject; } }

            public QueryOrderByAttributeScopeEntry(ScopeEntry parent, AbstractObject context, QueryOrderByAttribute owner) : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}
