/*
 * Defines the EmailLink widget's stored state: a name, a style, a Visible expression, and three
 * child slots. The slots are a sequence of child widgets, a single OnClick event and a sequence of
 * extended properties. The static constructor builds getter and setter delegates, metadata and
 * property descriptors, and the instance methods look them up to route reads, writes and
 * notifications. The public and model-API constructors set the name and the Visible default under
 * a write lock and create the OnClick event. The undo-deserializer constructor reads the fields in
 * the same order Serialize writes them. Every IParent add or remove runs inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raises the after-child and
 * collection-update notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using global::ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using Nodes = ServiceStudio.Model.Nodes;

using AbstractExpression = ServiceStudio.Expressions.AbstractExpression;
using ExpressionPropertyDescriptor = ServiceStudio.Model.ExpressionPropertyDescriptor<ServiceStudio.Model.WebWidgets.EmailLink>;


#pragma warning disable 1591

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class EmailLink : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailLink, IParent<AbstractTopLevelWidget>, IParent<ExtendedProperty>, IParent<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick> {
            /// <summary>
            /// Holds the Visible expression object. Null means no expression is set, which
            /// ChildCollectionIsEmpty reports as an empty slot.
            /// </summary>
            private AbstractExpression _visible;
            /// <summary>
            /// Per-field read delegates, each assigned once in the static constructor and taking
            /// the instance as an argument.
            /// </summary>
            private static readonly Func<EmailLink, string> _nameGetter;
            private static readonly Func<EmailLink, string> _styleGetter;
            private static readonly Func<EmailLink, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter;
            private static readonly Func<EmailLink, WebWidgetEvents.EmailLinkOnClick> _onClickGetter;
            private static readonly Func<EmailLink, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
            private static readonly Func<EmailLink, AbstractExpression> _visibleGetter;
            /// <summary>
            /// Write counterparts of the read delegates above, also assigned once in the static
            /// constructor.
            /// </summary>
            private static readonly Action<EmailLink, string> _nameSetter;
            private static readonly Action<EmailLink, string> _styleSetter;
            private static readonly Action<EmailLink, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter;
            private static readonly Action<EmailLink, WebWidgetEvents.EmailLinkOnClick> _onClickSetter;
            private static readonly Action<EmailLink, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
            private static readonly Action<EmailLink, AbstractExpression> _visibleSetter;
            /// <summary>
            /// Shared metadata for the three scalar properties, read by Serialize through
            /// writer.ShouldSerialize and by the descriptors built in the static constructor.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly PropertyMetadata VisiblePropertyMetadata;
            /// <summary>
            /// Collection metadata for each child slot, including the Visible expression. AddChild,
            /// RemoveChild and Serialize pass these objects to identify which slot changed.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
            public static readonly CollectionMetadata OnClickCollectionMetadata;
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            public static readonly CollectionMetadata VisibleCollectionMetadata;
            /// <summary>
            /// Descriptors that expose Name, Style and Visible. AddExpression, RemoveExpression and
            /// related methods compare VisiblePropertyDescriptor by reference to recognise the
            /// Visible expression.
            /// </summary>
            public static readonly NamePropertyDescriptor<EmailLink> NamePropertyDescriptor;
            public static readonly StylePropertyDescriptor<EmailLink> StylePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor VisiblePropertyDescriptor;
            /// <summary>
            /// These are declared const so they can be used as switch case labels in
            /// InitializeCollectionDuringLoad and ChildCollectionIsEmpty.
            /// </summary>
            private const BridaNia.Model.Implementation.CollectionIndex ExtendedPropertiesCollectionIndex = BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties;
            private const BridaNia.Model.Implementation.CollectionIndex ChildWidgetsCollectionIndex = BridaNia.Model.Implementation.CollectionIndex.ChildWidgets;
            private const BridaNia.Model.Implementation.CollectionIndex OnClickCollectionIndex = BridaNia.Model.Implementation.CollectionIndex.OnClick;
            private const BridaNia.Model.Implementation.CollectionIndex VisibleCollectionIndex = BridaNia.Model.Implementation.CollectionIndex.Visible;

            #region Init
            /// <summary>
            /// Runs from both parented constructors inside the write lock. It applies the text
            /// "True" from VisibleDefaultValue through SetVisible(string), so every new widget
            /// starts with a Visible expression.
            /// </summary>
            private void InitializeDefaultValues() {
                this.SetVisible(VisibleDefaultValue);
            }

            /// <summary>
            /// Each typed-parent overload only casts the parent to
            /// IParent&lt;AbstractTopLevelWidget&gt; and forwards, so all of them share one
            /// construction path. For example, new EmailLink(someContainer, "Email1") ends in the
            /// constructor taking IParent&lt;AbstractTopLevelWidget&gt;.
            /// </summary>
            public EmailLink(Nodes.AbstractWebContentNode parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.CustomPlaceholderWidget parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.AbstractCell parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.AbstractContainer parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.IfBranch parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.ListRecords parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.Link parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.EmailLink parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.Placeholder parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}
            public EmailLink(WebWidgets.PlaceholderArgument parent, string name):this((IParent<AbstractTopLevelWidget>)parent, name) {}

            /// <summary>
            /// The two sequences are set to empty before any other step, so the collections are
            /// never null even before a child is added. The name and the default values are set
            /// under the write lock, and the finally block releases the lock even if SetName or the
            /// initialisation throws.
            /// </summary>
            public EmailLink(IParent<AbstractTopLevelWidget> parent, string name): base(parent) {
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                this.EnterWriteLock();
                try {
                    SetName(name);

                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            /// <summary>
            /// Runs after the base initialisation and constructs an EmailLinkOnClick with this
            /// widget as its parent. The new object is not stored by this method itself.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick(this);
            }

            /// <summary>
            /// This key-only constructor sets no name, applies no Visible default, does not call
            /// OnAfterInit and takes no lock. It only gives the two sequences their empty starting
            /// values, which InitializeCollectionDuringLoad can later replace.
            /// </summary>
            private EmailLink(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            /// <summary>
            /// Does the same as the public parent constructor but takes an explicit object key,
            /// which is passed to the base constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal EmailLink(IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                this.EnterWriteLock();
                try {
                    SetName(name);

                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally {
                    this.ExitWriteLock();
                }
            }
            /// <summary>
            /// The read order must match the write order in Serialize: name, style, visible, child
            /// widgets, OnClick, extended properties. A null sequence read back is replaced by an
            /// empty one, so later Add, IndexOf and IsEmpty calls always see a sequence. OnClick
            /// and Visible may stay null. No lock is taken and no defaults are applied here.
            /// </summary>
            public EmailLink(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                reader.Read(out _name);
                reader.Read(out _style);
                reader.Read(out this._visible);
                reader.Read(out this._childWidgets); if (this._childWidgets == null) { this._childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>(); }
                reader.Read(out this._onClick);
                reader.Read(out this._extendedProperties); if (this._extendedProperties == null) { this._extendedProperties = Collections.EmptySequence<ExtendedProperty>(); }
            }

            #endregion // Init
            #region Model Iteration

            /// <summary>
            /// Swaps the placeholder sequence for a real one owned by this widget, sized for the
            /// expected number of items. If the old sequence already holds items, which must all
            /// come from the system structure, a sequence of capacity plus that count is made and
            /// those items are copied in first. For example, a capacity of 5 with 2 existing items
            /// gives room for 7, holding the 2 old ones. Indices not handled here go to the base
            /// class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case ExtendedPropertiesCollectionIndex:
                        // Debug check on the old sequence. With the feature flag off, it must be
                        // read-only. With the flag on, it may instead be writable when the index
                        // may contain system objects.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? (_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)) : _extendedProperties.IsReadOnly);
                        if (Collections.IsEmpty(_extendedProperties))
                        {
                            this._extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._extendedProperties.All(x => x.FromSystemStructure));
                            var originalCollection = this._extendedProperties;
                            this._extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + originalCollection.Count);
                            _extendedProperties.AddAll(originalCollection);
                        }
                        break;
                    case ChildWidgetsCollectionIndex:
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? (_childWidgets.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)) : _childWidgets.IsReadOnly);
                        if (Collections.IsEmpty(_childWidgets))
                        {
                            this._childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.All(x => x.FromSystemStructure));
                            var originalCollection = this._childWidgets;
                            this._childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + originalCollection.Count);
                            _childWidgets.AddAll(originalCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// OnClick is a single slot, so it counts as empty when null. Visible is checked in the
            /// default branch against the descriptor's CollectionIndex at run time, and any other
            /// index is answered by the base class.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case ChildWidgetsCollectionIndex:
                        return Collections.IsEmpty(this.ChildWidgets);
                    case OnClickCollectionIndex:
                        return this.OnClick == null;
                    case ExtendedPropertiesCollectionIndex:
                        return Collections.IsEmpty(this.ExtendedProperties);
                    default:
                        if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex) {
                            return this.Visible == null;
                        }
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            
            /// <summary>
            /// Collections.Initialize turns the placeholder into a real sequence owned by this
            /// widget before the first Add, and AndCheckResult wraps the Add result. The
            /// notifications are raised after the change block, with OnAfterChildAdded first and
            /// the collection update second.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.ChildWidgets =  Collections.Initialize(this.ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ChildWidgets.Add(child));
                });
                OnAfterChildAdded(child);
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);

            }

            /// <summary>
            /// The index is taken before removal, because it is needed to remove the child and is
            /// passed to OnAfterChildRemoved so listeners learn the old position. Here the
            /// collection update is raised before the after-removed hook, the reverse of the order
            /// used in AddChild.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ChildWidgets.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.ChildWidgets.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Passes a child's change upward as a ChildUpdated update on the widgets collection,
            /// keeping the original metadata, owner and change-tracking flag.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Every widget child lives in the one widgets collection, so the child argument does
            /// not affect the result.
            /// </summary>
            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child) {
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child) {
                return this.ChildWidgets;
            }

            /// <summary>
            /// OnClick holds at most one event. MustNotBeSet asserts the slot is empty before it is
            /// assigned, so a second add trips the debug check instead of silently replacing the
            /// first.
            /// </summary>
            void IParent<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick>.AddChild(ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(OnClick);
                    OnClick = child;
                });
                OnAfterChildAdded(child);
                this.OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildCreated);

            }

            /// <summary>
            /// A single slot has no position, so -1 is passed as the index. The slot is cleared
            /// without comparing the argument to the stored event.
            /// </summary>
            void IParent<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick>.RemoveChild(ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick child) {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(OnClick);
                    OnClick = null;
                });
                this.OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            void IParent<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick>.OnChildUpdate(ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                this.OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            
            CollectionMetadata IParent<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick>.GetChildCollectionMetadata(ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick child) {
                return OnClickCollectionMetadata;
            }

            /// <summary>
            /// Wraps the single OnClick value in a sequence so callers that expect a collection can
            /// treat this slot like the others.
            /// </summary>
            ISSCollection<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick> IParent<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick>.GetChildCollection(ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick child) {
                return Collections.ToSSSequence(this.OnClick);
            }

            /// <summary>
            /// Follows the same pattern as the widget AddChild: initialise the sequence on first
            /// use, add the child, then raise the after-added hook and then the collection update.
            /// </summary>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.ExtendedProperties =  Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
                });
                OnAfterChildAdded(child);
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);

            }

            /// <summary>
            /// Mirrors the widget RemoveChild: find the index first, remove inside the change
            /// block, then raise the collection update before the after-removed hook.
            /// </summary>
            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ExtendedProperties.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.ExtendedProperties.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Passes an extended property's change upward as a ChildUpdated update on the
            /// extended-properties collection.
            /// </summary>
            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            
            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
                return this.ExtendedProperties;
            }

            /// <summary>
            /// Widget kinds are matched with a type test, so any subclass of the widget kind maps
            /// to the widgets collection. The OnClick and extended-property kinds are matched by
            /// reference to their singleton Instance. Any other kind goes to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind is WebWidgets.AbstractTopLevelWidgetKind) {
                    return ChildWidgetsCollectionMetadata;
                }
                if (object.ReferenceEquals(kind, ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick.Kind>.Instance)) {
                    return OnClickCollectionMetadata;
                }
                if (object.ReferenceEquals(kind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)) {
                    return ExtendedPropertiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion // Model Iteration
            #region Expressions
            
            /// <summary>
            /// Read-only accessor. Changes go through SetVisible or through the AddExpression and
            /// RemoveExpression paths.
            /// </summary>
            public AbstractExpression Visible {
                get { return this._visible; }
            }

            /// <summary>
            /// Hands the text and VisiblePropertyDescriptor to AbstractExpression.SetExpression, so
            /// text set here follows the same descriptor-based path as other expression properties.
            /// </summary>
            public void SetVisible(string value) {
                AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, value);
            }

            /// <summary>
            /// Visible is the only expression this widget adds, and sealed stops subclasses from
            /// adding more.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// Matches by the descriptor's collection index. An unmatched index is left to the base
            /// class.
            /// </summary>
            public override sealed AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
                if (expressionIndex == VisiblePropertyDescriptor.CollectionIndex) {
                    return this.Visible;
                }
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// The child is recognised by reference to VisiblePropertyDescriptor. The Visible slot
            /// must be empty first, the expression is stored with the PropertyChanged reason, and
            /// then the after-added hook is raised.
            /// </summary>
            protected override sealed void AddExpression(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Visible);
                    this.SetVisible(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// Clears the Visible slot by storing null with the PropertyChanged reason, after
            /// asserting an expression is present. Expressions for other descriptors go to the base
            /// class.
            /// </summary>
            protected override sealed void RemoveExpression(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Visible);
                    this.SetVisible((AbstractExpression)null, SetReason.PropertyChanged);
                }
                else {
                    base.RemoveExpression(child);
                }
            }            

            /// <summary>
            /// Maps the Visible expression to its collection metadata. Any other expression is
            /// resolved by the base class.
            /// </summary>
            protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor) {
                    return VisibleCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// The Visible expression must evaluate to Boolean, checked within the owning eSpace.
            /// Other expression properties get their required types from the base class.
            /// </summary>
            public override sealed ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
                if (exprProperty.AsPropertyDescriptor == VisiblePropertyDescriptor)
                {
                    return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, new[] { BridaNia.RuntimeCommon.TypeKind.Boolean });
                }
                return base.GetRequiredExpressionTypes(exprProperty);
            }
            
            /// <summary>
            /// Supplies the text used as the starting Visible expression. The same value is the
            /// default in VisiblePropertyMetadata and is returned by the default getter of
            /// VisiblePropertyDescriptor.
            /// </summary>
            public string VisibleDefaultValue { get { return "True"; } }
            #endregion // Expressions
            #region Serialize
            /// <summary>
            /// The base fields are written first. Each field of this widget is then written only
            /// when the writer asks for its metadata, in the same order the undo-deserializer
            /// constructor reads them.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(this._name);
                }
                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write(this._style);
                }
                if (writer.ShouldSerialize(VisiblePropertyMetadata))
                {
                    writer.Write(this._visible);
                }
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write(this.ChildWidgets);
                }
                if (writer.ShouldSerialize(OnClickCollectionMetadata))
                {
                    writer.Write(this.OnClick);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(this.ExtendedProperties);
                }
            }
            #endregion // Serialize
            /// <summary>
            /// Assignment order matters here. VisiblePropertyMetadata and VisibleCollectionIndex
            /// are passed directly as values to VisiblePropertyDescriptor, so they must be set
            /// earlier in this constructor. The Name and Style descriptors read their metadata
            /// through lambdas instead.
            /// </summary>
            static EmailLink() {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _styleGetter = obj => obj._style;
                _styleSetter = (obj, val) => obj._style = val;
                // The default value is an empty string for Name and Style, and "True" for Visible.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                VisiblePropertyMetadata = new PropertyMetadata("Visible", "Visible", false, "True", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                _childWidgetsGetter = obj => obj._childWidgets;
                _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
                _onClickGetter = obj => obj._onClick;
                _onClickSetter = (obj, val) => obj._onClick = val;
                _extendedPropertiesGetter = obj => obj._extendedProperties;
                _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;
                // The widgets collection is registered under the name "Widgets" and limited to the
                // widget kind type. OnClick and extended properties are limited to their own kind
                // types.
                ChildWidgetsCollectionMetadata = new CollectionMetadata(ChildWidgetsCollectionIndex, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof (ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
                OnClickCollectionMetadata = new CollectionMetadata(OnClickCollectionIndex, "OnClick", false, false, true, true, false, false, false, null, "All", false, typeof (ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick.Kind), false, false, false, false, true, false, false, false, false, false);
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(ExtendedPropertiesCollectionIndex, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof (ServiceStudio.Model.ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
                _visibleGetter = obj => obj._visible;
                _visibleSetter = (obj, val) => obj._visible = val;
                // The Visible slot is described as a collection limited to the expression kind, so
                // the expression methods can treat it like a child slot.
                VisibleCollectionMetadata = new CollectionMetadata(VisibleCollectionIndex, "Visible", false, false, false, true, false, false, false, null, null, false, typeof (ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
                // Name writes go through SetName. Style writes go through the Style property,
                // which is shown with the label "Style Classes".
                NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ServiceStudio.Model.WebWidgets.EmailLink>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (obj => null), null), (o => NamePropertyMetadata), (obj => obj.Name), (obj, val) => obj.SetName(val));
                StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ServiceStudio.Model.WebWidgets.EmailLink>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, (obj => null), null), (o => StylePropertyMetadata), (obj => obj.Style), (obj, val) => obj.Style = val);
                // The Visible descriptor gets a getter but null for the write delegates. Its
                // default getter casts the object to EmailLink and reads VisibleDefaultValue.
                VisiblePropertyDescriptor = new ExpressionPropertyDescriptor(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Visible", "Visible", null, null, false, false, false, true, true, true, false, (obj => ((ServiceStudio.Model.WebWidgets.EmailLink)obj).VisibleDefaultValue), null), (o => VisiblePropertyMetadata), (obj => obj.Visible), null, null, VisibleCollectionIndex, VisiblePropertyMetadata, false);
            }
        }
    }
}
