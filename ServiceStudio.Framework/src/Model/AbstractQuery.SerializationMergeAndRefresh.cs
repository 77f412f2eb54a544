/*
 * Reads, writes, merges and refreshes the state that all query nodes share: name, description,
 * timeout, cache, maximum record limits, the inferred type and the audit fields. Loading and
 * saving mirror each other: plain values travel as attributes, MaxRecords travels either as an
 * attribute or as a child element depending on what the serializer reports, and the Metadata
 * collection travels as children. Merging copies each property from the matched foreign query
 * unless the match says to skip it, and it translates the type and the MaxRecords expression into
 * the local tree. The type is a cached value: record collection changes, imports and merges mark
 * it invalid, and RefreshCacheProperties recomputes it from Records through CalculateType.
 * Property and hash changes are pushed to referring RefreshQuery and ExecuteQuery nodes and to
 * objects whose bounds depend on MaxRecords.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Verify.Extensions;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		#region Flows

        public abstract partial class AbstractQuery : AbstractNode, IDownloadAndOpenTarget, IQueryInstanceProvider, IReferedInScope, IReferedByName, IWatchable, ITestableObject, IInputParametersProvider, IObjectWithLicensedCache, IObjectWithChangeTracking, IObjectWithProfilerMetrics, ITypeSuggestionsProvider, IRefreshQueryTarget, IObjectWithTypeDependentOnRecordDefinition, IObjectWithDescription, IObjectWithWritableName
        {
            /// <summary>
            /// Descriptor lists shared by every AbstractQuery instance rather than held per object;
            /// each is built lazily the first time SpecificPropertyCollection or PropertyCollection
            /// is read, and then reused.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The combined, order-customized list returned by PropertyCollection; once it is
            /// non-null it is never rebuilt.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// The records this query returns; each query kind lists them from its own output.
            /// </summary>
            public abstract IEnumerable<AbstractQueryRecord> Records { get; }

            #region Import & Serialization

            /// <summary>
            /// Loads the attribute form of the query by writing the backing fields directly, not
            /// through the Set methods that merge uses; the base attributes are read first.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _timeout = loader.GetNullableInteger(TimeoutPropertyMetadata);
                _cache = loader.GetNullableInteger(CachePropertyMetadata);
                _testMaxRecords = loader.GetNullableInteger(TestMaxRecordsPropertyMetadata);
                _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
                // The flag is inverted because SavePropertyAttributes writes TypeWasSkipped as
                // true exactly when it leaves the type reference out.
                _typeValueIsValid = !loader.GetBoolean(TypeWasSkippedPropertyMetadata); // Types are obtainable by UiD, but might not be serialized - in those cases we'll need to re-run type inference.
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);

                // When the loader reports MaxRecords as an element, the value is picked up later
                // in InnerLoadChildren; otherwise the attribute string is parsed by SetMaxRecords,
                // called through ExecuteDuringLoadOrImport.
                if (! loader.LoadExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetMaxRecords(loader.GetString(MaxRecordsPropertyMetadata)));
                }
            }

            /// <summary>
            /// Writes each attribute only when saver.ShouldSave approves it, so an attribute that
            /// is not written leaves its field at its default on the next load.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }

                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }

                if (saver.ShouldSave(this, TimeoutPropertyMetadata))
                {
                    saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
                }

                if (saver.ShouldSave(this, CachePropertyMetadata))
                {
                    saver.AddAttribute(CachePropertyMetadata, _cache);
                }

                if (saver.ShouldSave(this, TestMaxRecordsPropertyMetadata))
                {
                    saver.AddAttribute(TestMaxRecordsPropertyMetadata, _testMaxRecords);
                }

                // When the type is not saved, the TypeWasSkipped marker is written instead, so
                // that a later load knows the stored type is missing and sets _typeValueIsValid to
                // false.
                if (saver.ShouldSave(this, TypePropertyMetadata))
                {
                    saver.SaveReference(this, TypePropertyMetadata, null, _type == null ? null : _type);
                }
                else
                {
                    saver.AddAttribute(TypeWasSkippedPropertyMetadata, true);
                }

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

                // The attribute form is written only when the serializer does not place
                // expressions as elements; SaveChildren applies the opposite test, so at most one
                // of the two methods writes MaxRecords.
                if (! saver.SaveExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) && 
                    saver.ShouldSave(this, MaxRecordsPropertyMetadata))
                {
                    saver.AddAttribute(MaxRecordsPropertyMetadata, _maxRecords);
                }
            }

            /// <summary>
            /// Child-element counterpart of LoadPropertyAttributes; it runs the same element-form
            /// test, so MaxRecords is read either here or from the attribute, never from both.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata))
                {
                    loader.LoadChildren(this, MaxRecordsPropertyDescriptor.CollectionIndex);
                }

                // Metadata children go into their own collection slot, and only when the loader
                // says that collection should be loaded.
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// Writes MaxRecords as a child only in the element form and only when ShouldSave
            /// allows it, then writes the Metadata collection with its count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(MaxRecordsPropertyMetadata) &&
                    saver.ShouldSave(this, MaxRecordsPropertyMetadata))
                {
                    saver.SaveChild(MaxRecordsPropertyMetadata, MaxRecordsPropertyDescriptor.CollectionIndex, MaxRecords);
                }

                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion
            
            #region References

            /// <summary>
            /// When the object being replaced is the current type, the swap goes through SetType
            /// with ReferenceReplaced; a newObject that is not an AbstractType becomes null through
            /// the as cast, which leaves the query without a type.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_type != null && ReferenceEquals(previousObject, _type))
                {
                    var type = newObject as AbstractType;
                    SetType(type, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Requires change tracking to be off for the owning space, because the type field
                // is cleared below without going through SetType.
                OwnerESpace.TrackChanges.MustBeFalse();
                if (_type != null && ReferenceEquals(previousObject, _type))
                {
                    _type = null;
                }
            }

            /// <summary>
            /// Yields the base references first and then the type when one is set, so the type
            /// counts among the objects this query depends on.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }

                    if (_type != null)
                    {
                        yield return _type;
                    }
                }
            }

            #endregion

            #region Merge

            /// <summary>
            /// Raises a property-update notification for each of this class's properties that
            /// wasSet reports as merged, after the base class has raised its own; properties that
            /// were not set stay silent.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(TimeoutPropertyMetadata)) OnPropertyUpdate(TimeoutPropertyMetadata);
                if (wasSet(CachePropertyMetadata)) OnPropertyUpdate(CachePropertyMetadata);
                if (wasSet(MaxRecordsPropertyMetadata)) OnPropertyUpdate(MaxRecordsPropertyMetadata);
                if (wasSet(TestMaxRecordsPropertyMetadata)) OnPropertyUpdate(TestMaxRecordsPropertyMetadata);
                if (wasSet(TypePropertyMetadata)) OnPropertyUpdate(TypePropertyMetadata);
                if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
                if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
                if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
                if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// For each property, in a fixed order, either adds it to skippedProperties when Match
            /// says to skip it or copies the foreign query's value with SetReason.Merge; the base
            /// class merges its own properties first.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The foreign counterpart is taken to be an AbstractQuery; the direct cast throws
                // if it is some other kind of object.
                var match = (Nodes.AbstractQuery)Match.ForeignObject;
        
                if(Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(match.Name, SetReason.Merge);
                }
                if(Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(match.Description, SetReason.Merge);
                }
                if(Match.SkipProperty(TimeoutPropertyMetadata))
                {
                    skippedProperties.Add(TimeoutPropertyMetadata);
                }
                else
                {
                    SetTimeout(match.Timeout, SetReason.Merge);
                }
                if(Match.SkipProperty(CachePropertyMetadata))
                {
                    skippedProperties.Add(CachePropertyMetadata);
                }
                else
                {
                    SetCache(match.Cache, SetReason.Merge);
                }
                if(Match.SkipProperty(TestMaxRecordsPropertyMetadata))
                {
                    skippedProperties.Add(TestMaxRecordsPropertyMetadata);
                }
                else
                {
                    SetTestMaxRecords(match.TestMaxRecords, SetReason.Merge);
                }
                if(Match.SkipProperty(TypePropertyMetadata))
                {
                    skippedProperties.Add(TypePropertyMetadata);
                }
                else
                {
                    // The foreign type is translated to its local counterpart through MatchTree;
                    // when the mapped type is a zombie it is replaced by null, so the query ends
                    // up with no type rather than pointing at that object.
                    var value = (match.Type == null ? null : (AbstractType)MatchTree.ForeignToLocal(match.Type));
                            if (value != null && value.IsZombie) value = null;
                    SetType(value, SetReason.Merge);
                }
                if(Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    SetCreatedBy(match.CreatedBy, SetReason.Merge);
                }
                if(Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);
                }
                if(Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);
                }
                if(Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(match.LastMergedBy, SetReason.Merge);
                }
                if(Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges MaxRecords separately from the plain properties, because it is an expression
            /// whose referenced objects must be mapped into the local tree.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var match = (Nodes.AbstractQuery)Match.ForeignObject;
        
                // SkipProperty is also handed the foreign MaxRecords value here; the
                // null-conditional guards only this argument, because the else branch still reads
                // match.MaxRecords.
                if(Match.SkipProperty(MaxRecordsPropertyMetadata, match?.MaxRecords))
                {
                    skippedProperties.Add(MaxRecordsPropertyMetadata);
                }
                else
                {
                    // SetExpression installs a copy of the foreign expression under
                    // MaxRecordsPropertyDescriptor, mapping every object it refers to through
                    // MatchTree.ForeignToLocal.
                    AbstractExpression.SetExpression(this, MaxRecordsPropertyDescriptor, match.MaxRecords, (obj => MatchTree.ForeignToLocal(obj)));
                    // The new local expression takes over the foreign expression's Match, and that
                    // Match's LocalObject is pointed at the local copy, so the match record and
                    // the copy refer to each other.
                    if (match.MaxRecords != null) {
                        MaxRecords.Match = match.MaxRecords.Match;
                        MaxRecords.Match.LocalObject = MaxRecords;
                    }
                }
            }

            #endregion
            
            #region Text Resources
    
            /// <summary>
            /// Text resources inside MaxRecords are visited only when the expression exists and the
            /// object kind declares translation resources for the "MaxRecords" property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (MaxRecords != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MaxRecords", MaxRecords))
                {
                    MaxRecords.ApplyToTextResources(action);
                }
            }
            #endregion

            #region CacheProperties

            /// <summary>
            /// Validity flag for the cached Type. Setting it to false always notifies the owning
            /// space of a cache invalidation, even when it is already false; an actual change of
            /// value is recorded through Operations.CreateChangeField before the field is written.
            /// </summary>
            bool TypeValueIsValid
            {
                get
                {
                    return _typeValueIsValid;
                }
                set
                {
                    if (! value) OwnerESpace.OnCachePropertyInvalidation(this);
                    if (value != _typeValueIsValid)
                    {
                        Operations.CreateChangeField(this, _typeValueIsValidGetter, _typeValueIsValidSetter, typeof(bool));
                        _typeValueIsValid = value;
                    }
                }
            }

            /// <summary>
            /// Marks the type for recomputation on the next RefreshCacheProperties; it does not
            /// clear the current Type.
            /// </summary>
            internal void InvalidateType()
            {
                TypeValueIsValid = false;
            }

            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                InvalidateType();
            }

            /// <summary>
            /// True when either the base class or the type flag reports a stale cache.
            /// </summary>
            internal override bool HasInvalidCacheProperties
            {
                get { return base.HasInvalidCacheProperties || ! TypeValueIsValid; }
            }
            /// <summary>
            /// Recomputes the type only when it is flagged invalid: the flag is set to valid first,
            /// then Type is assigned the result of CalculateType, which can be null.
            /// </summary>
            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();
                if(! TypeValueIsValid)
                {
                    TypeValueIsValid = true;
                    Type = CalculateType();
                }
            }
            #endregion

            #region Refresh

            /// <summary>
            /// Sets the field directly, after the base hook, so the setter's invalidation notice
            /// and change record are not produced.
            /// </summary>
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                _typeValueIsValid = true;
            }

            /// <summary>
            /// A cache change makes the owning space re-evaluate its licensed cache usage. For
            /// imported or merged objects, all cache properties are invalidated before the base
            /// refresh, and after it the type descriptor coerces its value while keeping the
            /// previous one.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (wasSet(CachePropertyMetadata))
                {
                    OwnerESpace.InvalidateUsesLicensedCache();
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateAllCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// A query name is mandatory; this member returns false.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
            {
                get
                {
                    return false;
                }
            }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get
                {
                    return NamePropertyDescriptor;
                }
            }
            #region Description

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
            {
                get
                {
                    return DescriptionPropertyMetadata;
                }
            }

            string IObjectWithDescription.CompleteDescription
            {
                get
                {
                    return Description;
                }
            }

            #endregion

            /// <summary>
            /// Built once, on first use; the list gives the default property order, which
            /// CustomizePropertiesOrder may change later, and its last entry exposes the Metadata
            /// collection as a property.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor,DescriptionPropertyDescriptor,TimeoutPropertyDescriptor,CachePropertyDescriptor,MaxRecordsPropertyDescriptor,TestMaxRecordsPropertyDescriptor,TypePropertyDescriptor,CreatedByPropertyDescriptor,LastModifiedByPropertyDescriptor,LastModifiedDatePropertyDescriptor,LastMergedByPropertyDescriptor,LastMergedDatePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the combined list once while holding a lock on the AbstractQuery type object:
            /// inherited descriptors first, then the specific ones, after which
            /// CustomizePropertiesOrder reorders the list in place; every instance gets the same
            /// list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(Nodes.AbstractQuery))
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

            /// <summary>
            /// A compilation hash change on this query invalidates the Compilation and Debugger
            /// hashes of every ExecuteQuery test node whose Query is this object.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationHashInvalidated();
                    this.ReferersOfType<TestNodes.ExecuteQuery>().Where(e => e.Query == this).Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
            }

            /// <summary>
            /// Only a name change has an effect here: RefreshQuery nodes that target this query and
            /// ExecuteQuery nodes whose Query is this query have their self-verify caches cleared.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                {
                    this.ReferersOfType<RefreshQuery>().Where(e => e.Target == this).Apply(o => o.InvalidateSelfVerifyCache());
                    this.ReferersOfType<TestNodes.ExecuteQuery>().Where(e => e.Query == this).Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }
            }

            /// <summary>
            /// Reports the ElementsMetadata feature when any Metadata child's kind has a null
            /// feature or a feature other than ElementsMetadata; for example, one child with a null
            /// feature adds the usage once, and an empty Metadata collection adds nothing.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Invalidates the type on any OutputStructure change and on any QueryRecords change
            /// except the creation of a child, and then lets the base class handle the update.
            /// </summary>
            protected override void OnAfterCollectionUpdate(global::ServiceStudio.Model.CollectionMetadata collection, UpdateReason reason)
            {
                if (collection.Index == CollectionIndex.OutputStructure)
                {
                    InvalidateType(); // This type is dependent on the records defined, so we need to invalidate if the record changes
                }
                else if (collection.Index == CollectionIndex.QueryRecords && reason != UpdateReason.ChildCreated)
                {
                    InvalidateType(); // This type is dependent on the record definitions, so we need to invalidate if a a record's support structure changed.
                }

                base.OnAfterCollectionUpdate(collection, reason);
            }

            /// <summary>
            /// Derives the list type from the query records. A null or empty Records gives null. If
            /// any record has neither Record nor PreviousRecordValue, the result is also null.
            /// Otherwise only the records with a live, non-zombie Record supply field specs; for
            /// example, with two records where one Record is a zombie but has a previous value, one
            /// spec is used and the result is the list type of that anonymous structure. If no spec
            /// remains, the result is null.
            /// </summary>
            protected virtual AbstractType CalculateType()
            {
                var previousRecords = Records ?? Enumerable.Empty<AbstractQueryRecord>();

                if (previousRecords.IsEmpty())
                {
                    return null;
                }

                if (previousRecords.All(t => t.Record != null || t.PreviousRecordValue != null))
                {
                    var structures = previousRecords.Where(qr => qr.Record != null && !qr.Record.IsZombie).Select(qr => qr.GetFieldSpec());
                    if (!structures.IsEmpty())
                    {
                        return OwnerESpace.GetAnonymousStructure(structures).ListType;
                    }
                    return null;
                }

                return null;
            }

            /// <summary>
            /// Queries expose no input parameters through this interface: the list is empty, no
            /// parameter may be added, and both AddNewParameter and ParametersKind throw
            /// InvalidOperationException.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
            {
                get
                {
                    return Enumerable.Empty<IInputParameter>();
                }
            }

            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                get
                {
                    return false;
                }
            }

            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                throw new InvalidOperationException();
            }

            global::ServiceStudio.Model.AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                get
                {
                    throw new InvalidOperationException();
                }
            }

            /// <summary>
            /// Queries are always watchable.
            /// </summary>
            public bool IsIndeedWatchable => true;
            #endregion

            #region Bounds

            /// <summary>
            /// Runs the base refresh first, then reacts to MaxRecords and type changes reported by
            /// wasSet.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                                                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                
                if (wasSet(MaxRecordsPropertyMetadata)) // The parent re-calculate the For Each Limit: If it used to be the Max Records, it isn't anymore and vice-versa
                {
                    // Every object whose bounds depend on this query re-verifies itself.
                    this.GetBoundsCoherenceDependentObjects().Apply(o => o.InvalidateSelfVerifyCache());
                }

                // A type change makes each ExecuteQuery among the referers refresh its own type;
                // unlike the hooks above, this one does not filter on the Query property.
                if (wasSet(TypePropertyMetadata))
                {
                    Referers.OfType<TestNodes.ExecuteQuery>().Apply(executeQuery => executeQuery.RefreshType());
                }
            }

            /// <summary>
            /// When MaxRecords is a ParsedExpression, each widget whose bounds depend on this query
            /// is checked for a mismatch with MaxRecords, and any resulting messages go through
            /// addMessage.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                if (MaxRecords != null && MaxRecords is ParsedExpression)
                {
                    this.GetBoundsCoherenceDependentWidgets().Apply(w => this.VerifyMaxRecordsMismatch(w,addMessage));
                }
            }
            #endregion Bounds

            /// <summary>
            /// Collects the test cases that are the parents of ExecuteQuery nodes referring to this
            /// query, and adds those of the enclosing user action when there is one; Union removes
            /// duplicates. A parent that is not an AbstractTestCase makes the cast throw when the
            /// sequence is enumerated.
            /// </summary>
            public IEnumerable<TestFlows.AbstractTestCase> GetDependentTestCases()
            {
                IEnumerable<TestFlows.AbstractTestCase> result = this.ReferersOfType<TestNodes.ExecuteQuery>().Select(executeQuery => (TestFlows.AbstractTestCase)executeQuery.Parent);
                Flows.AbstractUserAction parentUserAction = this.Parent as Flows.AbstractUserAction;

                if (parentUserAction != null)
                {
                    result = result.Union(parentUserAction.GetDependentTestCases());
                }

                return result;
            }

            /// <summary>
            /// Test inputs are the query parameters that implement IInputParameterWithTestValue;
            /// all other parameters are filtered out.
            /// </summary>
            IEnumerable<IInputParameterWithTestValue> ITestableObject.InputParameters
            {
                get
                {
                    return GetQueryParameters().OfType<IInputParameterWithTestValue>();
                }
            }
        }

        #endregion
    }
}
