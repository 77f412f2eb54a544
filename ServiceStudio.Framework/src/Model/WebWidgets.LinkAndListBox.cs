/*
 * Defines two nested widget classes of WebWidgets: Link, which renders as an anchor and holds a
 * title expression, child widgets and an on-click event, and the property setters of ListBox. Link
 * state comes in through the binary-reading constructor and through XML loading (attributes first,
 * then children), and goes out through Serialize, SavePropertyAttributes and SaveChildren; each
 * field is gated by the ShouldSerialize, ShouldLoad or ShouldSave checks. The ListBox setters
 * share one pattern: compare with the current value, take the write lock, record the change
 * through CreateChangeField, assign, adjust referer or named-reference bookkeeping, raise
 * OnPropertyUpdate, and release the lock in a finally block.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;

namespace ServiceStudio.Model 
{
    [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body", Justification = "The number of dimensions dont match")]
    public static partial class WebWidgets
    {
        public sealed partial class Link : AbstractSubmitWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ILink, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
        {
            /// <summary>
            /// Descriptors specific to Link, built once on first access in
            /// SpecificPropertyCollection and shared by every Link instance because the field is
            /// static.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Descriptors Link takes from its base, which here is just the name descriptor; built
            /// lazily inside the lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Merged descriptor list: inherited entries first, then the specific ones, reordered
            /// once by CustomizePropertiesOrder and cached for all instances.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Reads title, child widgets and on-click in the same order that Serialize writes
            /// them, so a change to one sequence must be matched in the other.
            /// </summary>
            public Link(IUndoDeserializer reader)
                : base(reader)
            {
                // Starts the child list as an empty sequence so the field holds a usable value
                // before the reader fills it.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();

                reader.Read(out _title);
                reader.Read(out _childWidgets);
                // A null child list from the reader is replaced by an empty sequence, so
                // ChildWidgets.Count and the indexer used below never meet null.
                if (_childWidgets == null) _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                reader.Read(out _onClick);
            }

            /// <summary>
            /// The base fields go first, then title, child widgets and on-click, each written only
            /// when the writer reports that its metadata should be serialized.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TitlePropertyMetadata))
                    writer.Write(this._title);
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                    writer.Write(ChildWidgets);
                if (writer.ShouldSerialize(OnClickCollectionMetadata))
                    writer.Write(this._onClick);
            }
           
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // When the title is stored as an XML element, it is loaded later in
                // InnerLoadChildren; otherwise its attribute string is read now and SetTitle is
                // deferred through ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TitlePropertyMetadata))
                    ExecuteDuringLoadOrImport(
                        delegate
                        {
                            SetTitle(loader.GetString(TitlePropertyMetadata));
                        });
            }
            
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // Mirrors the loading rule: the title goes out as an attribute only when it is not
                // saved as an element and the saver wants it.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TitlePropertyMetadata) &&
                    saver.ShouldSave(this, TitlePropertyMetadata))
                    saver.AddAttribute(TitlePropertyMetadata, this._title);
            }
      
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // Element-form title, the counterpart of the attribute path in
                // LoadPropertyAttributes, loaded into the title's collection index.
                if (loader.LoadExpressionOrSQLExpressionAsElement(TitlePropertyMetadata))
                    loader.LoadChildren(this, TitlePropertyDescriptor.CollectionIndex);

                // Child widgets and the on-click event are loaded as child collections, each only
                // when the loader asks for it.
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                    loader.LoadChildren(this, ChildWidgetsIndex);

                if (loader.ShouldLoad(OnClickCollectionMetadata))
                    loader.LoadChildren(this, OnClickIndex);
            }
            
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);  
   
                // Saves the title as a child element only in the case where SavePropertyAttributes
                // skipped it as an attribute, so it is written exactly once.
                if (saver.SaveExpressionOrSQLExpressionAsElement(TitlePropertyMetadata) &&
                    saver.ShouldSave(this, TitlePropertyMetadata))
                    saver.SaveChild(TitlePropertyMetadata, TitlePropertyDescriptor.CollectionIndex, this.Title);
                // The current child count is passed along with the list itself.
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                if (saver.ShouldSave(this, OnClickCollectionMetadata))
                    saver.SaveChild(this, OnClickCollectionMetadata, OnClick);
            }
        
            /// <summary>
            /// Double dispatch: the visitor picks its Link-specific overload.
            /// </summary>
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// The recursive visitor's OnEnter result tells the traversal how to continue into this
            /// link.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            
            public override string HtmlTag
            {
                // The link renders as an HTML anchor element.
                get { return "a"; }
            }

            /// <summary>
            /// Only plain widgets shift grid positions; for example, moving a widget from index 0
            /// to 2 passes (0, 2) to GridLayout, while grid-child widgets are left out.
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
                if (child is IWidget && !(child is IGridChildWidget))
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Same filter as for moves: removing a plain widget at index 1 tells GridLayout that
            /// slot 1 was emptied.
            /// </summary>
            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);
                if (child is IWidget && !(child is IGridChildWidget))
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only changes to the child-widget collection trigger the widget-collection
                // update; other collections stop at the base handling.
                if (collection == ChildWidgetsCollectionMetadata)
                    this.OnWidgetCollectionUpdated(reason);
            }

            /// <summary>
            /// After a merge, the title update event is raised only if wasSet reports that the
            /// merge set the title.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(TitlePropertyMetadata))
                    OnPropertyUpdate(TitlePropertyMetadata);
            }

            /// <summary>
            /// When Match.SkipProperty reports the title as skipped, it is added to
            /// skippedProperties and the local title is left untouched. Otherwise the foreign title
            /// expression is copied, with referenced foreign objects mapped to their local matches
            /// through MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                Link foreignObject = (Link)Match.ForeignObject;
                if (Match.SkipProperty(TitlePropertyMetadata, foreignObject?.Title))
                {
                    skippedProperties.Add(TitlePropertyMetadata);
                    return;
                }
                AbstractExpression.SetExpression(this, TitlePropertyDescriptor, foreignObject.Title,
                    obj => MatchTree.ForeignToLocal(obj));
                // A non-null foreign title hands its Match to the local title, and LocalObject is
                // pointed back at it so the pair stays linked both ways.
                if (foreignObject.Title != null)
                {
                    this.Title.Match = foreignObject.Title.Match;
                    this.Title.Match.LocalObject = this.Title;
                }
            }

            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                // Text resources of the title are visited only when a title exists and the object
                // kind reports translation resources for the title property.
                if (Title != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, TitlePropertyMetadata.Name, Title))
                    Title.ApplyToTextResources(action);
            }

            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // A link with an empty name is kept out of scope, since no name exists to refer to
                // it.
                return BridaNia.RuntimeCommon.StringUtils.IsEmpty(this.Name);
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each scope lookup gets a new LinkScopeEntry tied to the given parent and
                // context.
                return new LinkScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Top-level scope entries of this link are cached through a LinkScopeCache built
                // around it.
                return new LinkScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // After an import or a merge, a LinkOnClick is constructed for this link when none
                // is present, before the base refresh runs.
                if (reason == RefreshReason.ImportedObject  || reason == RefreshReason.MergedObject)
                    if (OnClick == null) new ServiceStudio.Model.WebWidgetEvents.LinkOnClick(this);
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access; later calls return the same list.
                    if (specificProperties == null)
                    {
                        // The listed order is the order the descriptors take before
                        // CustomizePropertiesOrder runs; the three wrapper descriptors expose the
                        // OnClick, ExtendedProperties and ChildWidgets collections by name.
                        specificProperties = new List<IPropertyDescriptor>
                                {
                                    TitlePropertyDescriptor,
                                    ParentEditRecordPropertyDescriptor, 
                                    StylePropertyDescriptor, 
                                    VisiblePropertyDescriptor,
                                    AbstractTopLevelWidgetWithParentEditRecord.EnabledPropertyDescriptor,
                                    IsDefaultPropertyDescriptor,
                                    new ChildrenWrapperPropertyDescriptor(OnClickIndex, "OnClick"),
                                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"), 
                                    new ChildrenWrapperPropertyDescriptor(ChildWidgetsIndex,"ChildWidgets")
                                };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type lets only one thread build the shared lists; a
                    // concurrent reader waits and then receives the same cached list.
                    lock (typeof(Link))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                                {
                                    NamePropertyDescriptor
                                };
                        }

                        // The merge runs once, so inherited entries precede specific ones and the
                        // customized order is computed a single time.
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

            public override PropertyDescriptor GetStyleProperty()
            {
                // The style descriptor comes from AbstractTopLevelWidgetWithParentEditRecord
                // rather than from an override on Link.
                return AbstractTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
            }

            public override WebWidgetEvents.AbstractSubmitWidgetOnClickEvent GetOnClickEvent()
            {
                // The base submit-widget code reaches this link's OnClick through this method.
                return OnClick;
            }

            ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // Plugin widget creation is delegated to PluginExtensions, with null passed as the
                // third argument.
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
            }

            WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                // Typed creation goes through LegacyWidgetFactory with this link as owner.
                return LegacyWidgetFactory.CreateWidget<WidgetType>(this);
            }

            ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // Indexes straight into ChildWidgets; an out-of-range index behaves as that
                // sequence's indexer does.
                return ChildWidgets[index];
            }

            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets
            {
                // Exposes the child widget list itself through the plugin interface.
                get { return ChildWidgets; }
            }
        }

        public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListBox, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
            #region Public Members

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                // A new wrapper is built on each read, and it calls this.Metadata through a
                // delegate, so it reflects the list current at that time.
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created through ModelFactory with this list box as owner and
                // null as the second argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // Gives an empty sequence when either TextResources or its Resources is null,
                    // so callers can always enumerate.
                    var resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// Converts the model Culture to a CultureInfo before delegating.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) =>
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public sealed override AbstractTopLevelWidgetWithParentEditRecordAndValidationKind
                AbstractTopLevelWidgetWithParentEditRecordAndValidationKind
            {
                // Every list box shares the same Kind.Instance.
                get { return Kind.Instance; }
            }

           #region Setters of properties

            private void SetName(string value, SetReason reason)
            {
                // The value is normalized first, and only user edits are checked for name clashes,
                // so a clashing name is replaced before the comparison below.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.UserChange)
                    value = AbstractObject.NameClash(this, value);
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback receives the old Name and the new value while
                        // _name still holds the old one, unless OwnerESpace suppresses it.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // The change is recorded before the field is overwritten, so the old value
                        // is still available to the getter.
                        this.CreateChangeField(_nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #region SourceRecordList

/// <summary>
/// Same pattern as SetName, except that SkipPropertyUpdate can suppress the update event for some
/// expression values.
/// </summary>
private void SetSourceRecordList(AbstractExpression value, SetReason reason)
{
    if (_sourceRecordList != value)
    {
        EnterWriteLock();
        try
        {
            this.CreateChangeField(_sourceRecordListGetter, _sourceRecordListSetter, SourceRecordListPropertyDescriptor.PropertyCSharpType);
            _sourceRecordList = value;
            if (!SkipPropertyUpdate(value))
                OnPropertyUpdate(SourceRecordListPropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}
#endregion
#region SourceAttributeParent

/// <summary>
/// Referer bookkeeping: the new parent attribute registers this list box and the old one drops it,
/// so each attribute knows whether it is referenced.
/// </summary>
private void SetSourceAttributeParent(AbstractAttribute value, SetReason reason)
{
    if (_sourceAttributeParent != value)
    {
        EnterWriteLock();
        try
        {
            var previousSourceAttributeParentValue = _sourceAttributeParent;
            this.CreateChangeField(_sourceAttributeParentGetter, _sourceAttributeParentSetter, SourceAttributeParentPropertyDescriptor.PropertyCSharpType);
            _sourceAttributeParent = value;
            // The new referer is added before the old one is removed; the inequality check above
            // means both are never the same object here.
            if (_sourceAttributeParent != null)
                _sourceAttributeParent.AddReferer(this);
            if (previousSourceAttributeParentValue != null)
                previousSourceAttributeParentValue.RemoveReferer(this);
            OnPropertyUpdate(SourceAttributeParentPropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}

#endregion
#region SourceAttribute

/// <summary>
/// Apart from the referer swap, this keeps a trace of a replaced reference: clearing the attribute
/// with ReferenceReplaced on a non-zombie list box stores the old attribute as a PreviousValue.
/// </summary>
private void SetSourceAttribute(AbstractAttribute value, SetReason reason)
{
    if (_sourceAttribute != value)
    {
        EnterWriteLock();
        try
        {
            AbstractAttribute previousSourceAttributeValue = _sourceAttribute;
            this.CreateChangeField(_sourceAttributeGetter, _sourceAttributeSetter, SourceAttributePropertyDescriptor.PropertyCSharpType);
            _sourceAttribute = value;
            if (_sourceAttribute != null)
                _sourceAttribute.AddReferer(this);
            if (previousSourceAttributeValue != null)
                previousSourceAttributeValue.RemoveReferer(this);
            // Example: attribute A replaced by null with ReferenceReplaced stores
            // PreviousValue(A); setting any non-null attribute clears it; clearing for another
            // reason leaves the stored value as it was.
            if (value == null)
            {
                if (reason == SetReason.ReferenceReplaced && !IsZombie)
                {
                    // The old attribute is passed as an IReferedByName, the form that
                    // PreviousValue wraps.
                    IReferedByName previousValueAttribute = previousSourceAttributeValue;
                    PreviousSourceAttributeValue = new PreviousValue(this, previousValueAttribute);
                }
            }
            else
                PreviousSourceAttributeValue = null;
            OnPropertyUpdate(SourceAttributePropertyMetadata); 
        }
        finally
        {
            ExitWriteLock();
        }
    }
}

#endregion
#region PreviousSourceAttributeValue

/// <summary>
/// The old named reference is unregistered from OwnerESpace before the new one is stored and
/// registered, so at most one reference per field stays registered.
/// </summary>
private void SetPreviousSourceAttributeValue(PreviousValue value, SetReason reason)
{
    if (_previousSourceAttributeValue != value)
    {
        EnterWriteLock();
        try
        {
            if (_previousSourceAttributeValue != null)
                OwnerESpace.UnregisterNamedReference(this, _previousSourceAttributeValue);
            this.CreateChangeField(_previousSourceAttributeValueGetter, _previousSourceAttributeValueSetter, PreviousSourceAttributeValuePropertyDescriptor.PropertyCSharpType);
            _previousSourceAttributeValue = value;
            if (_previousSourceAttributeValue != null)
                OwnerESpace.RegisterNamedReference(this, _previousSourceAttributeValue);
            OnPropertyUpdate(PreviousSourceAttributeValuePropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}

#endregion
#region SelectionMode

/// <summary>
/// Plain value setter: no referers or named references take part, only the change record and the
/// update event.
/// </summary>
private void SetSelectionMode(ListBoxSelectionMode value, SetReason reason)
{
    if (_selectionMode != value)
    {
        EnterWriteLock();
        try
        {
            this.CreateChangeField(_selectionModeGetter, _selectionModeSetter, SelectionModePropertyDescriptor.PropertyCSharpType);
            _selectionMode = value;
            OnPropertyUpdate(SelectionModePropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}
#endregion
#region SelectionAttributeParent

/// <summary>
/// Same referer handling as SetSourceAttributeParent, applied to the selection side.
/// </summary>
private void SetSelectionAttributeParent(AbstractAttribute value, SetReason reason)
{
    if (_selectionAttributeParent != value)
    {
        EnterWriteLock();
        try
        {
            var previousSelectionAttributeParent = _selectionAttributeParent;
            this.CreateChangeField(_selectionAttributeParentGetter, _selectionAttributeParentSetter, SelectionAttributeParentPropertyDescriptor.PropertyCSharpType);
            _selectionAttributeParent = value;
            if (_selectionAttributeParent != null) 
                _selectionAttributeParent.AddReferer(this);
            if (previousSelectionAttributeParent != null)
                previousSelectionAttributeParent.RemoveReferer(this);
            OnPropertyUpdate(SelectionAttributeParentPropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}

#endregion
#region SelectionAttribute

/// <summary>
/// Mirrors SetSourceAttribute: a selection attribute cleared by ReferenceReplaced on a live list
/// box is kept as PreviousValue, and a non-null value clears it.
/// </summary>
private void SetSelectionAttribute(AbstractAttribute value, SetReason reason)
{
    if (_selectionAttribute != value)
    {
        EnterWriteLock();
        try
        {
            AbstractAttribute previousSelectionAttributeValue = _selectionAttribute;
            this.CreateChangeField(_selectionAttributeGetter, _selectionAttributeSetter, SelectionAttributePropertyDescriptor.PropertyCSharpType);
            _selectionAttribute = value;
            if (_selectionAttribute != null) 
                _selectionAttribute.AddReferer(this);
            if (previousSelectionAttributeValue != null)
                previousSelectionAttributeValue.RemoveReferer(this);
            if (value == null)
            {
                if (reason == SetReason.ReferenceReplaced && !IsZombie)
                {
                    IReferedByName temporaryVariable = previousSelectionAttributeValue;
                    PreviousSelectionAttributeValue = new PreviousValue(this, temporaryVariable);
                }
            }
            else
                PreviousSelectionAttributeValue = null;
            OnPropertyUpdate(SelectionAttributePropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}

#endregion
#region PreviousSelectionAttributeValue

/// <summary>
/// Mirrors SetPreviousSourceAttributeValue: unregister the old named reference, record the change,
/// assign, then register the new one with OwnerESpace.
/// </summary>
private void SetPreviousSelectionAttributeValue(PreviousValue value, SetReason reason)
{
    if (_previousSelectionAttributeValue != value)
    {
        EnterWriteLock();
        try
        {
            if (_previousSelectionAttributeValue != null) OwnerESpace.UnregisterNamedReference(this, _previousSelectionAttributeValue);
            this.CreateChangeField(_previousSelectionAttributeValueGetter, _previousSelectionAttributeValueSetter, PreviousSelectionAttributeValuePropertyDescriptor.PropertyCSharpType);
            _previousSelectionAttributeValue = value;
            if (_previousSelectionAttributeValue != null) OwnerESpace.RegisterNamedReference(this, _previousSelectionAttributeValue);
            OnPropertyUpdate(PreviousSelectionAttributeValuePropertyMetadata);
        }
        finally
        {
            ExitWriteLock();
        }
    }
}

#endregion
           #endregion

        }    
    }
}
