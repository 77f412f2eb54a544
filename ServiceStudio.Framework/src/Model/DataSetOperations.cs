#pragma warning disable 1591, CS0162, CS0219, CS0169, CS0612, CS0618, CS1587, CS1570, CS0109

#region imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.ComponentModel;

using C5;

using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;


using TypeKind = BridaNia.RuntimeCommon.TypeKind;

#if (DEBUG)
using SysDiag = System.Diagnostics;
using SysCompiler = System.Runtime.CompilerServices;    
using SysConsole = System.Console;
#endif

#endregion

#region usings

using System.Xml.Linq;


using BridaNia.Internal.Db;

using ServiceStudio.Verify;
using static BridaNia.Model.Enumerations.CultureExtensions;
using BridaNia.RuntimeCommon;

#endregion

namespace ServiceStudio.Model
{
    public static partial class DataSetOperations
    {
        public sealed partial class AddSource : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IParent<AttributeReference>
        {
            private bool sourceChanged;
            private AttributesInPreviewWrapper attributesInPreviewWrapper;
            private IDataSource _source;
            private PreviousValue _previousSourceValue;
            private ISSCollection<AttributeReference> _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
#region ShadowConstructor

            BridaNia.Model.Logic.Aggregates.IDataSource BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation.Source
            {
                get
                {
                    return (BridaNia.Model.Logic.Aggregates.IDataSource)this.Source;
                }
                set
                {
                    this.Source = (ServiceStudio.Model.Interfaces.IDataSource)value;
                }
            }

            System.Collections.Generic.ICollection<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation.AttributesInPreview
            {
                get
                {
                    if (attributesInPreviewWrapper == null)
                        attributesInPreviewWrapper = new AttributesInPreviewWrapper(() => AttributesInPreview);

                    return attributesInPreviewWrapper;
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.Aggregates.Full.IOperation.Metadata
            {
                get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => this.Metadata, (ServiceStudio.Model.AbstractMetadata c) => { return (BridaNia.Model.IMetadata)c; }); }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.Aggregates.Full.IOperation.TextResources
            {
                get { return (IEnumerable<BridaNia.Model.ITextResource>)this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            T BridaNia.Model.Logic.Aggregates.Full.IOperation.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            void BridaNia.Model.Logic.Aggregates.Full.IOperation.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.Logic.Aggregates.Full.IOperation.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
#endregion
            public override IEnumerable<AttributeReference> PreviewAttributes { get { return AttributesInPreview; } }

            private string GetSourceObjectName()
            {
                return Source == null ? null : Source.AsAbstractObject.Name;
            }

            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
            {
                if (object.ReferenceEquals(referedObject, Source))
                    OnAfterNameChange();

                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                if (collection.Index == BridaNia.Model.Implementation.CollectionIndex.AttributesInPreview)
                    NotifyConsumerOfViewUpdate(reason != UpdateReason.ChildUpdated);

                base.OnAfterCollectionUpdate(collection, reason);
            }

            internal override void RefreshState(RefreshReason reason, Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(SourcePropertyMetadata))
                {
                    InvalidateResultingType();
                    SynchronizePreviewAttributesWithSource();
                    sourceChanged = false;
                    OnAfterNameChange();
                }
                else if (reason == RefreshReason.MergedObject)
                {
                    SynchronizePreviewAttributesWithSource();
                }
            }

            internal void SynchronizePreviewAttributesWithSource()
            {
                OwnerDataSet.SkipRefreshImplicitParametersIn(SynchronizePreviewAttributesWithSourceInner);
            }

            private void SynchronizePreviewAttributesWithSourceInner()
            {
                var partition = AttributesInPreview.Partition(attrRef => attrRef.Attribute != null && attrRef.Attribute.AsAbstractObject.GetParent() == Source);

                var currentPreview = partition.Second.Where(attrRef => attrRef.IsVisible && attrRef.Attribute != null)
                    .Select(attrRef => attrRef.Attribute.AttributeName.ToLowerInvariant())
                    .LegacyToHashSet();

                var areWeDefaultAttributesInPreview = AttributesInPreview.IsEmpty() && sourceChanged;

                foreach (var attrRef in partition.Second.ToArray())
                    attrRef.Delete();

                if (Source != null)
                {
                    var attributeExists = partition.First.Select(attrRef => attrRef.Attribute).LegacyToHashSet();

                    foreach (var attr in Source.PreviewableAttributes)
                    {
                        if (attributeExists.Contains(attr))
                            continue;

                        new AttributeReference(this)
                        {
                            Attribute = attr,
                            IsVisible = areWeDefaultAttributesInPreview ? true : (attr.AttributeName != null && currentPreview.Contains(attr.AttributeName.ToLowerInvariant()))
                        };
                    }
                }
            }

            internal override bool PropertyIsReadOnly(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
            {
                return Source != null && prop == SourcePropertyDescriptor || base.PropertyIsReadOnly(prop);
            }

            public override string NameForDataSet
            {
                get
                {
                    var entity = Source as AbstractEntity;

                    if (entity != null)
                        return entity.PrettyNamePlural;
                    else
                        return Pluralizer.ToPlural(Name);
                }
            }

            public override string DisplayName
            {
                get
                {
                    var referer = this.ReferersOfType<DataSource>().FirstIfSingleOrDefault();

                    if (referer != null)
                        return referer.DisplayName;

                    return base.DisplayName;
                }
            }

            public override Icon Icon
            {
                get
                {
                    if (Source == null)
                        return AbstractCoreEntityKind<Entity.Kind>.Instance.GetIconForObject(OwnerDataSet, false);

                    return this.Source.Object.Icon;
                }
            }


            private AbstractType SourceType
            {
                get { return Source == null ? BasicTypes.GetUnknownRecordType(OwnerESpace) : Source.ElementType; }
            }

            public override IEnumerable<FieldInformation> GetFieldsForType()
            {
                return new FieldInformation(null, SourceType, this).ToEnumerable();
            }

            public override bool ExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return  Source is AbstractStructure;
            }

            public IEnumerable<ScopeEntry> GetScopeEntriesReferring(EntityIdentifierType entityIdType)
            {
                ScopeEntry entry = this.Scope.Lookup(this.Name, ScopeLookupKind.NotFunction);

                if (entry != null)
                    return entry.GetScopeEntriesReferring(entityIdType);

                return Enumerable.Empty<ScopeEntry>();
            }

            void ServiceStudio.Model.Interfaces.IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
            {
                InvalidateTopLevelScopeEntriesCaches();
            }

            protected override IEnumerable<ParsedExpression> GetRefererExpressions()
            {
                IEnumerable<ParsedExpression> expressionsInActions = ReferersOfType<DataSource>().SelectMany(ds => ds.ReferersOfType<ParsedExpression>());

                return base.GetRefererExpressions().Concat(expressionsInActions);
            }

            internal void SetPreviousSourceValueDuringUpgrade(PreviousValue previousValue)
            {
                PreviousSourceValue = previousValue;
            }

            protected override MergeId InnerGetMergeId()
            {
                if (Source == null)
                    return base.InnerGetMergeId();

                var mergeId = Source.AsAbstractObject.GetMergeId();
                var alias = Parent.GetAlias(this);
                if (alias != null)
                    mergeId.Append(alias);
                return mergeId;
            }

            private bool IsMasterEntityOrExtension
            {
                get
                {
                    var masterEntity = Parent.MasterSource.Source as AbstractEntity;

                    while (masterEntity != null)
                    {
                        if (masterEntity == Source)
                            return true;

                        masterEntity = masterEntity.TryGetExtendedEntity();
                    }

                    return false;
                }
            }

            internal void ShowAllAttributesInPreview()
            {
                foreach (var attrRef in PreviewAttributes)
                    attrRef.IsVisible = true;
            }

            internal void SetDefaultAttributesInPreview()
            {
                SetDefaultAttributesInPreview(attr => attr.Referers.Any(r => r.GetParent() != this && Parent.IsAncestorOf(r)));
            }

            internal void SetDefaultAttributesInPreview(Func<AbstractEntityAttribute, bool> includeAttr)
            {
                var entity = Source as AbstractEntity;

                if (entity == null)
                    return;

                var attrUsed = new System.Collections.Generic.HashSet<AbstractEntityAttribute>();

                var attributesThatCanBeUsed = entity.EntityAttributes.Where(attr => attr.CanBeUsed);

                if (includeAttr != null)
                    attrUsed.AddRange(attributesThatCanBeUsed.Where(includeAttr));

                if (entity.GetLabel() != null)
                    attrUsed.Add(entity.GetLabel());

                const int DefaultPreviewAttributesCount = 5;

                if (IsMasterEntityOrExtension && attrUsed.Count < DefaultPreviewAttributesCount)
                    attrUsed.AddRange(attributesThatCanBeUsed.Except(attrUsed).Take(DefaultPreviewAttributesCount - attrUsed.Count));


                if (attrUsed.IsEmpty() && !attributesThatCanBeUsed.IsEmpty())
                    attrUsed.Add(attributesThatCanBeUsed.First());

                foreach (var attr in attrUsed)
                {
                    var attrRef = PreviewAttributes.SingleOrDefault(pa => pa.Attribute == attr);
    
                    if(attrRef == null && System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();

                    attrRef.IsVisible = true;
                }
            }

            /// <summary>
            /// This method does not work on Structure building blocks.
            /// </summary>
            public void ShowAllPreviewAttributes()
            {
                foreach (var attr in AttributesInPreview)
                {
                    var entityAttr = attr.Attribute as AbstractEntityAttribute;
                    
                    if (entityAttr == null || entityAttr.IsIdentifierAttribute || entityAttr.IsTenantIdAttribute || entityAttr.AttributeType == null)
                        continue;

                    switch (attr.Attribute.AttributeType.UnderlyingType)
                    {
                        case TypeKind.Binary: continue;
                        case TypeKind.Boolean: continue;
                        case TypeKind.GeographyPoint: continue;
                        case TypeKind.Currency: continue;
                        case TypeKind.Date: break;
                        case TypeKind.DateTime: break;
                        case TypeKind.Decimal: break;
                        case TypeKind.Identifier: continue;
                        case TypeKind.Integer: continue;
                        case TypeKind.LongInteger: break;
                        case TypeKind.Record: break;
                        case TypeKind.KeepOnClientVariables: continue;
                    }

                    attr.IsVisible = true;
                    attr.ForceViewRefresh(true);
                }
            }

            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                var entity = Source as AbstractEntity;

                if (entity != null)
                {
                    var aggregate = this.OwnerDataSet;

                    if (!aggregate.AllowServerEntities)
                    {
                        if (!entity.IsClientEntity)
                            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataSet_ServerEntitiesInLocalAggregate, aggregate.Name, entity.Name));
                    }
                    else
                    {
                        if (!aggregate.AllowClientEntities && entity.IsClientEntity)
                            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataSet_LocalEntitiesInServerAggregate, aggregate.Name, entity.Name));
                    }

                    if (entity.IsRestrictedInQueries)
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidRestrictedDataSourceAggregate, entity.Name));
                }
            }

            public sealed override AbstractTableOperationKind AbstractTableOperationKind
            {
                get { return ServiceStudio.Model.AbstractTableOperationKind<Kind>.Instance; }
            }

            private void SetSource(ServiceStudio.Model.Interfaces.IDataSource value, SetReason reason)
            {
                if (object.ReferenceEquals(_source, value))
                    return;

                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                        ValidateSourceChange(ref value);

                    var oldSource = _source;
                    ServiceStudio.Undo.Operations.CreateChangeField<AddSource, ServiceStudio.Model.Interfaces.IDataSource>(this, _sourceGetter, _sourceSetter, SourcePropertyDescriptor.PropertyCSharpType);
                    _source = value;

                    if (_source != null)
                        _source.AsAbstractObject.AddReferer(this);

                    if (oldSource != null)
                        oldSource.AsAbstractObject.RemoveReferer(this);

                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            PreviousSourceValue = new PreviousValue((ServiceStudio.Model.Interfaces.IReferer)this, (ServiceStudio.Model.Interfaces.IReferedByName)oldSource);
                    }
                    else
                    {
                        PreviousSourceValue = null;
                    }

                    OnPropertyUpdate(SourcePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            private void SetPreviousSourceValue(PreviousValue value, SetReason reason)
            {
                if (object.ReferenceEquals(_previousSourceValue, value))
                    return;

                EnterWriteLock();
                try
                {
                    if (_previousSourceValue != null)
                        OwnerESpace.UnregisterNamedReference((ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)this, _previousSourceValue);

                    ServiceStudio.Undo.Operations.CreateChangeField<AddSource, PreviousValue>(this, _previousSourceValueGetter, _previousSourceValueSetter, PreviousSourceValuePropertyDescriptor.PropertyCSharpType);
                    _previousSourceValue = value;

                    if (_previousSourceValue != null)
                        OwnerESpace.RegisterNamedReference((ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)this, _previousSourceValue);

                    OnPropertyUpdate(PreviousSourceValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            private void ValidateSourceChange(ref ServiceStudio.Model.Interfaces.IDataSource newValue)
            {
                if (PreviousSourceValue != null)
                    sourceChanged = true;
            }

            public ServiceStudio.Model.Interfaces.IDataSource Source
            {
                get { return _source; }
                set { SetSource(value, SetReason.PropertyChanged); }
            }

            public PreviousValue PreviousSourceValue
            {
                get { return _previousSourceValue; }
                private set { SetPreviousSourceValue(value, SetReason.PropertyChanged); }
            }

            public sealed override string Name
            {
                get
                {
                    if (Source != null)
                        return ModelExtensions.GetBaseNameForCalculatedName(Source.AsAbstractObject, this);

                    if (PreviousSourceValue != null)
                        return PreviousSourceValue.PreviousNameUsedInReference;

                    return base.Name;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    yield return SourcePropertyDescriptor;
                }
            }

            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { SourcePropertyDescriptor, PreviousSourceValuePropertyDescriptor }).ToArray();

                    return properties;
                }
            }

            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == SourcePropertyDescriptor.Name)
                    return SourcePropertyDescriptor;

                if (name == PreviousSourceValuePropertyDescriptor.Name)
                    return PreviousSourceValuePropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                SourcePropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public ISSCollection<AttributeReference> AttributesInPreview
            {
                get { return _attributesInPreview; }
                private set
                {
                    if (object.ReferenceEquals(_attributesInPreview, value))
                        return;

                    ServiceStudio.Undo.Operations.CreateChangeField<AddSource, ISSCollection<AttributeReference>>(this, _attributesInPreviewGetter, _attributesInPreviewSetter);
                    _attributesInPreview = value;
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AttributesInPreviewCollectionMetadata;
                    yield return AbstractTableOperation.MetadataCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.AttributesInPreview)
                    return object.ReferenceEquals(childKind, AbstractObjectKind<AttributeReference.Kind>.Instance) && childKind.IsAllowedIn(this);

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.AttributesInPreview)
                    return _attributesInPreview;

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.AttributesInPreview)
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_attributesInPreview.IsReadOnly);
                    else
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_attributesInPreview.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

                    if (Collections.IsEmpty<AttributeReference>(_attributesInPreview))
                    {
                        _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity);
                        return;
                    }

                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(Enumerable.All((IEnumerable<AttributeReference>)_attributesInPreview, x => x.FromSystemStructure));

                    var systemAttributes = _attributesInPreview;
                    _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity + systemAttributes.Count);
                    ((C5.IExtensible<AttributeReference>)_attributesInPreview).AddAll((IEnumerable<AttributeReference>)systemAttributes);
                    return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.AttributesInPreview)
                    return Collections.IsEmpty<AttributeReference>(AttributesInPreview);

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            void ServiceStudio.Model.Interfaces.IParent<AttributeReference>.AddChild(AttributeReference child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    AttributesInPreview = Collections.Initialize<AttributeReference>(AttributesInPreview, this, AttributesInPreviewCollectionMetadata, (int?)null);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<AttributeReference>)AttributesInPreview).Add(child));
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<AttributeReference>.RemoveChild(AttributeReference child)
            {
                int index = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.ICollection<AttributeReference>)AttributesInPreview).Remove(child));
                });

                OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, index);
            }
        }
    }
}
