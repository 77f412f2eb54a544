/*
 * Partial definition of a sealed placeholder widget in the reference model: it stores layout and
 * text values, lists them as property descriptors, and owns two child collections, one for
 * top-level child widgets and one for extended properties. Public property setters forward to Set
 * methods, most with SetReason.PropertyChanged, so change handling happens there and not in the
 * accessors. Both collections start as shared empty sequences. They are swapped for real sequences
 * at load time by InitializeCollectionDuringLoad, or on the first AddChild through Initialize, and
 * each swap of a collection field records an undo operation. Adds and removals run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update and after-child
 * events, while merging reorders both collections to match the foreign object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using C5;
using BridaNia.Communication.Identity;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IPlaceholder, IParent<AbstractReferenceTopLevelWidget>, IParent<ReferenceExtendedProperty>
        {
            /// <summary>
            /// Cache for the Properties list; it stays null until Properties is first read and is
            /// never cleared in this class.
            /// </summary>
            private IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> properties;

            /// <summary>
            /// The getter returns the backing field directly, and the setter goes through SetAlign
            /// with SetReason.PropertyChanged, so any notification or undo work for a change
            /// belongs in that method.
            /// </summary>
            public Align Align
            {
                get => _align;
                set => SetAlign(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Same pattern as Align: a plain read of the field, with writes routed through
            /// SetEffectiveWidth.
            /// </summary>
            public EffectiveWidthType EffectiveWidth
            {
                get => _effectiveWidth;
                set => SetEffectiveWidth(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Same pattern as Align: a plain read of the field, with writes routed through
            /// SetEffectiveMarginLeft.
            /// </summary>
            public EffectiveMarginLeftType EffectiveMarginLeft
            {
                get => _effectiveMarginLeft;
                set => SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Reads return the stored key, and writes go through SetOriginalKey;
            /// ValidateProperties reports this value as mandatory.
            /// </summary>
            public ObjectKey OriginalKey { get => _originalKey; set => SetOriginalKey(value, SetReason.PropertyChanged); }

            /// <summary>
            /// Height is kept as a string; ValidateProperties checks it through
            /// HeightPropertyDescriptor.ValidateValue rather than in this setter.
            /// </summary>
            public string Height
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._height; }
                set { SetHeight(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// The string value is checked later by MarginTopPropertyDescriptor.ValidateValue, not
            /// when assigned.
            /// </summary>
            public string MarginTop
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._marginTop; }
                set { SetMarginTop(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// The string value is checked later by MarginLeftPropertyDescriptor.ValidateValue, not
            /// when assigned.
            /// </summary>
            public string MarginLeft
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._marginLeft; }
                set { SetMarginLeft(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Width is a string, but validation applies a minimum of 0 and then a value check, so
            /// it is expected to parse as a number.
            /// </summary>
            public string Width
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._width; }
                set { SetWidth(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// A flag stored on this widget; the setter does not compute anything from ancestors
            /// here and simply hands the value to SetThisOrAncestorIsAjaxRefreshed.
            /// </summary>
            public bool ThisOrAncestorIsAjaxRefreshed
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._thisOrAncestorIsAjaxRefreshed; }
                set { SetThisOrAncestorIsAjaxRefreshed(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// The style string is checked by StylePropertyDescriptor.Validate during
            /// ValidateProperties.
            /// </summary>
            public string Style
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._style; }
                set { SetStyle(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Validation caps this text at 2000 characters; longer values are still stored and are
            /// only reported.
            /// </summary>
            public string Description
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Unlike the other setters, this one calls SetName with no SetReason argument.
            /// </summary>
            public string Name
            {
                [System.Diagnostics.DebuggerStepThrough]
                get { return this._name; }
                set { SetName(value); }
            }

            /// <summary>
            /// Backing fields read directly by the property getters above.
            /// </summary>
            private string _name;

            private string _description;

            private BridaNia.Model.Implementation.Enumerations.Align _align;

            private string _style;

            private bool _thisOrAncestorIsAjaxRefreshed;

            private string _width;

            private string _marginLeft;

            private string _marginTop;

            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;

            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;

            private string _height;

            private BridaNia.ObjectKeys.ObjectKey _originalKey;

            /// <summary>
            /// Starts as the shared empty sequence from Collections.EmptySequence; it is replaced
            /// with an owned sequence in InitializeCollectionDuringLoad or in AddChild through
            /// Initialize.
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

            /// <summary>
            /// This stays null until the first child is added.
            /// </summary>
            private ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();

            /// <summary>
            /// Both overrides return the constant false for every instance of this widget.
            /// </summary>
            public override bool IsMergeUnit => false;
            public override bool SupportsReplace => false;

            /// <summary>
            /// Double dispatch: calling visitor.Visit(this) from this sealed type selects the
            /// ReferencePlaceholder overload of Visit.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// The VisitorResult from the visitor's OnEnter overload for this type is returned
            /// unchanged to the recursive walk.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Pairs with CallOnEnterOfVisitor so the visitor sees the exit of this specific type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public override IEnumerable<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                // Built once per instance: the base descriptors come first, followed by this
                // widget's twelve in a fixed order. ToArray materialises the concatenation so
                // later reads do not enumerate it again, which means that a later change to
                // base.Properties would not be reflected.
                get =>
                    properties ??= base.Properties.Concat(new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        AlignPropertyDescriptor,
                        StylePropertyDescriptor,
                        ThisOrAncestorIsAjaxRefreshedPropertyDescriptor,
                        WidthPropertyDescriptor,
                        MarginLeftPropertyDescriptor,
                        MarginTopPropertyDescriptor,
                        EffectiveWidthPropertyDescriptor,
                        EffectiveMarginLeftPropertyDescriptor,
                        HeightPropertyDescriptor,
                        OriginalKeyPropertyDescriptor
                    }).ToArray();
            }

            /// <summary>
            /// Compares the name to each descriptor's Name using case-sensitive string equality, in
            /// the same order as Properties, and returns the first match. For example, a request
            /// for the name held by HeightPropertyDescriptor.Name passes eleven failed checks
            /// before returning it. Any name that matches none of them, including null, is resolved
            /// by the base class.
            /// </summary>
            public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                if (name == DescriptionPropertyDescriptor.Name)
                {
                    return DescriptionPropertyDescriptor;
                }
                if (name == AlignPropertyDescriptor.Name)
                {
                    return AlignPropertyDescriptor;
                }
                if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }
                if (name == ThisOrAncestorIsAjaxRefreshedPropertyDescriptor.Name)
                {
                    return ThisOrAncestorIsAjaxRefreshedPropertyDescriptor;
                }
                if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                if (name == HeightPropertyDescriptor.Name)
                {
                    return HeightPropertyDescriptor;
                }
                if (name == OriginalKeyPropertyDescriptor.Name)
                {
                    return OriginalKeyPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base checks run first, so their messages come before this widget's messages; all
                // problems are reported through addMessage rather than thrown.
                base.ValidateProperties(addMessage);

                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                // Width gets a minimum-value check against 0 followed by the general value check,
                // so a negative width can produce messages from both calls.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
                // OriginalKey is the only property here checked as mandatory.
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            #region Extended Properties
            /// <summary>
            /// Get a enumeration of the basic extended properties that are pre-defined for this object.
            /// </summary>
            /// <returns>An enumeration of the basic extended properties that are pre-defined for this object.</returns>
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                // This widget has no predefined basic extended properties, so it always returns an
                // empty sequence.
                return Enumerable.Empty<string>();
            }

            /// <summary>
            /// Explicit interface view that exposes the typed sequence as AbstractExtendedProperty
            /// items through a lazy Cast, so no copy is made.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get => ExtendedProperties.Cast<AbstractExtendedProperty>(); }

            /// <summary>
            /// Uses the same metadata instance as the typed collection, so interface callers and
            /// typed callers refer to one collection.
            /// </summary>
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;
            #endregion

            #region IWebWidgets

            public Dimension SupportedGridDimensions
            {
                // A flags value combining Width, MarginLeft and MarginTop, the grid dimensions
                // reported as supported for this widget.
                get => Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;
            }

            public string WidthDefaultValue
            {
                // Reading this value always throws InvalidOperationException, so callers must not
                // ask this widget for a default width.
                get => throw new InvalidOperationException();
            }

            /// <summary>
            /// Cached grid helper; it is null until GridLayout is first read and is reset to null
            /// by InvalidateGridLayout.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Lazy creation: the helper is built from this widget on first use and reused
                    // until it is invalidated.
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                // Drops the cached helper so the next GridLayout read builds a fresh one from the
                // widget's current state.
                gridLayout = null;
            }
            #endregion

            /// <summary>
            /// Maps a requested type to the collections whose subtrees may hold objects of that
            /// type. Types are matched by exact equality, not assignability. Most listed types
            /// yield only ChildWidgets. IIntermediateObject yields ExtendedProperties and then
            /// ChildWidgets, while IReferenceElement yields ChildWidgets and then
            /// ExtendedProperties. Because this is an iterator, nothing runs until it is
            /// enumerated.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Extended properties can be intermediate objects themselves, and child
                    // widgets may contain them deeper in the tree, so both collections are
                    // yielded.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only for unlisted types: after this call the iterator yields nothing, so
                // the result is empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Like the method above, but it lists only the collections that may hold the type as
            /// immediate children. For IIntermediateObject it yields ExtendedProperties alone.
            /// IObjectWithDefaultValue is absent from this list, so that type falls through to the
            /// final check and yields nothing, whereas the deep variant yields ChildWidgets for it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Any type without a matching branch ends here, after which the iterator yields
                // nothing.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #region Children

            /// <summary>
            /// The private setter skips same-reference assignments. Otherwise it records an undo
            /// change-field operation while the field still holds the old sequence, and only then
            /// assigns the new one, which lets undo restore the previous sequence.
            /// </summary>
            public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets
            {
                get => _childWidgets;
                private set
                {
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            /// <summary>
            /// Same undo-recording pattern as ChildWidgets, applied to the extended-properties
            /// sequence and its own getter and setter delegates.
            /// </summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
            {
                get => _extendedProperties;
                private set
                {
                    if (!ReferenceEquals(_extendedProperties, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }

            /// <summary>
            /// Runs the base merge first and then aligns the order of each of this widget's
            /// collections with the matched foreign object. The cast assumes that the match pairs
            /// this object with another ReferencePlaceholder and throws otherwise.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                var otherObject = (ReferencePlaceholder)Match.ForeignObject;

                #region ChildWidgets
                // A collection is skipped if the match marks it as skipped or if it is null. A
                // ChildMoved update is raised only when MergeOrderWith reports that it changed the
                // order.
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(otherObject.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
                #endregion
                #region ExtendedProperties
                // Same rule for extended properties: the reorder is notified only when
                // MergeOrderWith returns true.
                if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(otherObject.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
                #endregion
            }

            /// <summary>
            /// Yields three collections in a fixed order: text resources first, then child widgets,
            /// then extended properties.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// ExtendedProperties accepts only the ReferenceExtendedProperty kind instance, and
            /// ChildWidgets accepts any AbstractReferenceTopLevelWidgetKind. Both also require the
            /// kind's IsAllowedIn(this) to pass, and every other collection index is decided by the
            /// base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) => collectionIndex switch
            {
                /*ExtendedProperties*/ CollectionIndex.ExtendedProperties => childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this),
                /*ChildWidgets*/ CollectionIndex.ChildWidgets => childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this),
                _ => base.AcceptsKindInCollection(collectionIndex, childKind)
            };

            /// <summary>
            /// Returns the raw fields for the two collections owned here, even if they are still
            /// the shared empty sequences. The skipUnloadedObjects flag is passed on only to the
            /// base call.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) => collectionIndex switch
            {
                /*ExtendedProperties*/ CollectionIndex.ExtendedProperties => _extendedProperties,
                /*ChildWidgets*/ CollectionIndex.ChildWidgets => _childWidgets,
                _ => base.TryGetChildCollection(collectionIndex, skipUnloadedObjects)
            };

            /// <summary>
            /// Called while loading, to size a collection before its children arrive. The debug
            /// assertions expect the field to still be the read-only empty sequence, unless the
            /// feature flag is on and the collection may contain system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case /*ExtendedProperties*/ CollectionIndex.ExtendedProperties:
                    {
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                        }

                        // When the sequence is empty, a new owned sequence is created with room
                        // for the expected capacity.
                        if (_extendedProperties.IsEmpty<ReferenceExtendedProperty>())
                        {
                            _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                        }
                        else
                        {
                            //has to be done because the system object handling is done during the initialization phase and this field is only initialized when loading the first child
                            DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));

                            // System objects added during initialization are kept: the new
                            // sequence is sized for capacity plus their count and receives them
                            // first. For example, 2 system items and a capacity of 5 give room for
                            // 7, with the loaded children appended after the 2.
                            var tmp = _extendedProperties;
                            _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + tmp.Count);
                            _extendedProperties.AddAll(tmp);
                        }
                        // The early return keeps the base from handling this index a second time;
                        // only unknown indexes reach the base call.
                        return;
                    }
                    case /*ChildWidgets*/ CollectionIndex.ChildWidgets:
                    {
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                        }

                        // Same empty-or-preserve logic as the extended-properties case, applied to
                        // the child widget sequence.
                        if (_childWidgets.IsEmpty<AbstractReferenceTopLevelWidget>())
                        {
                            _childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            //has to be done because the system object handling is done during the initialization phase and this field is only initialized when loading the first child
                            DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));

                            // Existing system widgets are copied into the larger sequence ahead of
                            // any children loaded afterwards.
                            var tmp = _childWidgets;
                            _childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + tmp.Count);
                            _childWidgets.AddAll(tmp);
                        }
                        return;
                    }
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            /// <summary>
            /// Each of the two owned collections is checked through IsEmpty on its current
            /// sequence, so the shared empty sequence counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) => collectionIndex switch
            {
                /*ExtendedProperties*/ CollectionIndex.ExtendedProperties => this.ExtendedProperties.IsEmpty<ReferenceExtendedProperty>(),
                /*ChildWidgets*/ CollectionIndex.ChildWidgets => this.ChildWidgets.IsEmpty<AbstractReferenceTopLevelWidget>(),
                _ => base.ChildCollectionIsEmpty(collectionIndex),
            };

            /// <summary>
            /// The change runs inside DoModelChangeAffectingScopeCaches, with isLazyLoading passed
            /// through.
            /// </summary>
            void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize turns the shared empty sequence into an owned one. When it
                    // returns a different reference, the private setter records an undo operation
                    // for the swap.
                    this.ChildWidgets = this.ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    // The Add result is passed to AndCheckResult.
                    this.ChildWidgets.Add(child).AndCheckResult();
                });

                // Only call the event OnAfterChildAdded after adding the children to the collection.
                OnAfterChildAdded(child);
                // ChildCreated is raised only after the child is in the collection and
                // OnAfterChildAdded has run.
                this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
            {
                // child index is calculated before callind op.Do
                // because if the object is deleted then IndexInParent is not on its parent childs
                var indexInParent = this.ChildWidgets.IndexOf(child).AndCheckResult();
                // Removal always passes false for lazy loading, unlike AddChild, which forwards
                // the caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.ChildWidgets.RemoveAt(indexInParent);
                });

                // The ChildDeleted update is raised before OnAfterChildRemoved, which receives the
                // index captured before removal.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                // Only call the event OnAfterChildRemoved after removing the children from the collection.
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change metadata, its owner and the ignoreChangeTracking flag,
            /// so that the source of a nested change is preserved as it moves up, and then calls
            /// OnAfterChildUpdated.
            /// </summary>
            void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every child of this type lives in ChildWidgets, so the argument does not affect the
            /// result.
            /// </summary>
            CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }

            /// <summary>
            /// Returns the live ChildWidgets sequence, which may still be the shared empty sequence
            /// if nothing has been added or loaded.
            /// </summary>
            ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgets;
            }

            /// <summary>
            /// Mirrors the child widget AddChild for extended properties, initializing the sequence
            /// on first use inside the scope-cache change.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.ExtendedProperties = this.ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                    this.ExtendedProperties.Add(child).AndCheckResult();
                });

                // Only call the event OnAfterChildAdded after adding the children to the collection.
                OnAfterChildAdded(child);
                // ChildCreated is raised for the extended-properties metadata only after the child
                // is stored and OnAfterChildAdded has run.
                this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            #endregion
        }
    }
}
