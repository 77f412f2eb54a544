using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class Placeholder : AbstractTopLevelWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget, ServiceStudio.Model.Interfaces.IPlaceholderWidget, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithFormatting, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, IParent<ExtendedEvent>, IParent<ExtendedProperty>
        {
            #region Interfaces

            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
            {
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ExtendedProperties.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
            {
                return ExtendedProperties;
            }

            void IParent<ExtendedEvent>.AddChild(ExtendedEvent child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ExtendedEvents = global::ServiceStudio.Model.Collections.Initialize(ExtendedEvents, this, ExtendedEventsCollectionMetadata);
                    ExtendedEvents.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ExtendedEvent>.RemoveChild(ExtendedEvent child)
            {
                int indexInParent = ExtendedEvents.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ExtendedEvents.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ExtendedEvent>.OnChildUpdate(ExtendedEvent child, Metadata? originalChangeMetadata, AbstractObject? originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExtendedEvent>.GetChildCollectionMetadata(ExtendedEvent child)
            {
                return ExtendedEventsCollectionMetadata;
            }

            ISSCollection<ExtendedEvent> IParent<ExtendedEvent>.GetChildCollection(ExtendedEvent child)
            {
                return ExtendedEvents;
            }

            public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind? kind) {
                return kind switch {
                    global::ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidgetKind => ChildWidgetsCollectionMetadata,
                    _ when kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance => ExtendedPropertiesCollectionMetadata,
                    _ when kind == global::ServiceStudio.Model.AbstractObjectKind<ExtendedEvent.Kind>.Instance => ExtendedEventsCollectionMetadata,
                    _ => base.GetChildCollectionMetadataForKind(kind),
                };
            }
            #endregion

            public global::ServiceStudio.Expressions.AbstractExpression? Style
            {
                get => _style;
            }

            public void SetStyle(string? value)
            {
                global::ServiceStudio.Expressions.AbstractExpression.SetExpression(this, StylePropertyDescriptor, value);
            }

            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return StyleCollectionMetadata;
                }
            }

            public override sealed global::ServiceStudio.Expressions.AbstractExpression? GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == StylePropertyDescriptor.CollectionIndex)
                {
                    return Style;
                }
                return base.GetExpression(expressionIndex);
            }

            protected sealed override void AddExpression(global::ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    Style.MustNotBeSet();
                    SetStyle(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(global::ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    Style.MustBeSet();
                    SetStyle(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            protected sealed override global::ServiceStudio.Model.CollectionMetadata GetExpressionCollectionId(global::ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    return StyleCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            public override sealed global::ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(global::ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == StylePropertyDescriptor)
                {
                    return global::ServiceStudio.Expressions.RequiredTypes.Any;
                }
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            public BridaNia.Model.Implementation.Enumerations.Align AlignDefaultValue { get => BridaNia.Model.Implementation.Enumerations.Align.Left; }

            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get => BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.FixedOrPercentWidth; }

            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get => BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.NoLeftMargin; }
        }
    }
}
