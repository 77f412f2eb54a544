/*
 * Defines the shared base for one step in a data table's operation tree. Its parent is a
 * DataTable. The step's result type is computed and cached, together with a validity flag:
 * invalidating it clears the flag and passes the invalidation up to the consuming step or to the
 * table. The next read of ResultingType then recomputes the type from GetFieldsForType. When the
 * type reference is lost, a name-based PreviousValue is kept so that a later rebind, refresh or
 * merge can restore it. The class also owns the Metadata child sequence, handles binary/undo and
 * XML persistence and merging, finds consumer steps through referers, and reorders preview
 * attribute display orders across the local scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.ModelFeatures;
using IReferer = ServiceStudio.Model.Interfaces.IReferer;
using BridaNia.Model.Implementation;
using BridaNia.Model.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.DataSetOperations.CombineSources;
using Culture = BridaNia.Model.Enumerations.Culture;
using IOperation = BridaNia.Model.Logic.Aggregates.Full.IOperation;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    #region Delegates and Constants
    public abstract partial class AbstractTableOperation : AbstractObject, IOperation, ITableOperation, IObjectWithPropertiesReferedByName, IReferer, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Subclasses report the fields their output has. CalculateResultingType turns them into a
        /// list type: no fields gives a list of the unknown record type, one unnamed field gives a
        /// list of that field's type, and anything else gives a list of an anonymous structure.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractTableOperation.FieldInformation> GetFieldsForType();
        /// <summary>
        /// The move methods read this collection from the local scope root operation, not from this
        /// step, and renumber each item's DisplayOrder.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AttributeReference> PreviewAttributes { get; }

        /// <summary>
        /// Result of the last preview run of this step, set by the data set editor; it is not part
        /// of the model and is not saved.
        /// </summary>
        public QueryResult PreviewData { get; set; }
        /// <summary>
        /// These static getter/setter pairs read and write the raw field directly.
        /// Undo.Operations.CreateChangeField receives them so that undo can restore the field
        /// without running SetResultingType's referer and previous-value logic.
        /// </summary>
        private static readonly Func<AbstractTableOperation, AbstractType> _resultingTypeGetter =
            (AbstractTableOperation obj) => { return obj._resultingType; };

        private static readonly Action<AbstractTableOperation, AbstractType> _resultingTypeSetter =
            (AbstractTableOperation obj, AbstractType val) => { obj._resultingType = val; };

        /// <summary>
        /// This pair is the raw-field accessor for the previous value, given to the undo recorder
        /// by SetPreviousResultingTypeValue so that undo bypasses named-reference registration.
        /// </summary>
        private static readonly Func<AbstractTableOperation, PreviousValue> _previousResultingTypeValueGetter =
            (AbstractTableOperation obj) => { return obj._previousResultingTypeValue; };

        private static readonly Action<AbstractTableOperation, PreviousValue> _previousResultingTypeValueSetter =
            (AbstractTableOperation obj, PreviousValue val) => { obj._previousResultingTypeValue = val; };
    }
    #endregion Delegates and Constants

    #region PropertyMetadata and CollectionMetadata
    partial class AbstractTableOperation
    {
        /// <summary>
        /// This metadata identifies the ResultingType property to the serializers. Serialize,
        /// SavePropertyAttributes, LoadPropertyAttributes and the merge code all use it as the key,
        /// and OnPropertyUpdate uses it to raise change events.
        /// </summary>
        public static readonly PropertyMetadata ResultingTypePropertyMetadata =
                new PropertyMetadata("ResultingType",
                                     null,
                                     false,
                                     string.Empty,
                                     true,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     true,
                                     null);

        /// <summary>
        /// No field backs this metadata. SavePropertyAttributes writes it as true when
        /// ResultingType is not saved, and LoadPropertyAttributes stores its negation in the
        /// validity flag. A skipped type therefore loads as stale and is recomputed on its first
        /// read.
        /// </summary>
        public static readonly PropertyMetadata ResultingTypeWasSkippedPropertyMetadata =
                new PropertyMetadata("ResultingTypeWasSkipped",
                                     null,
                                     false,
                                     string.Empty,
                                     false,
                                     false,
                                     false,
                                     false,
                                     true,
                                     false,
                                     true,
                                     false,
                                     true,
                                     true,
                                     false,
                                     true,
                                     false,
                                     true,
                                     null);

        /// <summary>
        /// This metadata is for the name-based fallback reference. SavePropertyAttributes writes it
        /// only while ResultingType is null, so a bound type is never saved alongside a leftover
        /// name.
        /// </summary>
        public static readonly PropertyMetadata PreviousResultingTypeValuePropertyMetadata =
                new PropertyMetadata("PreviousResultingTypeValue",
                                     "",
                                     false,
                                     string.Empty,
                                     true,
                                     false,
                                     false,
                                     false,
                                     true,
                                     false,
                                     true,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     false,
                                     true,
                                     null);

        /// <summary>
        /// This raw accessor pair for the Metadata sequence is used by the private Metadata setter,
        /// so that undo can swap the sequence instance back.
        /// </summary>
        private static readonly Func<AbstractTableOperation, ISSSequence<AbstractMetadata>> _metadataGetter =
            (AbstractTableOperation obj) => { return obj._metadata; };

        private static readonly Action<AbstractTableOperation, ISSSequence<AbstractMetadata>> _metadataSetter =
            (AbstractTableOperation obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };

        /// <summary>
        /// This collection metadata describes the Metadata children. AcceptsKindInCollection,
        /// GetChildCollectionMetadataForKind, child add/remove events and XML load/save all refer
        /// to it, and its kind type is AbstractMetadataKind.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata =
                new CollectionMetadata(CollectionIndex.Metadata,
                                       null,
                                       false,
                                       false,
                                       true,
                                       false,
                                       false,
                                       false,
                                       false,
                                       null,
                                       "All",
                                       false,
                                       typeof(AbstractMetadataKind),
                                       false,
                                       true,
                                       false,
                                       false,
                                       true,
                                       false,
                                       false,
                                       false,
                                       false,
                                       false);

        /// <summary>
        /// This raw accessor pair for the validity flag is handed to the undo recorder in the
        /// ResultingTypeValueIsValid setter, so undoing restores the flag without notifying
        /// OwnerESpace again.
        /// </summary>
        private static readonly Func<AbstractTableOperation, bool> _resultingTypeValueIsValidGetter =
            (AbstractTableOperation obj) => { return obj._resultingTypeValueIsValid; };

        private static readonly Action<AbstractTableOperation, bool> _resultingTypeValueIsValidSetter =
            (AbstractTableOperation obj, bool val) => { obj._resultingTypeValueIsValid = val; };
    }
    #endregion PropertyMetadata and CollectionMetadata

    #region PropertyDescriptors
    partial class AbstractTableOperation
    {
        /// <summary>
        /// This descriptor ties ResultingType to its PreviousResultingTypeValue through the paired
        /// getters and setters. Rebind uses it to check validity, InnerRefreshState uses it to
        /// resolve a type from the stored name and to coerce the value, and ValidateProperties uses
        /// it for the mandatory check.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AbstractTableOperation, AbstractType> ResultingTypePropertyDescriptor =
            new ReferedByNamePropertyDescriptor<AbstractTableOperation, AbstractType>(
                new PropertyDescriptorInfo(PropertyType.ResultingType,
                                           "ResultingType",
                                           "ResultingType",
                                           null,
                                           null,
                                           true,
                                           false,
                                           true,
                                           false,
                                           false,
                                           false,
                                           false,
                                           (IObject obj) => { return null; },
                                           null),
                (AbstractTableOperation o) => { return ResultingTypePropertyMetadata; },
                (AbstractTableOperation obj) => { return obj.ResultingType; },
                (AbstractTableOperation obj, AbstractType val) => { obj.ResultingType = val; },
                (AbstractTableOperation obj) => { return obj.PreviousResultingTypeValue; },
                (AbstractTableOperation obj, PreviousValue val) => { obj.PreviousResultingTypeValue = val; });

        /// <summary>
        /// The previous-value descriptor is given ResultingTypePropertyDescriptor as its companion
        /// and receives no setter; assignments go through the ResultingType descriptor's
        /// previous-value setter.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<AbstractTableOperation> PreviousResultingTypeValuePropertyDescriptor =
            new PreviousValuePropertyDescriptor<AbstractTableOperation>(
                new PropertyDescriptorInfo(PropertyType.PreviousResultingTypeValue,
                                           "PreviousResultingTypeValue",
                                           "PreviousResultingTypeValue",
                                           null,
                                           null,
                                           true,
                                           false,
                                           false,
                                           false,
                                           false,
                                           false,
                                           false,
                                           (IObject obj) => { return null; },
                                           null),
                (AbstractTableOperation o) => { return PreviousResultingTypeValuePropertyMetadata; },
                (AbstractTableOperation obj) => { return obj.PreviousResultingTypeValue; },
                ResultingTypePropertyDescriptor);
    }
    #endregion PropertyDescriptors

    partial class AbstractTableOperation
    {
        /// <summary>
        /// The sequence starts as a shared empty sequence. InitializeCollectionDuringLoad and
        /// Collections.Initialize in AddChild replace it with a sequence owned by this object
        /// before any child is added.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// This is the cached result of CalculateResultingType, or a type set by merge or reference
        /// replacement. It is null when no type is bound; in that case PreviousResultingTypeValue
        /// may hold the name to rebind to.
        /// </summary>
        private AbstractType _resultingType;
        /// <summary>
        /// False means _resultingType is stale. The ResultingType getter, when allowed to refresh,
        /// recomputes the type and sets this back to true.
        /// </summary>
        private bool _resultingTypeValueIsValid;
        /// <summary>
        /// While this value is non-null it is registered with OwnerESpace as a named reference;
        /// SetPreviousResultingTypeValue keeps the registration in step with the field.
        /// </summary>
        private PreviousValue _previousResultingTypeValue;
        /// <summary>
        /// This is a per-instance cache of Properties, built on the first read and reused
        /// afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Being static fields of the abstract class, these lists are shared by every instance of
        /// every derived step type. Once built, they are returned as the same list objects each
        /// time.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region IOperation
        IEnumerable<string> IOperation.TextResourcesIds
        {
            get { return GetTextResourcesIds(); }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IOperation.Metadata
        {
            get
            {
                // The lambda reads Metadata on every access, so the wrapper always sees the
                // current sequence even after AddChild or a load replaces it. The c => c
                // conversion works because AbstractMetadata is used as IMetadata.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        IEnumerable<BridaNia.Model.ITextResource> IOperation.TextResources
        {
            get
            {
                // A missing TextResources object or a null Resources list both come out as an
                // empty enumeration.
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        T IOperation.CreateMetadata<T>(string name, string managedBy)
        {
            // The new metadata gets this operation as its parent, and managedBy is passed as the
            // only extra constructor argument.
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        void IOperation.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The model's Culture enumeration is converted to a CultureInfo before the shared
            // translation helper is called.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IOperation.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion // IOperation

        /// <summary>
        /// The DataTable is cast to IParent so that construction goes through the common parent
        /// constructor.
        /// </summary>
        protected AbstractTableOperation(DataTable parent) : this((IParent<AbstractTableOperation>) parent) { }

        /// <summary>
        /// Invalidating every cache after initialisation clears the validity flag, so the first
        /// read of ResultingType computes the type. It also calls InvalidateParentType, so the
        /// table or consumer above learns of the new step.
        /// </summary>
        public override void OnAfterInit()
        {
            base.OnAfterInit();
            InvalidateAllCacheProperties();
        }

        #region Serialization/Deserialization
        /// <summary>
        /// The write lock is taken and released around an empty block, so construction waits for
        /// any holder of that lock.
        /// </summary>
        protected AbstractTableOperation(IParent<AbstractTableOperation> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Only the empty Metadata sequence is set here. The validity flag stays false, so the
        /// resulting type is computed on its first read.
        /// </summary>
        protected AbstractTableOperation(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Values are read in the same order Serialize writes them for undo: type, validity flag,
        /// previous value, metadata. Any change to one method must be made to the other.
        /// </summary>
        protected AbstractTableOperation(IUndoDeserializer reader) : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _resultingType);
            reader.Read(out _resultingTypeValueIsValid);
            reader.Read(out _previousResultingTypeValue);
            reader.Read(out _metadata);

            // A null sequence from the reader is replaced, so the rest of the class can assume
            // Metadata is never null.
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// The validity flag is written only inside the ResultingType block and only when
        /// writer.ForUndo is set, so it travels with undo snapshots and not with other binary
        /// output.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ResultingTypePropertyMetadata))
            {
                writer.Write(_resultingType);
                if (writer.ForUndo)
                {
                    writer.Write(_resultingTypeValueIsValid);
                }
            }
            if (writer.ShouldSerialize(PreviousResultingTypeValuePropertyMetadata))
            {
                writer.Write(_previousResultingTypeValue);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The validity flag is the negation of the skipped attribute. A file that stored the
            // type loads as valid; one marked as skipped loads as stale and recomputes.
            _resultingType = loader.LoadReference<AbstractType>(this, ResultingTypePropertyMetadata);
            _resultingTypeValueIsValid = !loader.GetBoolean(ResultingTypeWasSkippedPropertyMetadata);
            _previousResultingTypeValue = loader.GetPreviousValue(PreviousResultingTypeValuePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The reference is saved together with the previous-value metadata. When the type is
            // not saved, the skipped marker is written instead, so that loading knows to recompute
            // it.
            if (saver.ShouldSave(this, ResultingTypePropertyMetadata))
            {
                saver.SaveReference(this,
                                    ResultingTypePropertyMetadata,
                                    PreviousResultingTypeValuePropertyMetadata,
                                    _resultingType == null ? null : _resultingType);
            }
            else
            {
                saver.AddAttribute(ResultingTypeWasSkippedPropertyMetadata, true);
            }

            // The stored name is written only while no type is bound, since a bound type makes the
            // fallback name redundant.
            if (saver.ShouldSave(this, PreviousResultingTypeValuePropertyMetadata) &&
                _previousResultingTypeValue != null && _resultingType == null)
            {
                saver.AddAttribute(PreviousResultingTypeValuePropertyMetadata, _previousResultingTypeValue);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                // Metadata children are loaded only when the loader allows this collection;
                // otherwise the empty sequence from construction remains.
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // The current count is passed together with the sequence so the saver knows how
                // many children to write.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// When the referenced type object is swapped, SetResultingType runs with
        /// ReferenceReplaced. If newObject is not an AbstractType, the `as` cast yields null, the
        /// binding is cleared, and (unless this step is a zombie) the old type's name is kept as
        /// PreviousResultingTypeValue.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_resultingType != null && ReferenceEquals(previousObject, _resultingType))
            {
                var resultingTypeObject = newObject as AbstractType;
                SetResultingType(resultingTypeObject, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Unlike ReplaceReferences, this clears the field directly, so it records no undo, does
        /// not update referers and raises no event. The assertion requires that change tracking is
        /// off when it runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_resultingType != null && ReferenceEquals(previousObject, _resultingType))
            {
                _resultingType = null;
            }
        }

        /// <summary>
        /// Base references are yielded first, then the bound resulting type if there is one.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var refObj in base.ReferedObjects)
                {
                    yield return refObj;
                }

                if (_resultingType != null)
                {
                    yield return _resultingType;
                }
            }
        }
        #endregion // Serialization

        #region Rebind & Resolve
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// The method returns false only when the renamed object's name matches the stored previous
        /// name but cannot be bound. That happens when it is not an AbstractType, when the name
        /// used in the reference differs, or when the descriptor rejects it. Name comparisons
        /// ignore case, so a stored "Order" matches a renamed "ORDER". A name that does not match
        /// at all leaves the result true.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            var result = true;

            var nameUsedInRef = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            var nameOfRef = ((IObject)renamedObj).AsAbstractObject.Name;

            if (PreviousResultingTypeValue != null &&
                StringUtils.EqualsIgnoreCase(nameOfRef, PreviousResultingTypeValue.PreviousName))
            {
                if (renamedObj is AbstractType resultingTypeObject)
                {
                    if (StringUtils.EqualsIgnoreCase(nameUsedInRef, PreviousResultingTypeValue.PreviousNameUsedInReference) &&
                        ResultingTypePropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(ResultingTypePropertyDescriptor, renamedObj))
                    {
                        // Binding through the property setter makes SetResultingType add this as a
                        // referer and clear the previous value. The explicit null assignment then
                        // has no further effect.
                        ResultingType = resultingTypeObject;
                        PreviousResultingTypeValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                return UnboundReferencesNames;
            }
        }

        /// <summary>
        /// At most one name is yielded: the stored previous name while the type is unbound.
        /// </summary>
        protected virtual IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (PreviousResultingTypeValue != null)
                {
                    yield return PreviousResultingTypeValue.PreviousName;
                }
            }
        }

        /// <summary>
        /// After a merge, a change event is raised only for each property the merge actually set,
        /// as reported by wasSet.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(ResultingTypePropertyMetadata))
                OnPropertyUpdate(ResultingTypePropertyMetadata);
            if (wasSet(PreviousResultingTypeValuePropertyMetadata))
                OnPropertyUpdate(PreviousResultingTypeValuePropertyMetadata);
        }
        #endregion // Rebind & Resolve

        #region Merge
        /// <summary>
        /// The previous value is merged first and the type second, because SetResultingType can
        /// clear or keep the previous value. The foreign type is mapped to its local match, and a
        /// zombie match counts as missing. When the foreign step had a type with no usable local
        /// match, a PreviousValue is built from the foreign type so the name can bind later. A
        /// non-null local type clears that value again in SetResultingType.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignTable = (AbstractTableOperation)Match.ForeignObject;

            if (Match.SkipProperty(PreviousResultingTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousResultingTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousResultingTypeValue(foreignTable.PreviousResultingTypeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(ResultingTypePropertyMetadata))
            {
                skippedProperties.Add(ResultingTypePropertyMetadata);
            }
            else
            {
                var resultingType = foreignTable.ResultingType;
                var localResultingType = resultingType == null ? null : (AbstractType)MatchTree.ForeignToLocal(resultingType);
                if (localResultingType != null && localResultingType.IsZombie)
                {
                    localResultingType = null;
                }
                if (localResultingType == null && resultingType != null)
                {
                    PreviousResultingTypeValue = new PreviousValue(this, resultingType);
                }
                // With SetReason.Merge, a null value does not overwrite the previous value built
                // above, because only ReferenceReplaced records the old type's name.
                SetResultingType(localResultingType, SetReason.Merge);
            }
        }
        #endregion // Merge

        #region Cache:ResultingType
        /// <summary>
        /// Nothing happens when the same reference is assigned. Otherwise, under the write lock,
        /// undo is recorded before the field changes. The new type gains this as a referer before
        /// the old one loses it, and the change event is raised last.
        /// </summary>
        private void SetResultingType(AbstractType value, SetReason reason)
        {
            if (!ReferenceEquals(_resultingType, value))
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _resultingType;

                    Undo.Operations.CreateChangeField(this, _resultingTypeGetter, _resultingTypeSetter, ResultingTypePropertyDescriptor.PropertyCSharpType);

                    _resultingType = value;
                    if (_resultingType != null)
                    {
                        _resultingType.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }
                    // A non-null type always clears the fallback name. A null type keeps the old
                    // name only when the reference was replaced and this step is still live; since
                    // the values differ here, oldValue is never null in that branch.
                    if (value == null)
                    {
                        if ((reason == SetReason.ReferenceReplaced) && !IsZombie)
                        {
                            var refObj = (IReferedByName)oldValue;
                            PreviousResultingTypeValue = new PreviousValue(this, refObj);
                        }
                    }
                    else
                    {
                        PreviousResultingTypeValue = null;
                    }
                    OnPropertyUpdate(ResultingTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The getter recomputes a stale type only when OwnerESpace allows a refresh now and the
        /// lock on the Command type can be taken without waiting. Monitor is re-entrant, so a
        /// thread already holding that lock still refreshes. When the lock is held by another
        /// thread, the cached value, which may be stale, is returned.
        /// </summary>
        public AbstractType ResultingType
        {
            get
            {
                if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                {
                    try
                    {
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        Monitor.Exit(typeof(Command));
                    }
                }
                return _resultingType;
            }
            protected set
            {
                SetResultingType(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// The old name is unregistered before the change and the new one registered after it, so
        /// OwnerESpace tracks exactly one named reference per non-null value. Undo is recorded
        /// between the two steps, under the write lock.
        /// </summary>
        private void SetPreviousResultingTypeValue(PreviousValue value, SetReason reason)
        {
            if (!ReferenceEquals(_previousResultingTypeValue, value))
            {
                EnterWriteLock();
                try
                {
                    if (_previousResultingTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousResultingTypeValue);
                    }

                    Undo.Operations.CreateChangeField(this, _previousResultingTypeValueGetter, _previousResultingTypeValueSetter, PreviousResultingTypeValuePropertyDescriptor.PropertyCSharpType);

                    _previousResultingTypeValue = value;
                    if (_previousResultingTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousResultingTypeValue);
                    }
                    OnPropertyUpdate(PreviousResultingTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public PreviousValue PreviousResultingTypeValue
        {
            get
            {
                return _previousResultingTypeValue;
            }
            protected set
            {
                SetPreviousResultingTypeValue(value, SetReason.PropertyChanged);
            }
        }
        #endregion Cache:ResultingType

        #region Properties & Children
        public new DataTable Parent
        {
            // GetParent is cast to DataTable, so this step must always belong to a DataTable.
            get { return (DataTable)GetParent(); }
        }

        public override sealed void Execute(ParentDependentAction action)
        {
            // The sealed override always runs the action against the owning DataTable and this
            // step.
            action.Execute(Parent, this);
        }

        public abstract AbstractTableOperationKind AbstractTableOperationKind { get; }

        /// <summary>
        /// The object kind is fixed to the operation kind that each subclass reports.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractTableOperationKind; }
        }

        /// <summary>
        /// The list is built on the first read by appending the two resulting-type descriptors to
        /// the base list, then reused for the life of the instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        new PropertyDescriptor[] { 
                            ResultingTypePropertyDescriptor,
                            PreviousResultingTypeValuePropertyDescriptor
                        }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Names are compared case-sensitively against the two local descriptors; other names are
        /// looked up by the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ResultingTypePropertyDescriptor.Name)
            {
                return ResultingTypePropertyDescriptor;
            }
            else if (name == PreviousResultingTypeValuePropertyDescriptor.Name)
            {
                return PreviousResultingTypeValuePropertyDescriptor;
            }
            else
            {
                return base.GetPropertyByName(name);
            }
        }

        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // ResultingType is the only mandatory property this class adds to validation.
            ResultingTypePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion // Properties & Children

        #region Children: Metadata
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            // Replacing the sequence object is recorded for undo; assigning the same instance does
            // nothing.
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var foreignTable = (AbstractTableOperation)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                // Only the local order changes, matched against the foreign sequence, and the
                // collection event fires only when MergeOrderWith reports that something moved.
                if (Metadata != null && SSCollectionsExtensions.MergeOrderWith(Metadata, foreignTable.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // A child kind must be a metadata kind and must also allow itself in this step.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // The raw field is returned, which may still be the shared empty sequence.
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// An empty sequence is replaced with a new one sized for the incoming children. Otherwise
        /// the existing items, which are asserted to be system-structure objects, are copied to the
        /// front of a larger sequence. For example, with 2 existing items and capacity 3, the new
        /// sequence has room for 5 items, and the existing ones sit at indexes 0 and 1.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }

                if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var existingItems = _metadata;

                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingItems.Count);
                    _metadata.AddAll(existingItems);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // This reads through the Metadata property and counts only what is already in the
                // sequence.
                return Collections.IsEmpty<AbstractMetadata>(Metadata);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // Collections.Initialize swaps the shared empty sequence for an owned one before the
            // add. Both steps run inside the scope-cache change, and the child events fire only
            // after it has finished.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                _ = Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is captured before removal so that OnAfterChildRemoved gets the child's
            // original position.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside a child is reported as an update of the Metadata collection,
            // forwarding the original change details and tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion Children: Metadata

        #region Caches
        internal override void InvalidateAllCacheProperties()
        {
            base.InvalidateAllCacheProperties();
            // Beyond the base caches, this clears the resulting-type flag, which also invalidates
            // the parent table's type or the consumer's type.
            InvalidateResultingType();
        }

        internal override bool HasInvalidCacheProperties
        {
            get
            {
                // A stale resulting type on its own is enough to report invalid caches.
                return base.HasInvalidCacheProperties || !ResultingTypeValueIsValid;
            }
        }

        internal override void RefreshCacheProperties()
        {
            base.RefreshCacheProperties();

            // The flag is set to true before the calculation, so a read of ResultingType during
            // CalculateResultingType does not start a second calculation. The assignment then goes
            // through SetResultingType, with undo and referer updates.
            if (!ResultingTypeValueIsValid)
            {
                ResultingTypeValueIsValid = true;
                ResultingType = CalculateResultingType();
            }
        }
        #endregion // Caches

        #region ResultingTypeValueIsValid
        private bool ResultingTypeValueIsValid
        {
            get
            {
                return _resultingTypeValueIsValid;
            }
            // Every invalidation notifies OwnerESpace, even when the flag is already false. Undo
            // is recorded only when the value really changes.
            set
            {
                if (!value)
                {
                    OwnerESpace.OnCachePropertyInvalidation(this);
                }
                if (value != _resultingTypeValueIsValid)
                {
                    Undo.Operations.CreateChangeField(this, _resultingTypeValueIsValidGetter, _resultingTypeValueIsValidSetter, typeof(bool));
                    _resultingTypeValueIsValid = value;
                }
            }
        }

        private void AfterInvalidateResultingType()
        {
            // A stale type here means the type above is stale too, so the invalidation spreads up
            // the operation chain.
            InvalidateParentType();
        }

        /// <summary>
        /// Forces an invalidation of the computed ResultingType property.
        /// </summary>
        internal void InvalidateResultingType()
        {
            // The local flag is cleared first, then the parent or consumer is invalidated. Through
            // the consumer's own InvalidateResultingType, this repeats step by step up to the root
            // operation, where the DataTable is invalidated.
            ResultingTypeValueIsValid = false;
            AfterInvalidateResultingType();
        }
        #endregion // ResultingTypeValueIsValid

        #region Other...
        /// <summary>
        /// Called after an object is loaded from XML and all cross-references have been resolved </summary>
        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // After loading, the stored type is treated as current without notifying OwnerESpace
            // or recording undo. A type marked as skipped has already had its flag cleared in
            // LoadPropertyAttributes.
            _resultingTypeValueIsValid = true;
        }

        #region Refresh State
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Cached properties will only be recalculated when they are not valid
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                InvalidateAllCacheProperties();
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            #region ResultingType & PreviousResultingTypeValue
            // For imported or merged steps, an unbound or invalid type is resolved from the stored
            // name. A valid bound type only drops the name. An invalid or missing type is replaced
            // by the descriptor's lookup: on success the name is cleared, and on failure the name
            // is registered again with OwnerESpace so that a later rename can bind it.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousResultingTypeValue != null && !IsZombie)
                {
                    if (ResultingType != null)
                    {
                        if (ResultingTypePropertyDescriptor.IsValid(this, ResultingType))
                        {
                            PreviousResultingTypeValue = null;
                        }
                        else
                        {
                            ResultingType = ResultingTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousResultingTypeValue);
                            if (ResultingType == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousResultingTypeValue);
                            }
                            else
                            {
                                PreviousResultingTypeValue = null;
                            }
                        }
                    }
                    else
                    {
                        ResultingType = ResultingTypePropertyDescriptor.GetValueByPreviousValue(this, PreviousResultingTypeValue);
                        if (ResultingType == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousResultingTypeValue);
                        }
                        else
                        {
                            PreviousResultingTypeValue = null;
                        }
                    }
                }
            }
            #endregion // ResultingType & PreviousResultingTypeValue

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // The final coercion also runs only for imported or merged objects, after the
                // rebinding above, and keeps a previous value where the descriptor needs one.
                ResultingTypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }

        }
        #endregion // Refresh State

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The list is built on the first read and shared by all instances. It holds the
                // resulting-type descriptor and a wrapper for the Metadata children.
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>
                {
                    ResultingTypePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                });
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking the type object means only one thread builds the shared list, which is
                // then returned to every later caller. Its contents are the inherited list
                // followed by the specific descriptors, reordered by CustomizePropertiesOrder.
                lock (typeof(AbstractTableOperation))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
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

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // A usage of ElementsMetadata is recorded at most once, however many children match
            // the condition.
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion Other

        #region Helper methods
        public partial class FieldInformation
        {
            /// <summary>
            /// FieldInformation describes one output field of a step: its name, its type and the
            /// object that defines it; the owner must be set.
            /// </summary>
            public string Name { get; }
            public AbstractType Type { get; }
            public AbstractObject Owner { get; }

            public FieldInformation(string name, AbstractType type, AbstractObject owner)
            {
                DebugExtensions.MustBeSet(owner);
                Name = name;
                Type = type;
                Owner = owner;
            }

            /// <summary>
            /// Each field is converted into a name/type/previous-value triple for the anonymous
            /// structure. A null type gives neither a type nor a name. A zombie type is replaced by
            /// a PreviousValue holding its name twice, so the field can bind by name later. A live
            /// type is passed through.
            /// </summary>
            public Triplet<string, AbstractType, PreviousValue> ToSpec()
            {
                if (Type == null)
                {
                    return Triplet.Create<string, AbstractType, PreviousValue>(Name, null, null);
                }
                else if (Type.IsZombie)
                {
                    return Triplet.Create<string, AbstractType, PreviousValue>(Name, null, new PreviousValue(Type.Name, Type.Name));
                }
                else
                {
                    return Triplet.Create<string, AbstractType, PreviousValue>(Name, Type, null);
                }
            }
        }

        /// <summary>
        /// Example: fields ("", MessageType) give a list of MessageType, while ("Id", Integer) and
        /// ("Name", Text) give a list of an anonymous structure with those two members.
        /// SingleOrDefault throws if more than one field has an empty name.
        /// </summary>
        private AbstractType CalculateResultingType()
        {
            var fields = GetFieldsForType();

            //For empty results
            if (fields.IsEmpty())
            {
                return OwnerESpace.GetListType(BasicTypes.GetUnknownRecordType(OwnerESpace));
            }

            //For result types with a in-memory message type. 
            var defaultField = fields.SingleOrDefault(f => f.Name.IsEmpty());
            if (defaultField != null)
            {
                return OwnerESpace.GetListType(defaultField.Type);
            }

            return OwnerESpace.GetListType(OwnerESpace.GetAnonymousStructure(fields.Select(f => f.ToSpec())));
        }

        public virtual string NameForDataSet
        {
            // By default the data set name is the step's own Name; subclasses may override it.
            get { return Name; }
        }

        public void NotifyConsumerOfViewUpdate(bool childCollectionsChanged)
        {
            // This selects referers that implement ITableOperationConsumer and have this step as
            // their SourceOperation, with duplicates removed. FirstIfSingleOrDefault chooses which
            // of them, if any, is told about the view update.
            var tableOperationConsumers = Referers.OfType<ITableOperationConsumer>()
                .Distinct()
                .Where(toc => ReferenceEquals(toc.SourceOperation, this));

            tableOperationConsumers.FirstIfSingleOrDefault()?.OnSourceOperationViewUpdate(childCollectionsChanged);
        }

        protected AbstractTableOperation GetConsumerOperation()
        {
            // Each consumer referer is mapped to the operation that encloses it, and those without
            // one are dropped. SingleOrDefault returns null when there is no consumer and throws
            // when there is more than one.
            var consumer = ReferersOfType<ITableOperationConsumer>().Select(toc => toc.Object.FindParentOrSelf<AbstractTableOperation>())
                .Where(op => op != null);

            return consumer.SingleOrDefault();
        }

        protected override void InvalidateExtraTopLevelScopeEntriesCaches()
        {
            var consumer = GetConsumerOperation();
            // With no consumer step there is nothing extra to invalidate.
            consumer?.InvalidateTopLevelScopeEntriesCaches();
        }

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            // Only a change to ResultingType affects dependants, and it goes through the same
            // upward path as an invalidation.
            if (ReferenceEquals(metadata, ResultingTypePropertyMetadata))
            {
                InvalidateParentType();
            }
        }

        private void InvalidateParentType()
        {
            // The root step's type defines the table's type, so the root invalidates the DataTable
            // and its verification caches. Other steps pass the invalidation to their single
            // consumer, if there is one.
            if (ReferenceEquals(this, Parent.RootOperation))
            {
                Parent.InvalidateType();
                Parent.RecursiveInvalidateVerifyCache();
            }
            else
            {
                var consumer = GetConsumerOperation();
                consumer?.InvalidateResultingType();
            }
        }

        public ITableOperation GetLocalScopeRootOperation()
        {
            var consumer = GetConsumerOperation();

            // The method climbs as long as the consumer is a CombineSources. For example, with A
            // consumed by CombineSources C, and C consumed by a filter F, A returns C's result,
            // and C returns itself because F is not a CombineSources.
            return consumer is DataSetOperations.CombineSources ? consumer.GetLocalScopeRootOperation() : this;
        }

        public DataSetOperations.GroupBy TryGetLocalScopeGroupByOperation()
        {
            var localScopeRoot = GetLocalScopeRootOperation();
            // This finds the single GroupBy in the table that shares this step's local scope root,
            // or null; more than one match throws.
            return Parent.TableOperations.OfType<DataSetOperations.GroupBy>().SingleOrDefault(groupOp => ReferenceEquals(groupOp.GetLocalScopeRootOperation(), localScopeRoot));
        }

        public DataSetOperations.GroupBy TryGetParentScopeGroupByOperation()
        {
            var localScopeRoot = GetLocalScopeRootOperation();
            // This finds the GroupBy that uses the local scope root as its source, or null; more
            // than one throws.
            return localScopeRoot.Object.ReferersOfType<DataSetOperations.GroupBy>().SingleOrDefault(groupOp => ReferenceEquals(groupOp.SourceOperation, localScopeRoot));
        }

        protected DataSetOperations.CombineSources GetOrCreateLocalCombineSources()
        {
            var localScopeRoot = GetLocalScopeRootOperation();
            // When the local root is not already a CombineSources, a new one is created under the
            // same parent with the root's preview data. A DataSource inside it points to the old
            // root, and consumers and expressions that used the old root are redirected to the new
            // step.
            if (!(localScopeRoot is DataSetOperations.CombineSources localCombineSources))
            {
                localCombineSources = new DataSetOperations.CombineSources((IParent<AbstractTableOperation>)localScopeRoot.Parent) {PreviewData = localScopeRoot.PreviewData};

                var localCombineSourcesDataSource = new DataSource(localCombineSources, null) { SourceOperation = localScopeRoot };
                DataTable.ReplaceInInternalConsumers(localScopeRoot, localCombineSources);
                DataTable.ReplaceInInternalExpressions(localScopeRoot, localCombineSourcesDataSource);
            }

            return localCombineSources;
        }

        public T AddLocal<T>(Func<DataSetOperations.CombineSources, T> addT)
        {
            // The callback always receives a CombineSources, created on demand, so anything it
            // adds joins the local scope.
            return addT(GetOrCreateLocalCombineSources());
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            if (reason == UpdateReason.ChildDeleted)
            {
                // Deleting a Metadata child prompts the table to reduce its operation tree.
                Parent.ReduceOperationTree();
            }
        }
        #endregion // Helper methods

        #region Move
        protected Nodes.AbstractDataSet OwnerDataSet
        {
            get
            {
                // The data set is the parent of the owning DataTable.
                return Parent.Parent;
            }
        }

        /// <summary>
        /// Items are renumbered 0, 1, 2 and so on in enumeration order. An item is written only
        /// when its order changes, which avoids needless property updates.
        /// </summary>
        private static void ResetDisplayOrders(IEnumerable<AttributeReference> attrsToRefresh)
        {
            var displayOrder = 0;

            foreach (var attr in attrsToRefresh)
            {
                if (attr.DisplayOrder != displayOrder)
                {
                    attr.DisplayOrder = displayOrder;
                }

                displayOrder++;
            }
        }

        public void MovePreviewAttributesAfter(IEnumerable<AttributeReference> attrsToMove, AttributeReference pivotAttrRef)
        {
            // Placing after the pivot means inserting before pivot + 1, so a pivot at 3 puts the
            // moved items at 4 onwards.
            MovePreviewAttributes(attrsToMove, pivotAttrRef.DisplayOrder + 1);
        }

        public void MovePreviewAttributesBefore(IEnumerable<AttributeReference> attrsToMove, AttributeReference pivotAttrRef)
        {
            MovePreviewAttributes(attrsToMove, pivotAttrRef.DisplayOrder);
        }

        private void MovePreviewAttributes(IEnumerable<AttributeReference> attrsToMove, int pivotDisplayOrder)
        {
            // The preview attributes are sorted by order and the moved ones removed. Items below
            // the pivot come first, then the moved items, then the rest. For example, A, B, C, D
            // at 0–3 with X moved before 2 become A, B, X, C, D, renumbered 0–4.
            var leftover = GetLocalScopeRootOperation().PreviewAttributes.OrderBy(attr => attr.DisplayOrder).Except(attrsToMove);

            var newSortOrder = leftover
                .Where(attr => attr.DisplayOrder < pivotDisplayOrder)
                .Concat(attrsToMove)
                .Concat(leftover.Where(attr => attr.DisplayOrder >= pivotDisplayOrder));

            ResetDisplayOrders(newSortOrder);
        }

        public void MovePreviewAttributesLast(IEnumerable<AttributeReference> attrsToMove)
        {
            // The remaining attributes keep their sorted order, and the moved ones follow in their
            // own previous order before everything is renumbered.
            var newSortOrder = GetLocalScopeRootOperation().PreviewAttributes.OrderBy(attr => attr.DisplayOrder).Except(attrsToMove);
            newSortOrder = newSortOrder.Concat(attrsToMove.OrderBy(attr => attr.DisplayOrder));
            ResetDisplayOrders(newSortOrder);
        }

        public void MovePreviewAttributeLast(AttributeReference attrToMove)
        {
            // Attributes still at the default display order count as unplaced and are left out of
            // the maximum.
            var validAttrs = GetLocalScopeRootOperation().PreviewAttributes.Where(attr => attr.DisplayOrder != attrToMove.DisplayOrderDefaultValue);

            if (validAttrs.Any())
            {
                // With placed orders 0, 1, 2: an unplaced attribute gets 3. An attribute at 1
                // first shifts the one at 2 down to 1, then takes 2, because the maximum was
                // computed before the shift. With no placed attributes, the moved one gets 0.
                var maxDisplayOrder = validAttrs.Max(attr => attr.DisplayOrder);

                if (attrToMove.DisplayOrder == attrToMove.DisplayOrderDefaultValue)
                {
                    attrToMove.DisplayOrder = maxDisplayOrder + 1;
                }
                else
                {
                    ShiftAttributeDisplayOrders(attrToMove.DisplayOrder + 1, -1);
                    attrToMove.DisplayOrder = maxDisplayOrder;
                }
            }
            else
            {
                attrToMove.DisplayOrder = 0;
            }
        }

        private void ShiftAttributeDisplayOrders(int fromDisplayOrder, int increment)
        {
            // Only placed attributes at or above the starting order move; those at the default
            // order keep it.
            GetLocalScopeRootOperation().PreviewAttributes
                .Where(attr => attr.DisplayOrder >= fromDisplayOrder && attr.DisplayOrder != attr.DisplayOrderDefaultValue)
                .Apply(attr => attr.DisplayOrder += increment);
        }
        #endregion // Move

        #region ScopeCache
        /// <summary>
        /// This scope cache adds no entries beyond the base ones; the Owner accessor gives typed
        /// access to the step.
        /// </summary>
        protected class AbstractTableOperationScopeCache : AbstractObjectScopeCache
        {
            private AbstractTableOperation Owner { get { return (AbstractTableOperation)owner; } }

            public AbstractTableOperationScopeCache(AbstractTableOperation owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion // ScopeCache

        #region ScopeEntries
        /// <summary>
        /// This scope entry only narrows its owner to AbstractTableOperation on top of the base
        /// entry.
        /// </summary>
        protected class AbstractTableOperationScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractTableOperation Owner { get { return (AbstractTableOperation)OwnerObject; } }

            public AbstractTableOperationScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTableOperation owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion // ScopeEntries
    }
}
