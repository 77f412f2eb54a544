using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
  public static partial class SMSWidgets
  {
    public sealed partial class ShowRecord : AbstractTopLevelWidget,
      ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent,
      ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
      ServiceStudio.Model.Interfaces.IRecordCompositeWidget,
      ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, IParent<AbstractTopLevelWidget>
    {
      private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
      private AbstractExpression _sourceRecord;
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      public ISSSequence<AbstractTopLevelWidget> ChildWidgets
      {
        #if __MonoCS__
        #pragma warning disable RECS0108 // Warns about method with same name as parameterized property ('get_Item'), it is inteded and safe.
        #endif
        get
        {
          return _childWidgets;
        }
        #if __MonoCS__
        #pragma warning restore RECS0108
        #endif
        private set
        {
          if (_childWidgets != value)
          {
            Operations.CreateChangeField<ShowRecord, ISSSequence<AbstractTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
            _childWidgets = value;
          }
        }
      }

      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();
        ShowRecord thatObject = (ShowRecord)Match.ForeignObject;
        {
          // --- Auto-merge ChildWidgets collection ---
          if (!Match.SkipProperty((CollectionIndex)(ushort)112) && ChildWidgets != null)
          {
            if (ChildWidgets.MergeOrderWith<AbstractTopLevelWidget>(thatObject.ChildWidgets))
            {
              OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
          }
        }
      }

      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        get
        {
          yield return TextResourcesCollectionMetadata;
          yield return ChildWidgetsCollectionMetadata;
          yield return MetadataCollectionMetadata;
          yield return SourceRecordCollectionMetadata;
        }
      }

      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
        {
          return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
        }
        if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
        {
          return _childWidgets;
        }
        if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return SourceRecord.ToSSSequence();
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
        {
          if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            _childWidgets.IsReadOnly.MustBeTrue();
          }
          else
          {
            (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          }
          if (_childWidgets.IsEmpty())
          {
            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
          }
          else
          {
            (_childWidgets.All(x => x.FromSystemStructure)).MustBeTrue();
            ISSSequence<AbstractTopLevelWidget> childrenThatAlreadyExist = _childWidgets;
            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + childrenThatAlreadyExist.Count);
            _childWidgets.AddAll(childrenThatAlreadyExist);
          }
        }
        else
        {
          base.InitializeCollectionDuringLoad(collectionIndex: collectionIndex, capacity: capacity);
        }
      }

      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
        {
          return ChildWidgets.IsEmpty();
        }
        if (collectionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return SourceRecord == null;
        }
        return base.ChildCollectionIsEmpty(collectionIndex: collectionIndex);
      }

      void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
          ChildWidgets.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
      {
        var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          ChildWidgets.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }
      CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
      {
        return ChildWidgetsCollectionMetadata;
      }
      ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
      {
        return ChildWidgets;
      }

      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind is AbstractTopLevelWidgetKind)
        {
          return ChildWidgetsCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
      }

      public AbstractExpression SourceRecord
      {
        get
        {
          return _sourceRecord;
        }
      }

      public void SetSourceRecord(string value)
      {
        AbstractExpression.SetExpression(this, SourceRecordPropertyDescriptor, value);
      }

      public sealed override IEnumerable<CollectionMetadata> Expressions
      {
        get
        {
          yield return SourceRecordCollectionMetadata;
        }
      }

      public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
      {
        if (expressionIndex == SourceRecordPropertyDescriptor.CollectionIndex)
        {
          return SourceRecord;
        }
        return base.GetExpression(expressionIndex);
      }

      protected sealed override void AddExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          SourceRecord.MustNotBeSet();
          SetSourceRecord(child, SetReason.PropertyChanged);
          OnAfterChildAdded(child);
          return;
        }
        base.AddExpression(child);
      }

      protected sealed override void RemoveExpression(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          SourceRecord.MustBeSet();
          SetSourceRecord((AbstractExpression)null, SetReason.PropertyChanged);
          return;
        }
        base.RemoveExpression(child);
      }

      protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
      {
        if (child.AssociatedProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          return SourceRecordCollectionMetadata;
        }
        return base.GetExpressionCollectionId(child);
      }

      public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
      {
        if (exprProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          return new RequiredTypes(OwnerESpace, new TypeKind[] { TypeKind.Record });
        }
        return base.GetRequiredExpressionTypes(exprProperty);
      }

      public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
      {
        if (exprProperty.AsPropertyDescriptor == SourceRecordPropertyDescriptor)
        {
          SourceRecordPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
          return;
        }
        base.ValidateMandatoryOfExpression(exprProperty, addMessage);
      }

      private static readonly Func<ShowRecord, string> _nameGetter = obj => obj._name;
      private static readonly Action<ShowRecord, string> _nameSetter = (obj,val) => obj._name = val;
      private static readonly Func<ShowRecord, AbstractRecord> _typeGetter = obj => obj._type;
      private static readonly Action<ShowRecord, AbstractRecord> _typeSetter = (obj,val) => obj._type = val;
      private static readonly Func<ShowRecord, AbstractEntity> _masterEntityGetter = obj => obj._masterEntity;
      private static readonly Action<ShowRecord, AbstractEntity> _masterEntitySetter = (obj,val) => obj._masterEntity = val;
      public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false);
      public static readonly PropertyMetadata SourceRecordPropertyMetadata = new PropertyMetadata("SourceRecord", "SourceRecord", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
      public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "", false, string.Empty, true, true, true, true, true, false, false, false, false, false, false, false, false, true);
      public static readonly PropertyMetadata MasterEntityPropertyMetadata = new PropertyMetadata("MasterEntity", "", false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true);
      private static readonly Func<ShowRecord, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
      private static readonly Action<ShowRecord, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj,val) => obj._childWidgets = val;
      public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, false, false, null, "All", false, typeof (AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
      private static readonly Func<ShowRecord, AbstractExpression> _sourceRecordGetter = obj => obj._sourceRecord;
      private static readonly Action<ShowRecord, AbstractExpression> _sourceRecordSetter = (obj,val) => obj._sourceRecord = val;
      public static readonly CollectionMetadata SourceRecordCollectionMetadata = new CollectionMetadata(CollectionIndex.SourceRecord, "SourceRecord", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);
      public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Model.SMSWidgets.ShowRecord> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Model.SMSWidgets.ShowRecord>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
      public static readonly ServiceStudio.Model.PropertyDescriptors.WidgetSourceRecordPropertyDescriptor<Model.SMSWidgets.ShowRecord> SourceRecordPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidgetSourceRecordPropertyDescriptor<Model.SMSWidgets.ShowRecord>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "SourceRecord", "Source Record", null, null, false, false, false, true, true, false, false, obj => null, null), o => SourceRecordPropertyMetadata, obj => obj.SourceRecord, null, null, CollectionIndex.SourceRecord, SourceRecordPropertyMetadata);
      public static readonly ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Model.SMSWidgets.ShowRecord, AbstractRecord> TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Model.SMSWidgets.ShowRecord, AbstractRecord>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Object, "Type", "Type", null, null, false, false, true, false, false, true, false, obj => null, null), o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val);
      public static readonly ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Model.SMSWidgets.ShowRecord, AbstractEntity> MasterEntityPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Model.SMSWidgets.ShowRecord, AbstractEntity>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Object, "MasterEntity", "MasterEntity", null, null, false, false, true, false, false, true, false, obj => null, null), o => MasterEntityPropertyMetadata, obj => obj.MasterEntity, (obj, val) => obj.MasterEntity = val);
      public ShowRecord(
          global::ServiceStudio.Model.Nodes.AbstractSMSContentNode parent,
          string name) :
        this(
          (IParent<AbstractTopLevelWidget>)parent,
          name)
      {
      }

      public ShowRecord(
          ServiceStudio.Model.SMSWidgets.Paragraph parent,
          string name) :
        this(
          (IParent<AbstractTopLevelWidget>)parent,
          name)
      {
      }

      public ShowRecord(
          ServiceStudio.Model.SMSWidgets.IfBranch parent,
          string name) :
        this(
          (IParent<AbstractTopLevelWidget>)parent,
          name)
      {
      }

      public ShowRecord(
          ServiceStudio.Model.SMSWidgets.ShowRecord parent,
          string name) :
        this(
          (IParent<AbstractTopLevelWidget>)parent,
          name)
      {
      }

      public ShowRecord(
          ServiceStudio.Model.SMSWidgets.ListRecords parent,
          string name) :
        this(
          (IParent<AbstractTopLevelWidget>)parent,
          name)
      {
      }
      public ShowRecord(
          IParent<AbstractTopLevelWidget> parent,
          string name) : 
        base(parent)
      {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        EnterWriteLock();
        try
        {
          SetName(name);
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      private ShowRecord(
          ObjectKey key) : 
        base(
          key)
      {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
      }

      /// <summary>
      /// Internal constructor available for ModelAPI
      /// </summary>
      [ModelAPIConstructor]
      internal ShowRecord(
          IParent<AbstractTopLevelWidget> parent,
          BridaNia.ObjectKeys.ObjectKey key,
          string name) : 
        base(
          parent, 
          key)
      {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        EnterWriteLock();
        try
        {
          SetName(name);
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      public ShowRecord(
          IUndoDeserializer reader) : 
        base(reader)
      {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        reader.Read(out _name);
        reader.Read(out _sourceRecord);
        reader.Read(out _type);
        reader.Read(out _masterEntity);
        reader.Read(out _childWidgets);
        // The empty case is represented with null, but we don't want nulls in memory to avoid the users of ChildWidgets to have special null cases.
        if (_childWidgets == null)
        {
          _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        }
      }

      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(NamePropertyMetadata))
        {
          writer.Write(_name);
        }
        if (writer.ShouldSerialize(SourceRecordPropertyMetadata))
        {
          writer.Write(_sourceRecord);
        }
        if (writer.ShouldSerialize(TypePropertyMetadata))
        {
          writer.Write(_type);
        }
        if (writer.ShouldSerialize(MasterEntityPropertyMetadata))
        {
          writer.Write(_masterEntity);
        }
        if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
        {
          writer.Write(ChildWidgets);
        }
      }

      public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _name = loader.GetString(NamePropertyMetadata);
        _type = loader.LoadReference<AbstractRecord>(this, TypePropertyMetadata);
        _masterEntity = loader.LoadReference<AbstractEntity>(this, MasterEntityPropertyMetadata);

        if (!loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
        {
          ExecuteDuringLoadOrImport(() =>
          {
          SetSourceRecord(loader.GetString(SourceRecordPropertyMetadata));
          });
        }
      }

      public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, NamePropertyMetadata))
        {
          saver.AddAttribute(NamePropertyMetadata, _name);
        }
        if (saver.ShouldSave(this, TypePropertyMetadata))
        {
          saver.SaveReference(this, TypePropertyMetadata, null, _type != null ? _type : null);
        }
        if (saver.ShouldSave(this, MasterEntityPropertyMetadata))
        {
          saver.SaveReference(this, MasterEntityPropertyMetadata, null, _masterEntity != null ? _masterEntity : null);
        }
        if (!saver.SaveExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
        {
          if (saver.ShouldSave(this, SourceRecordPropertyMetadata))
        {
            saver.AddAttribute(SourceRecordPropertyMetadata, _sourceRecord);
          }
        }
      }

      protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.LoadExpressionOrSQLExpressionAsElement(SourceRecordPropertyMetadata))
        {
          loader.LoadChildren(this, SourceRecordPropertyDescriptor.CollectionIndex);
        }
        if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.ChildWidgets);
        }
      }
    }
  }
} // ServiceStudio.Model
