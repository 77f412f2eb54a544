/*
 * Defines two editor model widgets: a reference to a web block instance and a text widget. On a
 * refresh, the block instance responds to a change of its source block by bumping preview
 * generations and re-synchronizing its client placeholder arguments. On import or merge, it tries
 * to restore an unresolved source block from its saved previous value. The text widget changes its
 * name, value and style through setters that record each change under a write lock and then raise
 * property updates. It also owns an extended-properties sequence that is created on load or first
 * add, kept in step by add/remove, and reordered during merge.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using static ServiceStudio.Model.DataSource;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.API;
using ServiceStudio.Model;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using System.Windows;
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
  public static partial class NRWebWidgets
  {
    public sealed partial class ReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, IReferenceWebBlockInstance, IWebBlockInstanceWidget
    {
      /// <summary>
      /// Static cache shared by every instance, built on first read of SpecificPropertyCollection.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      /// <summary>
      /// Only ever assigned an empty list here; it is prepended to propertyCollection when that
      /// list is first built.
      /// </summary>
      private static List<IPropertyDescriptor> inheritedProperties;
      /// <summary>
      /// Combined, reordered descriptor list, built once under the type lock and then returned to
      /// every caller.
      /// </summary>
      private static List<IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Runs the base refresh first, then reacts to what changed. A new source block or design
      /// mode invalidates previews. A new source block re-syncs placeholder arguments. Import and
      /// merge also try to resolve the source block again.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
      {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);

        // Bumps the preview generation of this instance and of the objects referring to it, so
        // both get a fresh preview.
        if (wasSet(SourceWebBlockPropertyMetadata) || wasSet(DesignModePropertyMetadata))
        {
          IncreasePreviewGeneration(ContentObjectChangeType.Self);
          IncreaseReferersPreviewGeneration();
        }

        if (wasSet(SourceWebBlockPropertyMetadata))
        {
          // Brings the client placeholder arguments back in line with the newly set source block.
          ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);
        }

        // Restoration only happens for imported or merged objects that still carry a previous
        // source value and are not zombies.
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
          if (PreviousSourceWebBlockValue != null && !IsZombie)
          {
            if (SourceWebBlock != null)
            {
              // A current block that the descriptor accepts makes the saved previous value
              // unnecessary, so it is dropped.
              if(SourceWebBlockPropertyDescriptor.IsValid(this, SourceWebBlock))
              {
                PreviousSourceWebBlockValue = null;
              }
              else
              {
                // Otherwise the block is looked up again from the saved value. On failure this
                // object is registered with the owning eSpace as a named reference under that
                // value, and the value is kept. On success the value is cleared.
                SourceWebBlock = SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);

                if (SourceWebBlock == null)
                {
                  OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousSourceWebBlockValue);
                }
                else
                {
                  PreviousSourceWebBlockValue = null;
                }
              }
            }
            else
            {
              // Same lookup when no block is set. Example: the previous value matches a block, so
              // SourceWebBlock is set and the value is cleared. No match leaves SourceWebBlock
              // null and registers the named reference.
              SourceWebBlock = SourceWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceWebBlockValue);

              if (SourceWebBlock == null)
              {
                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousSourceWebBlockValue);
              }
              else
              {
                PreviousSourceWebBlockValue = null;
              }
            }
          }
        }

        // Runs after the restoration step above, so coercion sees whichever block that step
        // settled on.
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
          SourceWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
      }

      /// <summary>
      /// Built lazily without a lock. It exposes the Arguments and PlaceholderArguments child
      /// collections as wrapper descriptors.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new List<IPropertyDescriptor> {
              new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
              new ChildrenWrapperPropertyDescriptor(CollectionIndex.PlaceholderArguments, "PlaceholderArguments")
            };
          }
          return specificProperties;
        }
      }

      protected override List<IPropertyDescriptor> PropertyCollection
      {
        get
        {
          // Locking on the type object serializes the first build, so concurrent callers cannot
          // each build and publish a separate list.
          lock(typeof(ReferenceWebBlockInstance)) {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<IPropertyDescriptor>();
            }
            if (propertyCollection == null)
            {
              propertyCollection = new List<IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);

              // The reorder is applied once to the cached list, so every instance sees the same
              // order.
              CustomizePropertiesOrder(propertyCollection);
            }

            return propertyCollection;
          }
        }
      }

      /// <summary>
      /// Accepts only client-side placeholders. MustBe asserts this before the cast, and the
      /// matching argument is then cast to the placeholder argument interface.
      /// </summary>
      public IPlaceholderArgumentWidget GetCorrespondingPlaceholderArgument(IPlaceholderWidget widget)
      {
        widget.MustBe<IClientPlaceholderWidget>("This method can only be called with client-side placeholders!");
        return (IPlaceholderArgumentWidget)ArgumentUtils.GetCorrespondingArgument<IClientPlaceholderWidget>(this, (IClientPlaceholderWidget)widget);
      }

      public IEnumerable<IPlaceholderArgumentWidget> GetPlaceholderArguments() => PlaceholderArguments.Cast<IPlaceholderArgumentWidget>();

      IWebBlock IWebBlockInstanceWidget.SourceWebBlock => SourceWebBlock;

      DesignMode IWebBlockInstanceWidget.GetDesignMode() => DesignMode;

      /// <summary>
      /// After the base refresh, a changed source block is reported to
      /// OnBlockInstanceSourceBlockChanged. Argument synchronization is passed in as a callback
      /// rather than run here directly.
      /// </summary>
      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        base.RefreshState(reason, wasSet, additionalDataGetter);
        if (wasSet(SourceWebBlockPropertyMetadata))
        {
          WidgetExtensions.OnBlockInstanceSourceBlockChanged(this, () => ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this));
        }
      }

      /// <summary>
      /// Each element is cast to IArgument, and the other overload casts it on to
      /// ReferencePlaceholderArgument. Casting is lazy, so an element of another type throws
      /// InvalidCastException only when the sequence is enumerated.
      /// </summary>
      public void SetPlaceholderArgumentsOrder(IEnumerable<IPlaceholderArgumentWidget> order)
      {
        SetPlaceholderArgumentsOrder(order.Cast<IArgument<IClientPlaceholderWidget>>());
      }

      public void SetPlaceholderArgumentsOrder(IEnumerable<IArgument<IClientPlaceholderWidget>> order)
      {
        PlaceholderArguments.SetOrderTo(order, arg => (ReferencePlaceholderArgument)arg);
      }

      /// <summary>
      /// This widget never has a parent edit record: the getter always returns null, the setter
      /// discards its value, and the property is reported as not user-visible.
      /// </summary>
      public IValidationWidget ParentEditRecord { get { return null; } set { } }
      public bool ParentEditRecordPropertyIsUserVisible => false;

      public IEnumerable<IArgumentWithoutParameter> InputArguments => Arguments.Cast<IArgumentWithoutParameter>();

      public void SynchronizeArguments() => ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);

      /// <summary>
      /// Always reports no CSS classes, using the shared empty array.
      /// </summary>
      string[] global::ServiceStudio.Model.HtmlModel.IHtmlElement.CssClasses => EmptyArray<String>.Instance;

      void IReferenceWebBlockInstance.SynchronizePlaceholderArguments()
      {
        ArgumentUtils.SynchronizeArguments<IClientPlaceholderWidget>(this);
      }

      PropertyDescriptor IWebBlockInstanceWidget.SourceWebBlockPropertyDescriptor => SourceWebBlockPropertyDescriptor;
    }

    public sealed partial class Text : AbstractTopLevelWidget, IText, IParent<ExtendedProperty>
    {
      /// <summary>
      /// Starts as the shared empty sequence. It is replaced by a sequence owned by this widget
      /// during load or on the first AddChild.
      /// </summary>
      private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
      private string _name;
      private string _value;
      /// <summary>
      /// Per-instance cache filled on the first read of Properties.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      /// <summary>
      /// Wraps Metadata through a delegate, so the sequence reads the current collection each time
      /// rather than a snapshot.
      /// </summary>
      ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

      T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });

      IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
      {
        get
        {
          // A missing TextResources object or a null Resources list both yield an empty sequence
          // instead of null.
          IEnumerable<ITextResource> resources = TextResources?.Resources;
          return resources ?? Enumerable.Empty<ITextResource>();
        }
      }

      void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
      {
        // Converts the enumeration culture to a CultureInfo before delegating to the shared
        // translation method.
        CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
      }

      void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
      {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      string BridaNia.Model.UI.Mobile.Widgets.ITextWidget.Name
      {
        get
        {
          return Name;
        }

        set
        {
          SetName(value);
        }
      }

      IExpression BridaNia.Model.UI.Mobile.Widgets.ITextWidget.StyleClasses => Style;

      void BridaNia.Model.UI.Mobile.Widgets.ITextWidget.SetStyleClasses(string value)
      {
        SetStyle(value);
      }

      string BridaNia.Model.UI.Mobile.Widgets.ITextWidget.Text
      {
        get
        {
          return Value;
        }

        set
        {
          Value = value;
        }
      }

      ISequence<IExtendedProperty> BridaNia.Model.UI.Mobile.Widgets.ITextWidget.ExtendedProperties => new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c);

      IExtendedProperty BridaNia.Model.UI.Mobile.Widgets.ITextWidget.CreateExtendedProperty() => new ExtendedProperty(this);

      IExpression BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature.StyleClasses => Style;

      string BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature.Text => Value;

      IEnumerable<IExtendedPropertySignature> BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<IExtendedPropertySignature>();
      public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => AbstractTopLevelWidgetKind<NRWebWidgets.Text.Kind>.Instance;

      /// <summary>
      /// Normalizes the input first. Name clashes are resolved only for user property changes.
      /// Comparing after normalization means an equivalent value causes no lock, undo record or
      /// notification.
      /// </summary>
      private void SetName(string value, SetReason reason)
      {
        value = value.FixEmptyStringAndRemoveNewLines();

        if (reason == SetReason.PropertyChanged)
        {
          value = NameClash(this, value);
        }

        if (this._name != value)
        {
          EnterWriteLock();
          try
          {
            // The before-change hook still sees the old Name, because _name is overwritten only
            // after it runs. An eSpace flag can skip the hook.
            if (!this.OwnerESpace.SkipOnBeforeNameChange)
            {
              CallOnBeforeNameChange(Name, value, reason);
            }

            // The change is recorded through the getter/setter pair before the field is assigned.
            Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
            this._name = value;
            OnPropertyUpdate(NamePropertyMetadata);
          }
          finally
          {
            // Releases the write lock even if the hook, the change recording or the notification
            // throws.
            ExitWriteLock();
          }
        }
      }

      private void SetValue(string value, SetReason reason)
      {
        // Unlike SetName, there is no clash resolution and no before-change hook; only the
        // normalization call differs.
        value = value.FixEmptyStringAndNormalizeNewLines();

        if (_value != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
            this._value = value;
            OnPropertyUpdate(ValuePropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// Compares by reference. The change is always recorded and stored, but the property update
      /// is raised only when SkipPropertyUpdate returns false for the new expression.
      /// </summary>
      private void SetStyle(AbstractExpression value, SetReason reason)
      {
        if (_style != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
            this._style = value;
            if (!SkipPropertyUpdate(value))
            {
              OnPropertyUpdate(StylePropertyMetadata);
            }
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      public sealed override string Name => _name;
      public void SetName(string value)
      {
        SetName(value, SetReason.PropertyChanged);
      }

      string ServiceStudio.Model.Interfaces.ITextWidget.Text { get { return Value; } set { Value = value; } }

      public string Value
      {
        get
        {
          return _value;
        }

        set
        {
          SetValue(value, SetReason.PropertyChanged);
        }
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

      /// <summary>
      /// Appends the Name, Value and Style descriptors to the base list once and caches the
      /// resulting array per instance.
      /// </summary>
      public override IEnumerable<PropertyDescriptor> Properties
      {
        get
        {
          if (properties == null)
          {
            properties = base.Properties.Concat(new PropertyDescriptor[] {NamePropertyDescriptor, ValuePropertyDescriptor, StylePropertyDescriptor}).ToArray();
          }
          return properties;
        }
      }

      /// <summary>
      /// Checks this widget's own three descriptors by name first; any other name falls through to
      /// the base lookup.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == NamePropertyDescriptor.Name)
        {
          return NamePropertyDescriptor;
        }
        if (name == ValuePropertyDescriptor.Name)
        {
          return ValuePropertyDescriptor;
        }
        if (name == StylePropertyDescriptor.Name)
        {
          return StylePropertyDescriptor;
        }
        return base.GetPropertyByName(name);
      }

      /// <summary>
      /// Base validation runs first, then the Style expression's own validation adds its messages
      /// through the same callback.
      /// </summary>
      protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        StylePropertyDescriptor.Validate(this, addMessage);
      }

      IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();

      CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;

      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        if (typeof(Type) == typeof(ExtendedProperty))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObject))
        {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithMetadata))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IReferenceableElement))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(ExtendedProperty))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }

        if (typeof(Type) == typeof(IIntermediateObject))
        {
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithMetadata))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IReferenceableElement))
        {
          yield return ExtendedPropertiesCollectionMetadata;
          yield break;
        }
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      public ISSSequence<ExtendedProperty> ExtendedProperties
      {
        get
        {
          return _extendedProperties;
        }
        // Records an undo change only when a different sequence instance is assigned; it raises no
        // collection update.
        private set
        {
          if (_extendedProperties != value)
          {
            Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
            _extendedProperties = value;
          }
        }
      }

      /// <summary>
      /// After the base merge, reorders the extended properties to match the foreign object's
      /// sequence unless that collection is skipped. The ChildMoved update is raised only when
      /// MergeOrderWith returns true.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();
        Text myForeignObject = (Text)Match.ForeignObject;
        if (!Match.SkipProperty(CollectionIndex.ExtendedProperties))
        {
          if ((this.ExtendedProperties != null) && this.ExtendedProperties.MergeOrderWith((myForeignObject.ExtendedProperties)))
          {
            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
          }
        }
      }

      /// <summary>
      /// Yields four collections in a fixed order: text resources, extended properties, metadata,
      /// then style.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections 
      {
        get 
        {
          yield return TextResourcesCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return StyleCollectionMetadata;
        }
      }

      /// <summary>
      /// The extended-properties slot accepts only the ExtendedProperty kind. The style slot
      /// accepts any expression kind. Both also require the kind's own IsAllowedIn check; other
      /// indexes go to the base.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        if (collectionIndex == CollectionIndex.ExtendedProperties)
        {
          return 
            childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance &&
            childKind.IsAllowedIn(this); 
        }
        if (collectionIndex == StylePropertyDescriptor.CollectionIndex)
        {
          return
            childKind is AbstractExpressionKind &&
            childKind.IsAllowedIn(this); 
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// Style is wrapped into a sequence on every call, so callers see a single-element or empty
      /// sequence rather than a stored collection.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == CollectionIndex.ExtendedProperties)
        {
          return _extendedProperties;
        }
        if (collectionIndex == StylePropertyDescriptor.CollectionIndex)
        {
          return Style.ToSSSequence();
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// Before the collection is loaded, the field must be read-only, or, when the feature flag
      /// allows, a collection index that may hold system objects. An empty field gets a fresh
      /// sequence of the given capacity.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        if (collectionIndex == CollectionIndex.ExtendedProperties)
        {
          if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
          }
          else
          {
          DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
          }
          if (_extendedProperties.IsEmpty())
          {
            _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
          }
          else
          {
            // Existing items must all come from the system structure. They are copied into a
            // larger sequence first. Example: capacity 3 with 2 existing items gives capacity 5
            // with those 2 at the front.
            DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
            ISSSequence<ExtendedProperty> existingCollection = _extendedProperties;
            _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, (capacity + existingCollection.Count));
            _extendedProperties.AddAll(existingCollection);
          }
          return;
        }
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }

      /// <summary>
      /// Style counts as empty exactly when it is null.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == CollectionIndex.ExtendedProperties)
        {
          return this.ExtendedProperties.IsEmpty();
        }
        if (collectionIndex == StylePropertyDescriptor.CollectionIndex)
        {
          return Style == null;
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      /// <summary>
      /// Initialize swaps the shared empty placeholder for an owned sequence when needed. The add
      /// runs inside the scope-cache-affecting change, and AndCheckResult asserts it succeeded.
      /// Child-added and collection notifications are raised only after that change completes.
      /// </summary>
      void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
        {
          this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
          this.ExtendedProperties.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
      {
        // The index is taken before removal because OnAfterChildRemoved needs the child's former
        // position once it has left the sequence.
        int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
        {
          this.ExtendedProperties.RemoveAt(indexInParent);
        });
        // The collection update is raised before the per-child removal callback.
        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }
    }
  }
}
