// This file was generated automatically. Do not edit.
namespace ServiceStudio.Model
{
  #region generated code

  using System;
  using System.Linq;
  using System.Diagnostics;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.ComponentModel.Design;
  using System.Diagnostics.CodeAnalysis;

  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;
  using BridaNia.Model.Implementation;
  using BridaNia.Model.Enumerations;



  using BridaNia.Internal.Db;

  using ServiceStudio.Scope;
  using ServiceStudio.Merge;
  using ServiceStudio.Undo;
  using ServiceStudio.Common;
  using ServiceStudio.Import;
  using ServiceStudio.Commands;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.WeakReferences;

  using ServiceStudio.Serialization;

  using ServiceStudio.Model.Interfaces;

  using ServiceStudio.Model.HtmlModel;
  using ServiceStudio.Model.PropertyDescriptors;
  using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;



  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.PluginAPI.Commands;

  using C5;


  #endregion

  public static partial class WebWidgets
  {
    #region generated code

    /// <summary>
    /// Widget that holds the child widgets of one branch (True or False) of an If widget.
    /// </summary>
    public sealed partial class ReferenceIfBranch : AbstractReferenceServerWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch, ServiceStudio.Model.Interfaces.IIfBranchWidget, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IExpandableWidget, ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>
    {
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      public ReferenceIfBranch(WebWidgets.ReferenceIf parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceIfBranch>)parent)
      {
      }

      public ReferenceIfBranch(IParent<ReferenceIfBranch> parent) : base(parent.AsAbstractObject)
      {
          _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
          EnterWriteLock();
          try
          {
              OnAfterInit();
          }
          finally
          {
              ExitWriteLock();
          }
      }

      [DebuggerNonUserCode]
      private ReferenceIfBranch(ObjectKey key) : base(key)
      {
        _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      public ReferenceIfBranch(IUndoDeserializer reader) : base(reader)
      {
        _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
        reader.Read(out _childWidgets);
        if (_childWidgets == null)
          _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
      }

      void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
      {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature.Widgets
      {
        get
        {
          return ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();
        }
      }

      public sealed override AbstractReferenceServerWebWidgetKind AbstractReferenceServerWebWidgetKind
      {
        get
        {
          return AbstractReferenceServerWebWidgetKind<WebWidgets.ReferenceIfBranch.Kind>.Instance;
        }
      }

      public sealed override string DisplayName
      {
        get
        {
          if (!this.Branch) {
            return "False";
          }
          return "True";
        }
      }

      public WebWidgets.ReferenceIf Parent
      {
        get { return (WebWidgets.ReferenceIf)GetParent(); }
      }

      public sealed override void Execute(ParentDependentAction action)
      {
        action.Execute<WebWidgets.ReferenceIfBranch>(Parent, this);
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

      protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
      {
        return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch)this);
      }

      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
      {
        visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch)this);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      sealed public override void Accept(WidgetVisitor visitor)
      {
        visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch)this);
      }

      /// <summary>
      /// Fixed representation of the field <see cref="ChildWidgets"/>.
      /// </summary>
      private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();

      /// <summary>
      /// Gets or sets the value of the property <see cref="ChildWidgets"/>.
      /// </summary>
      public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets
      {
        [DebuggerNonUserCode]
        get
        {
          return _childWidgets;
        }
        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
        private set
        {
          if (_childWidgets != value)
          {
            Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
            _childWidgets = value;
          }
        }
      }

      /// <summary>
      /// Stores the value of the property <see cref="ChildWidgets"/>.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      private static readonly Func<WebWidgets.ReferenceIfBranch, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;

      /// <summary>
      /// Set the value of the property <see cref="ChildWidgets"/>.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      private static readonly Action<WebWidgets.ReferenceIfBranch, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();
        var fObj = (WebWidgets.ReferenceIfBranch)this.Match.ForeignObject;
        if (!this.Match.SkipProperty(CollectionIndex.ChildWidgets))
        {
          if (ChildWidgets != null && ChildWidgets.MergeOrderWith(fObj.ChildWidgets))
            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
        }
      }

      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
        get
        {
          yield return ReferenceIfBranch.TextResourcesCollectionMetadata;
          yield return ReferenceIfBranch.ChildWidgetsCollectionMetadata;
        }
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      sealed public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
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
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      sealed public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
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
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
        {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
          return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
          return _childWidgets;
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
        {
          if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            _childWidgets.IsReadOnly.MustBeTrue();
          else
            (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          if (Collections.IsEmpty(_childWidgets))
            _childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
          else
          {
            _childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
            var old = _childWidgets;
            _childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + old.Count);
            _childWidgets.AddAll(old);
          }
        }
        else
          base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == CollectionIndex.ChildWidgets)
          return Collections.IsEmpty(ChildWidgets);
        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
          ChildWidgets.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
      {
        var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          ChildWidgets.RemoveAt(indexInParent);
        });
        this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
      CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child) => ChildWidgetsCollectionMetadata;

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
      ISSCollection<AbstractReferenceTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child) => ChildWidgets;

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind is AbstractReferenceTopLevelWidgetKind)
          return ChildWidgetsCollectionMetadata;
        return base.GetChildCollectionMetadataForKind(kind);
      }

      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
          writer.Write<AbstractReferenceTopLevelWidget>(ChildWidgets);
      }

      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
          loader.LoadChildren(this, CollectionIndex.ChildWidgets);
      }

      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
          saver.SaveChildren<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      public override Icon Icon
      {
        get
        {
          if (!this.Branch) {
            return "ServiceStudio.Framework/Images/False.ico".ToIcon();
          }
          return "ServiceStudio.Framework/Images/True.ico".ToIcon();
        }
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
      {
        return new ReferenceIfBranch.ReferenceIfBranchScopeEntry(parent, context, this);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new ReferenceIfBranch.ReferenceIfBranchScopeCache(this);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
      protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get {
          if (specificProperties == null) {
            specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
            {
              new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets")
            };
          }
          return specificProperties;
        }
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
      protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          lock (typeof(ReferenceIfBranch))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
            }
            if (propertyCollection == null)
            {
              propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      public bool Branch
      {
        get { return this == this.Parent.TrueBranch; }
      }

      #region IIfBranchWidget implementation

      Interfaces.IIfWidget Interfaces.IIfBranchWidget.Parent
      {
        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
        get
        {
          return this.Parent;
        }
      }

      bool Interfaces.IIfBranchWidget.IsEmpty
      {
        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
        get
        {
          return this.ChildWidgets.IsEmpty<AbstractReferenceTopLevelWidget>();
        }
      }

      #endregion

      #region ExpendableWidget implementation

      bool Interfaces.IExpandableWidget.IsExpanded
      {
        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
        get
        {
          return this.IsExpanded();
        }
      }

      Interfaces.IWidgetWithDesignMode Interfaces.IExpandableWidget.ExpandingOwner
      {
        [DebuggerNonUserCode]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Its a generated class.")]
        get
        {
          return this.Parent;
        }
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a compiled view.")]
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.InnerOnAfterCollectionUpdate(collection, reason);
        if (collection == ChildWidgetsCollectionMetadata)
          this.OnWidgetCollectionUpdated(reason);
      }
      #endregion
    }

    /// <summary>
    /// Widget that represents an image.
    /// </summary>
    public sealed partial class ReferenceImage : WebWidgets.AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature
    {
      IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
      {
        get
        {
          IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
          return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        }
      }

      void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
      {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }

      void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
      {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      [DebuggerNonUserCode]
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's a generated class.")]
      public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
      {
        get
        {
          return AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceImage.Kind>.Instance;
        }
      }
    }
    #endregion
  }
}
