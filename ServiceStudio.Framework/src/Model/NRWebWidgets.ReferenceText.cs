/*
 * Models a reference text widget that holds a text value, an optional Style expression and an
 * ordered sequence of extended-property children. The static constructor builds the metadata and
 * property descriptors, and the other members key on these to route each collection index either
 * to the extended-property sequence, to the single style expression or to the base class. Extended
 * properties start as a shared empty sequence, and a real owned sequence replaces it on the first
 * add or during load; changes run inside the owner's scope-cache wrapper and then raise
 * collection-update notifications. The style is persisted either as an attribute string or as a
 * child element, so the attribute methods and the child methods each handle one of the two forms.
 * Merging copies the value, the style and the extended-property order from the matched foreign
 * widget.
 */
#pragma warning disable 1591 // Ignore "Missing XML comment for publicly visible type or member"
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using C5;
using JetBrains.Annotations;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferenceText : AbstractReferenceTopLevelWidget, ITextWidget, IText, IHtmlElementWidget, IWidgetWithExtendedChildren<ReferenceExtendedProperty>, IWidget, IWidgetWithEditableText, IWidgetWithFormatting, IParent<ReferenceExtendedProperty>
        {
            public static readonly ExpressionStylePropertyDescriptor<NRWebWidgets.ReferenceText> StylePropertyDescriptor;
            private AbstractExpression _style;
            /// <summary>
            /// Starts as a shared empty sequence rather than null, so reads such as IsEmpty, Count
            /// and enumeration work before any child exists; AddChild and
            /// InitializeCollectionDuringLoad swap in an owned sequence.
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            /// <summary>
            /// These getter/setter delegates read and write the backing fields directly, without
            /// undo recording; the Undo operations use them to capture and restore old values.
            /// </summary>
            private static readonly Func<ReferenceText, string> _valueGetter;
            private static readonly Func<ReferenceText, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            private static readonly Func<ReferenceText, AbstractExpression> _styleGetter;
            private static readonly Action<ReferenceText, string> _valueSetter;
            private static readonly Action<ReferenceText, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            private static readonly Action<ReferenceText, AbstractExpression> _styleSetter;
            public static readonly PropertyMetadata ValuePropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            public static readonly CollectionMetadata StyleCollectionMetadata;
            public static readonly StringPropertyDescriptor<ReferenceText> ValuePropertyDescriptor;
            /// <summary>
            /// These lazily built static lists are shared by every instance of the widget.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Both the intermediate-object and reference-element types can only live in the
                // extended-properties collection. Any other type is passed to the base check, and
                // the iterator then yields nothing. Because this is an iterator, the check runs
                // only when the result is enumerated.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // This order sets the sequence in which callers walk the child collections:
                    // text resources first, then extended properties, then the style expression.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return StyleCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, [NotNull] AbstractObjectKind childKind)
            {
                // An extended-property slot accepts only the single ReferenceExtendedProperty kind
                // instance, and that kind must also allow this widget as its parent; the style
                // slot accepts any expression kind that allows this parent.
                if (collectionIndex == ExtendedPropertiesCollectionMetadata.Index) { return childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this); }
                if (collectionIndex == StylePropertyDescriptor.CollectionIndex) { return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this); }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == ExtendedPropertiesCollectionMetadata.Index) { return this._extendedProperties; }
                // Wraps the single Style expression as a sequence so callers can treat it like any
                // other child collection.
                if (collectionIndex == StylePropertyDescriptor.CollectionIndex) { return Style.ToSSSequence(); }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == ExtendedPropertiesCollectionMetadata.Index)
                {
                    // The feature flag picks which debug assertion applies. Without it, the
                    // sequence must still be the read-only initial one; with it, a writable
                    // sequence is also accepted when this index may hold system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._extendedProperties.IsReadOnly); // This collection comes WeakReady
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    // With nothing loaded yet, a fresh owned sequence sized to the expected child
                    // count is created.
                    if (this._extendedProperties.IsEmpty())
                    {
                        this._extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Any children present before the load must come from the system
                        // structure. The new sequence is sized for both sets and the old items are
                        // copied in first, so they come before the loaded ones; for example, 2
                        // system properties and a capacity of 3 give a capacity of 5.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._extendedProperties.All(x => x.FromSystemStructure));
                        var oldProps = this._extendedProperties;
                        this._extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + oldProps.Count);
                        this._extendedProperties.AddAll(oldProps);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == ExtendedPropertiesCollectionMetadata.Index) { return this.ExtendedProperties.IsEmpty(); }
                // The style slot counts as empty exactly when no Style expression is set.
                if (collectionIndex == StylePropertyDescriptor.CollectionIndex) { return Style == null; }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #region IParentAndChild

            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
            {
                // The assignment goes through the property setter, which records an undo step only
                // when Collections.Initialize returns a different sequence. AndCheckResult
                // enforces the result of the add. Both run inside the scope-cache wrapper so that
                // cached scopes see the change.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                    this.ExtendedProperties.Add(child).AndCheckResult();
                });
                // The after-add hook runs before the collection-update notification, so listeners
                // see a child that is already fully attached.
                this.OnAfterChildAdded(child);

                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
            {
                // The index is taken before removal so that OnAfterChildRemoved still receives the
                // child's former position.
                var indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.ExtendedProperties.RemoveAt(indexInParent);
                });
                // Unlike AddChild, the collection notification here is raised before the
                // after-removal hook.
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Passes the metadata and owner of the change that started the update up the tree,
                // so ancestors can tell which property actually changed.
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child) { return ExtendedPropertiesCollectionMetadata; }
            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child) { return this.ExtendedProperties; }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Maps the extended-property kind to its collection; every other kind is resolved
                // by the base class.
                if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) { return ExtendedPropertiesCollectionMetadata; }

                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region IWidgetWithExtendedChildren
            /// <summary>
            /// Name: ExtendedProperties
            /// Type: ISSSequence of ReferenceExtendedProperty
            ///</summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
            {
                get { return this._extendedProperties; }
                private set
                {
                    // Assigning the same reference is a no-op, so no spurious undo step is
                    // recorded. Otherwise the old value is saved through the raw field delegates
                    // before it is replaced.
                    if (!object.ReferenceEquals(this._extendedProperties, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<NRWebWidgets.ReferenceText, ISSSequence<ReferenceExtendedProperty>>(
                            this, _extendedPropertiesGetter, _extendedPropertiesSetter); // save old value
                        this._extendedProperties = value;
                    }
                }
            }

            #endregion

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // Match pairs this widget with its foreign counterpart, which is expected to be
                // the same widget type.
                var foreignWidget = (NRWebWidgets.ReferenceText)Match.ForeignObject;
                // The order is merged only when the property is not skipped. The update event
                // fires only when MergeOrderWith reports true.
                if (!Match.SkipProperty(ExtendedPropertiesCollectionMetadata.Index) && this.ExtendedProperties != null && this.ExtendedProperties.MergeOrderWith(foreignWidget.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            #region IEnableStyle

            /// <summary>
            /// Name: Style
            /// Type: AbstractExpression (any type expressions allowed)
            ///</summary>
            public AbstractExpression Style
            {
                get { return this._style; }
            }

            public void SetStyle(string value)
            {
                // Hands the text to the shared SetExpression helper together with the style
                // descriptor; the helper turns the text into the Style expression.
                AbstractExpression.SetExpression(this, StylePropertyDescriptor, value);
            }

            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // Style is the only expression this widget adds to the ones the base class
                    // handles.
                    yield return StyleCollectionMetadata;
                }
            }

            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == StylePropertyDescriptor.CollectionIndex) { return Style; }

                return base.GetExpression(expressionIndex);
            }

            protected override sealed void AddExpression(AbstractExpression child)
            {
                // Expressions are told apart by their associated property descriptor. The debug
                // check requires that no style is already present before the new one is attached
                // and the after-add hook runs.
                if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Style);
                    this.SetStyle(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            protected override sealed void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    // Removing requires an existing style, and clearing it sets the field back to
                    // null through the same two-argument SetStyle.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Style);
                    this.SetStyle(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Reports the style collection for the style expression so that callers can locate the
            /// child's slot.
            /// </summary>
            protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    return StyleCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    return RequiredTypes.Any; //We can't really know the widget types without the expression
                }

                return base.GetRequiredExpressionTypes(exprProperty);
            }

            #endregion

            #region Metadata

            /// <summary>
            /// The metadata objects are built before the descriptors that refer to them. The style
            /// descriptor receives only a getter and null for the other two delegate slots, so
            /// style changes go through SetStyle or SetExpression rather than through a descriptor
            /// setter.
            /// </summary>
            static ReferenceText()
            {
                _valueGetter = obj => obj._value;
                _valueSetter = (obj, val) => { obj._value = val; };
                ValuePropertyMetadata = new PropertyMetadata("Value", "Text", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The Style metadata differs from Value in its fifth argument, which is true here.
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _extendedPropertiesGetter = obj => obj._extendedProperties;
                _extendedPropertiesSetter = (obj, val) => { obj._extendedProperties = val; };
                // ExtendedProperties is keyed by CollectionIndex.ExtendedProperties and bound to
                // the ReferenceExtendedProperty kind; Style is keyed by CollectionIndex.Style and
                // bound to the expression kind.
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
                _styleGetter = obj => obj._style;
                _styleSetter = (obj, val) => { obj._style = val; };
                StyleCollectionMetadata = new CollectionMetadata(CollectionIndex.Style, "Style", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                // The value descriptor reads and writes through the Value property rather than the
                // raw field.
                ValuePropertyDescriptor = new StringPropertyDescriptor<NRWebWidgets.ReferenceText>(
                    new PropertyDescriptorInfo(PropertyType.Text, "Value", "Text", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => ValuePropertyMetadata,
                    obj => obj.Value,
                    (obj, val) => { obj.Value = val; },
                    true);
                StylePropertyDescriptor = new ExpressionStylePropertyDescriptor<NRWebWidgets.ReferenceText>(
                    new PropertyDescriptorInfo(PropertyType.StyleClasses, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => StylePropertyMetadata,
                    obj => obj.Style,
                    null,
                    null,
                    CollectionIndex.Style,
                    StylePropertyMetadata);
            }

            #endregion

            #region Constructors
            /// <summary>
            /// Each typed parent constructor casts to the common parent interface and defers to the
            /// constructor below.
            /// </summary>
            public ReferenceText(NewRuntime.ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            public ReferenceText(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            public ReferenceText(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            public ReferenceText(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            public ReferenceText(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            public ReferenceText(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                // The extended properties are reset to the empty sequence before OnAfterInit runs.
                // That hook runs under the write lock, and the finally block releases the lock
                // even if initialization throws.
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor sets up only the empty sequence and does not run
            /// OnAfterInit or take the lock.
            /// </summary>
            private ReferenceText(ObjectKey key) : base(key)
            {
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            [ModelAPIConstructor]
            internal ReferenceText(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            #endregion

            #region Copy constructors

            /// <summary>
            /// The undo reader fills the value, then the style, then the extended properties. A
            /// null sequence read back is replaced with the empty sequence so the field never holds
            /// null.
            /// </summary>
            public ReferenceText(IUndoDeserializer reader) : base(reader)
            {
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                reader.Read(out this._value);
                reader.Read(out this._style);
                reader.Read(out this._extendedProperties);
                if (this._extendedProperties == null) { this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>(); }
            }
            #endregion

            #region IXmlSerializable

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // Each field is written only when the writer asks for that metadata, in the order
                // value, style, extended properties.
                if (writer.ShouldSerialize(ValuePropertyMetadata))
                {
                    writer.Write(this._value);
                }

                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write(this._style);
                }

                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(this.ExtendedProperties);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // A missing value attribute yields whatever GetString returns for it.
                this._value = loader.GetString(ValuePropertyMetadata);
                // When the style is stored as an element, it is loaded in InnerLoadChildren
                // instead. Otherwise the attribute text is applied through SetStyle, deferred by
                // ExecuteDuringLoadOrImport to the load or import phase.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() =>
                    {
                        this.SetStyle(loader.GetString(StylePropertyMetadata));
                    });
                }
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, ValuePropertyMetadata)) { saver.AddAttribute(ValuePropertyMetadata, this._value); }
                // Mirrors the load path: the style goes out as an attribute here only when the
                // saver does not store it as an element.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
                {
                    if (saver.ShouldSave(this, StylePropertyMetadata)) { saver.AddAttribute(StylePropertyMetadata, this._style); }
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // This is the element half of the style format chosen in LoadPropertyAttributes;
                // the extended properties are loaded after it.
                if (loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
                {
                    loader.LoadChildren(this, StylePropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) { loader.LoadChildren(this, ExtendedPropertiesCollectionMetadata.Index); }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // The style child is written only in element form, and the extended-property
                // children follow with their count.
                if (saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata))
                {
                    if (saver.ShouldSave(this, StylePropertyMetadata)) { saver.SaveChild(StylePropertyMetadata, StylePropertyDescriptor.CollectionIndex, Style); }
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) { saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count); }
            }

            #endregion

            #region Visitor
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast to IText selects the visitor's text overload, so visitors handle this
                // widget as plain text.
                visitor.Visit((IText)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((IText)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((IText)this);
            }
            #endregion

            #region IHtmlElementWidget

            [DebuggerNonUserCode]
            public string HtmlTag { [DebuggerNonUserCode] get { return "span"; } }

            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
            #endregion

            #region Merge

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // An update event is raised only for properties that the merge actually set.
                if (wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
                if (wasSet(StylePropertyMetadata)) { OnPropertyUpdate(StylePropertyMetadata); }
            }

            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignWidget = (NRWebWidgets.ReferenceText)Match.ForeignObject;
                // Skipped properties are collected in the caller's set. Otherwise the foreign
                // value is applied with SetReason.Merge.
                if (Match.SkipProperty(ValuePropertyMetadata)) { skippedProperties.Add(ValuePropertyMetadata); }
                else { this.SetValue(foreignWidget.Value, SetReason.Merge); }
            }

            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var foreignWidget = (NRWebWidgets.ReferenceText)Match.ForeignObject;
                if (Match.SkipProperty(StylePropertyMetadata, foreignWidget?.Style))
                {
                    skippedProperties.Add(StylePropertyMetadata);
                }
                else
                {
                    // vup maps each foreign object referenced by the expression to its local
                    // counterpart. The copied style then takes over the foreign style's Match,
                    // with LocalObject pointed at the new local style so that the match links the
                    // two.
                    AbstractExpression.SetExpression(this, StylePropertyDescriptor, foreignWidget.Style, vup);
                    if (foreignWidget.Style != null)
                    {
                        this.Style.Match = foreignWidget.Style.Match;
                        this.Style.Match.LocalObject = this.Style;
                    }
                }
            }
            #endregion

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call creates a new scope entry for this widget under the given parent and
                // context.
                return new ReferenceTextScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceTextScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A change to the text or the style changes the rendered preview, so the preview
                // generation is bumped for this widget and for the objects that refer to it.
                if (wasSet(ValuePropertyMetadata) || wasSet(StylePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access; its only entry exposes the extended-property children
                    // as a property.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            new ChildrenWrapperPropertyDescriptor(ExtendedPropertiesCollectionMetadata.Index, "ExtendedProperties")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock serializes the one-time build of the combined list shared by all
                    // instances. The inherited entries come first, then the specific ones, and
                    // CustomizePropertiesOrder then rearranges them.
                    lock (typeof(ReferenceText))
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

            public sealed override PropertyDescriptor GetStyleProperty()
            {
                // The style descriptor is the one built in the static constructor, shared by all
                // instances.
                return StylePropertyDescriptor;
            }

            #region IWidgetWithEditableText
            /// <summary>
            /// Editable text maps straight onto the Value property and its descriptor.
            /// </summary>
            PropertyDescriptor IWidgetWithEditableText.TextPropertyDescriptor { get { return ValuePropertyDescriptor; } }
            string IWidgetWithEditableText.Text
            {
                get { return this.Value; }
                set { this.Value = value; }
            }
            #endregion

            #region IWidgetWithFormatting
            [DebuggerNonUserCode]
            public string[] CssClasses { [DebuggerNonUserCode] get { return this.GetWidgetWithFormattingCssClasses(); } }

            #endregion IWidgetWithFormatting

            #region VisitorReplacers

            /// <summary>
            /// Used as the replacer during the style merge to translate foreign objects through
            /// MatchTree.
            /// </summary>
            private AbstractObject vup(AbstractObject obj) => MatchTree.ForeignToLocal(obj);

            #endregion VisitorReplacers
        }
    }
}
