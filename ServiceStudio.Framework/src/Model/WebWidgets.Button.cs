/*
 * Models a web Button widget: how it answers visitors, which property descriptors it exposes and
 * checks, which child collections can hold which object kinds, and how its single OnClick event
 * child and its Label expression are attached and detached. Adding or removing the OnClick child
 * goes through the IParent<ButtonOnClick> methods. These assign the private OnClick setter inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, and the setter records an undoable field change
 * before storing. Collection and after-child notifications are raised only once that block has
 * finished. The property descriptor list and the grid layout helper are built on first access and
 * cached in fields.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WebWidgetEvents = ServiceStudio.Model.WebWidgetEvents;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Button : AbstractSubmitWidget, IButtonWidget, IParent<WebWidgetEvents.ButtonOnClick>
        {
            /// <summary>
            /// Null until GridLayout is first read; InvalidateGridLayout sets it back to null so
            /// that the next read builds a new helper.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Filled on the first read of Properties and returned unchanged after that.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            # region Implementation of AbstractObject

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's overload that takes a Button.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region Implementation of INonLegacyUiObjectWithPropertyDescriptors

            /// <summary>
            /// The result is fixed after the first read: the base descriptors come first, then the
            /// eight Button descriptors in the order listed, stored as an array so the
            /// concatenation runs only once.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    return properties ?? (properties = base.Properties.Concat(
                        LabelPropertyDescriptor,
                        ExamplePropertyDescriptor,
                         WidthPropertyDescriptor,
                        MarginLeftPropertyDescriptor,
                        MarginTopPropertyDescriptor,
                        EffectiveWidthPropertyDescriptor,
                        EffectiveMarginLeftPropertyDescriptor,
                        HeightPropertyDescriptor
                    ).ToArray());
                }
            }

            /// <summary>
            /// Each Button descriptor is compared by name first. A name that matches none of them
            /// gets whatever the base lookup returns, for example a descriptor the base class owns.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == LabelPropertyDescriptor.Name) return LabelPropertyDescriptor;
                if (name == ExamplePropertyDescriptor.Name) return ExamplePropertyDescriptor;
                if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
                if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
                if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
                if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
                if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
                if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            #endregion

            #region Implementation of IObjectWithVerification

            /// <summary>
            /// Base checks run first, and every check reports through the same addMessage callback.
            /// Width gets a lower-bound check with 0 as the minimum in addition to its value check.
            /// EffectiveWidth and EffectiveMarginLeft are not checked here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                LabelPropertyDescriptor.Validate(this, addMessage);
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion

            #region Implementation of IRuntimeWidget

            /// <summary>
            /// A flag combination of width, left margin and top margin; Height is not among the
            /// dimensions offered to the grid.
            /// </summary>
            public Dimension SupportedGridDimensions
            {
                get { return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop; }
            }
            #endregion
            /// <summary>
            /// An empty string is reported as the default Width value.
            /// </summary>
            public string WidthDefaultValue { get { return string.Empty; } }


            public AbstractGridLayoutHelper GridLayout
            {
                // Built on demand through AbstractGridLayoutHelper.CreateInstance(this) and reused
                // until InvalidateGridLayout clears it.
                get { return gridLayout ?? (gridLayout = AbstractGridLayoutHelper.CreateInstance(this)); }
            }

            /// <summary>
            /// Only drops the cache; nothing is rebuilt until GridLayout is next read.
            /// </summary>
            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }
            #region Implementation of IObjectWithChildren
            /// <summary>
            /// An iterator, so the body runs only when the result is enumerated. It maps a
            /// requested child type to the collections that may hold such objects at any depth.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Types are compared for exact equality, so a type is matched only if it is named
                // here. For example, Argument yields only the OnClick collection. Any type not
                // listed yields nothing and is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector.
                if (typeof(Type) == typeof(Argument)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(ExtendedProperty)) { yield return ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject yields three collections, in this order: Metadata,
                    // ExtendedProperties, OnClick.
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) { yield return ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) { yield return OnClickCollectionMetadata; }
                else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }

            /// <summary>
            /// The direct-children variant of the method above. Argument and
            /// IObjectWithTypeConversions are not listed here, so they fall through to the final
            /// check, and IReferenceableElement yields only ExtendedProperties instead of two
            /// collections.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ExtendedProperty)) { yield return ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) { yield return ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return OnClickCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferenceableElement)) { yield return ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) { yield return OnClickCollectionMetadata; }
                else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }

            #region Collections

            /// <summary>
            /// The OnClick collection holds at most one event, stored in a single field rather than
            /// a list.
            /// </summary>
            public WebWidgetEvents.ButtonOnClick OnClick
            {
                get
                {
                    return _onClick;
                }
                private set
                {
                    // Reference comparison, so assigning the value already held records no change.
                    if (_onClick != value)
                    {
                        // The change is recorded through the field getter and setter before
                        // _onClick is overwritten, which lets the old value be captured for undo.
                        Operations.CreateChangeField(this,
                            _onClickGetter, _onClickSetter);

                        _onClick = value;
                    }
                }
            }

            /// <summary>
            /// Yields seven collections in a fixed order: text resources, OnClick, extended
            /// properties, metadata, then the Label, Visible and Enabled expressions.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;

                    yield return OnClickCollectionMetadata;

                    yield return ExtendedPropertiesCollectionMetadata;

                    yield return MetadataCollectionMetadata;

                    yield return LabelCollectionMetadata;

                    yield return VisibleCollectionMetadata;

                    yield return EnabledCollectionMetadata;
                }
            }


            /// <summary>
            /// The OnClick collection accepts only the ButtonOnClick event kind, and only when that
            /// kind is also allowed in this widget. The Label collection accepts any expression
            /// kind that is allowed here.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.OnClick)
                {
                    return childKind == WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.ButtonOnClick.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == LabelPropertyDescriptor.CollectionIndex)
                { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
                else
                { return base.AcceptsKindInCollection(collectionIndex, childKind); }
            }

            /// <summary>
            /// The single OnClick event and the Label expression are each wrapped as a sequence so
            /// callers can treat them like any other collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.OnClick)
                {
                    return _onClick.ToSSSequence();
                }
                else if (collectionIndex == LabelPropertyDescriptor.CollectionIndex)
                { return Label.ToSSSequence(); }
                else
                { return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects); }
            }

            /// <summary>
            /// For these single-value collections, empty means that the field holds null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.OnClick)
                {
                    return OnClick == null;
                }
                else if (collectionIndex == LabelPropertyDescriptor.CollectionIndex)
                { return Label == null; }
                else
                { return base.ChildCollectionIsEmpty(collectionIndex); }
            }
            #endregion
            #endregion

            #region Collections

            #region OnClick

            /// <summary>
            /// Debug builds assert that no OnClick is set yet. The assignment runs inside the
            /// scope-cache change, with isLazyLoading passed through. The after-added hook and the
            /// ChildCreated notification follow, outside that block.
            /// </summary>
            void IParent<WebWidgetEvents.ButtonOnClick>.AddChild(WebWidgetEvents.ButtonOnClick child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    DebugExtensions.MustNotBeSet(OnClick);

                    OnClick = child;
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<WebWidgetEvents.ButtonOnClick>.RemoveChild(WebWidgetEvents.ButtonOnClick child)
            {
                // Stays -1 because the collection holds a single element; this value is passed to
                // OnAfterChildRemoved.
                int index = -1;

                // Clearing happens inside the scope-cache change. The ChildDeleted notification is
                // then raised before OnAfterChildRemoved, which is the reverse of the order used
                // when adding.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    DebugExtensions.MustBeSet(OnClick);

                    OnClick = null;
                });

                OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, index);
            }

            /// <summary>
            /// Forwards a change inside the event to this widget's collection notification, passing
            /// on the original change metadata and its owner.
            /// </summary>
            void IParent<WebWidgetEvents.ButtonOnClick>.OnChildUpdate(WebWidgetEvents.ButtonOnClick child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<WebWidgetEvents.ButtonOnClick>.GetChildCollectionMetadata(WebWidgetEvents.ButtonOnClick child)
            {
                return OnClickCollectionMetadata;
            }

            /// <summary>
            /// Returns the current OnClick as a sequence, whatever child is passed in.
            /// </summary>
            ISSCollection<WebWidgetEvents.ButtonOnClick> IParent<WebWidgetEvents.ButtonOnClick>.GetChildCollection(WebWidgetEvents.ButtonOnClick child)
            {
                return OnClick.ToSSSequence();
            }

            #endregion

            /// <summary>
            /// Only the ButtonOnClick event kind is mapped here; every other kind is resolved by
            /// the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.ButtonOnClick.Kind>.Instance)
                {
                    return OnClickCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }
            #endregion

            /// <summary>
            /// Read-only; the value changes through SetLabel or through the expression add and
            /// remove overrides below.
            /// </summary>
            public AbstractExpression Label
            {
                get { return _label; }
            }


            /// <summary>
            /// Hands the text to AbstractExpression.SetExpression together with the Label
            /// descriptor, which turns it into the Label expression.
            /// </summary>
            public void SetLabel(string value)
            {
                AbstractExpression.SetExpression(this, LabelPropertyDescriptor, value);
            }

            #region Implementation of IObjectWithIndirectExpressions

            /// <summary>
            /// Label, Visible and Enabled are the widget's indirect expressions, in that order.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return LabelCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                    yield return EnabledCollectionMetadata;
                }
            }

            /// <summary>
            /// Label is resolved here; any other index is left to the base class.
            /// </summary>
            public override sealed AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == LabelPropertyDescriptor.CollectionIndex)
                    return Label;
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// Expressions are routed by their associated property descriptor. A Label expression
            /// is asserted unset in debug builds, stored, and announced through OnAfterChildAdded,
            /// then the method returns early so the base class never sees it.
            /// </summary>
            protected override sealed void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LabelPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(Label);
                    SetLabel(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }


            /// <summary>
            /// Removing the Label expression sets the field to null; any other expression is
            /// removed by the base class.
            /// </summary>
            protected override sealed void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LabelPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(Label);
                    SetLabel((AbstractExpression)null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Matches the Label expression to LabelCollectionMetadata; any other expression's
            /// collection is resolved by the base class.
            /// </summary>
            protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LabelPropertyDescriptor)
                    return LabelCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }


            /// <summary>
            /// A Label expression must evaluate to Text within the owning eSpace.
            /// </summary>
            public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == LabelPropertyDescriptor) { return new RequiredTypes(OwnerESpace, TypeKind.Text); }
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            #endregion


            /// <summary>
            /// The default is the expression source text, a quoted text literal, not the bare word.
            /// </summary>
            public string LabelDefaultValue { get { return "\"Ok\""; } }
            #region Implementation of IWidgetWithEffectiveWidth

            /// <summary>
            /// default(...) gives the enum's zero value.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get { return default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType); } }
            #endregion
            #region Implementation of IWidgetWithEffectiveMarginLeft
            /// <summary>
            /// Likewise the zero value of EffectiveMarginLeftType.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType); } }
            #endregion
        }
    }
}
