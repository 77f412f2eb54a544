/*
 * Models a page widget whose behaviour is supplied by a plugin: most members look up a
 * CustomObjectDescriptor through PluginProvider using CustomObjectImplKey, and treat a null result
 * as a missing implementation. The property list is built once and cached, and the grid layout
 * helper is created lazily and dropped again by InvalidateGridLayout. The four child collections
 * (custom properties, child placeholders, event handlers, extended properties) change only through
 * private setters that call Operations.CreateChangeField before the field is overwritten. Two
 * iterator methods map a requested model type to the collections that may contain objects of that
 * type.
 */
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Common;
using BridaNia.ObjectKeys;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Telemetry;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public partial class CustomWidget : AbstractTopLevelWidget, ICustomWidget
        {
            /// <summary>
            /// Lazily created layout helper; null means "build on next read of GridLayout", which
            /// is also how InvalidateGridLayout forces a rebuild.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Each collection field starts as an empty sequence rather than null, so readers such
            /// as GetCustomProperties and OnAfterCollectionUpdate can enumerate before anything has
            /// been added.
            /// </summary>
            private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
            private ISSSequence<CustomPlaceholderWidget> _childPlaceholders = Collections.EmptySequence<CustomPlaceholderWidget>();
            private ISSSequence<WebWidgetEvents.EventHandler> _eventHandlers = Collections.EmptySequence<WebWidgetEvents.EventHandler>();
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            private EffectiveWidthType _effectiveWidth;
            private EffectiveMarginLeftType _effectiveMarginLeft;
            /// <summary>
            /// Cached result of Properties; null until the first read, after which the same array
            /// is returned.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public EffectiveWidthType EffectiveWidth
            {
                get { return _effectiveWidth; }
                set
                {
                    // The public setter does not write _effectiveWidth directly; it goes through
                    // SetEffectiveWidth tagged as a plain property change, so any handling keyed
                    // on SetReason applies.
                    SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set
                {
                    // Same routing as EffectiveWidth: the value passes through
                    // SetEffectiveMarginLeft with SetReason.PropertyChanged instead of being
                    // assigned here.
                    SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public override bool IsReadOnly
            {
                // Read-only when no descriptor is found for the key, when the descriptor reports
                // this instance as read-only, or when the base says so; the null test comes first,
                // so IsReadOnly(this) is never called on a null descriptor. Each
                // GetCustomObjectDescriptor call repeats the plugin lookup.
                get { return GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly; }
            }

            public override bool CanBeUserDeleted
            {
                // With no descriptor the widget is always deletable, whatever the base says; with
                // a descriptor the base decides. Example: descriptor present and base false gives
                // false; descriptor missing gives true.
                get { return GetCustomObjectDescriptor() == null || base.CanBeUserDeleted; }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: passing this as CustomWidget selects the visitor's CustomWidget
                // overload of Visit.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Hook for recursive traversal; the visitor's result for this widget is returned
                // to the base traversal.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Exit counterpart of CallOnEnterOfVisitor, called after this widget has been
                // traversed.
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built on first access and materialized with ToArray, so later reads neither
                    // re-run Concat nor pick up changes in base.Properties.
                    if (properties == null)
                    {
                        // Appends this class's seven descriptors after the inherited ones;
                        // GetPropertyByName below must stay in step with this list.
                        properties = base.Properties.Concat(NamePropertyDescriptor, CustomObjectImplKeyPropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor).ToArray();
                    }

                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Checks this class's seven descriptors by Name in order before deferring to the
                // base, so a name shared with a base descriptor resolves to the one declared here.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                else if (name == CustomObjectImplKeyPropertyDescriptor.Name)
                {
                    return CustomObjectImplKeyPropertyDescriptor;
                }
                else if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                else if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                else if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                else if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                else if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base validation runs first, so its messages are reported ahead of the width and
                // margin checks.
                base.ValidateProperties(addMessage);

                // Width gets a lower bound of 0 as well as the general value check; the margins
                // are only checked with ValidateValue, so they have no minimum here.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);

                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);

                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }

            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                // Suggestions come from the GetExtendedPropertySuggestions extension called on
                // this widget.
                return this.GetExtendedPropertySuggestions();
            }

            #region IObjectWithExtendedProperties Members

            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
            {
                // Explicit interface view of the same sequence, with each element exposed as
                // AbstractExtendedProperty via Cast.
                get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
            }

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                // Forwards to the class's own ExtendedPropertiesCollectionMetadata for callers
                // that see the widget only through IObjectWithExtendedProperties.
                get { return ExtendedPropertiesCollectionMetadata; }
            }

            #endregion

            /// <summary>
            /// Chains to the constructor that takes the parent as
            /// IParent&lt;AbstractTopLevelWidget&gt; and the descriptor's GUID, so the descriptor
            /// itself is not kept; the cast throws InvalidCastException if parent does not
            /// implement that interface.
            /// </summary>
            protected CustomWidget(AbstractObject parent, ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor)
                : this((IParent<AbstractTopLevelWidget>)parent, key, name, customObjectDescriptor.GetGuid())
            { }

            PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata
            {
                // Explicit interface access to the metadata of the CustomObjectImplKey property
                // used for the plugin lookup.
                get { return CustomObjectImplKeyPropertyMetadata; }
            }

            public CustomObjectDescriptor GetCustomObjectDescriptor()
            {
                // Resolves the plugin implementation on every call and may return null;
                // IsReadOnly, CanBeUserDeleted, OnBeforeNameChange, OnAfterCollectionUpdate and
                // InnerGetIcon each handle that null case.
                return PluginProvider.GetImplementation(CustomObjectImplKey);
            }

            public IEnumerable<ServiceStudio.Model.Interfaces.ICustomProperty> GetCustomProperties()
            {
                // Exposes the custom properties through the interface type without copying; the
                // sequence is enumerated lazily.
                return CustomProperties.Cast<ServiceStudio.Model.Interfaces.ICustomProperty>();
            }

            public void SetCustomPropertiesOrderTo(IEnumerable<ServiceStudio.Model.Interfaces.ICustomProperty> orderList)
            {
                // Each element is cast to CustomProperty; an element of another ICustomProperty
                // implementation makes Cast throw InvalidCastException once it is enumerated.
                CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
            }

            ServiceStudio.PluginAPI.Model.IModelObject ServiceStudio.PluginAPI.Model.IModelObject.GetParent()
            {
                // Explicit plugin API form of GetParent, forwarding to the model's own GetParent.
                return GetParent();
            }

            protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                // The base handling runs first; the descriptor is then told about the rename only
                // when one exists and the change does not come from a merge.
                base.OnBeforeNameChange(oldName, newName, reason);

                if (GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
                {
                    GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
                }
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // Base processing runs first; the extra invalidation below is skipped for widgets
                // created during the current command and for widgets with no descriptor.
                base.OnAfterCollectionUpdate(collection, reason);

                if (!CreatedDuringCurrentCommand && GetCustomObjectDescriptor() != null)
                {
                    // When the descriptor reports that children depend on this widget, every
                    // direct child that is an ICustomObject has its own verify cache and each of
                    // its custom properties' caches invalidated, so they are re-verified after
                    // this collection change.
                    if (GetCustomObjectDescriptor().GetHasDependentChilds())
                    {
                        DirectChildren.OfType<ICustomObject>().Apply((child) =>
                        {
                            child.AsAbstractObject.InvalidateSelfVerifyCache();
                            child.GetCustomProperties().Apply((property) =>
                            {
                                property.AsAbstractObject.InvalidateSelfVerifyCache();
                            });
                        });
                    }
                    // Independently of the child check, when the descriptor reports dependent
                    // properties, this widget's own custom properties are invalidated; both blocks
                    // can run for one update.
                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        CustomProperties.Apply((prop) =>
                        {
                            prop.InvalidateSelfVerifyCache();
                        });
                    }
                }
            }

            protected override Icon InnerGetIcon()
            {
                var descriptor = GetCustomObjectDescriptor();
                // The null-conditional handles a missing descriptor; a descriptor that returns no
                // icon also falls back to the base icon.
                var icon = descriptor?.GetIcon();

                if (icon != null)
                {
                    return icon.ToIcon();
                }

                return base.InnerGetIcon();
            }

            private void SupportedGridDimensionsOverride(ref Dimension dimension)
            {
                // The incoming value is discarded: the result is rebuilt from None using only the
                // descriptor's Supports flags.
                dimension = Dimension.None;

                // Each flag is added independently. Example: SupportsWidth true,
                // SupportsMarginLeft false, SupportsMarginTop true gives Width | MarginTop.
                if (CustomWidgetDescriptor.SupportsWidth)
                {
                    dimension |= Dimension.Width;
                }

                if (CustomWidgetDescriptor.SupportsMarginLeft)
                {
                    dimension |= Dimension.MarginLeft;
                }

                if (CustomWidgetDescriptor.SupportsMarginTop)
                {
                    dimension |= Dimension.MarginTop;
                }
            }

            public Dimension SupportedGridDimensions
            {
                get
                {
                    // Starts with all three dimensions, but SupportedGridDimensionsOverride resets
                    // it to None and rebuilds it, so the result depends only on
                    // CustomWidgetDescriptor.
                    var retVal = Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;

                    SupportedGridDimensionsOverride(ref retVal);

                    return retVal;
                }
            }

            private void WidthDefaultValueOverride(ref string width)
            {
                // Replaces whatever was passed in with the descriptor's default width for this
                // instance.
                width = CustomWidgetDescriptor.GetWidthDefaultValue(this);
            }

            public string WidthDefaultValue
            {
                get
                {
                    // The empty string is overwritten by WidthDefaultValueOverride, so the
                    // returned value is the descriptor's default.
                    var retVal = string.Empty;

                    WidthDefaultValueOverride(ref retVal);

                    return retVal;
                }
            }

            //The layout strategy the widget uses.
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Created on first use from this widget; it stays cached until
                    // InvalidateGridLayout clears it.
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }

                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                // Clearing the cache makes the next GridLayout read call
                // AbstractGridLayoutHelper.CreateInstance again for a new helper.
                gridLayout = null;
            }

            /// <summary>
            /// Iterator method, so nothing below runs until the result is enumerated. Type is
            /// compared with exact equality, so a subclass of a listed type matches no branch. The
            /// first matching branch yields its collections and stops. Example: Type =
            /// CustomProperty yields CustomProperties then ChildPlaceholders.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Yield the metadata for each collection that may contain objects of type TypeParameter
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // ChildPlaceholders holds AbstractWidget objects directly (see the Direct
                    // variant below), which is why it is listed for nearly every widget-related
                    // type in this method.
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(Argument))
                {
                    // Arguments may sit under event handlers or anywhere in the placeholder
                    // contents, so both collections are reported.
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // The IIntermediateObject branch also reports the Metadata collection declared
                    // on AbstractNonReferenceWidget, together with all four of this class's
                    // collections.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Here ChildPlaceholders is yielded before EventHandlers; the yield order
                    // differs between branches, so callers get collections in the order written
                    // for that type.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }

                // Reached only when no branch matched; the method then yields nothing and passes
                // the type to CheckIfTypeIsInTypesForESpaceElementSelector.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower than GetCollectionsThatMayHaveChildrenOfType: a collection is reported only
            /// when it can hold an object of Type as a direct element, so far fewer types match.
            /// Example: Type = CustomProperty yields only CustomProperties here, while the other
            /// method also adds ChildPlaceholders.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Yield the metadata for each collection that has the option of containing objects of type TypeParameter,
                // without allowing derivatives
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return CustomPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return EventHandlersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // As in the non-direct method, only IIntermediateObject adds the inherited
                    // AbstractNonReferenceWidget.MetadataCollectionMetadata.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return EventHandlersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return EventHandlersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                // Unlike the non-direct IReferenceableElement branch, this one does not report
                // EventHandlers.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;

                    yield break;
                }

                // Unmatched types yield nothing and are handed to the same check as in the
                // non-direct method, which runs only when enumeration reaches this point.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public ISSSequence<CustomProperty> CustomProperties
            {
                get { return _customProperties; }
                private set
                {
                    // Assigning the same instance again is a no-op, so no change is recorded.
                    if (object.ReferenceEquals(_customProperties, value) == false)
                    {
                        // Called before the assignment, while _customPropertiesGetter still reads
                        // the old sequence; moving it after the assignment would capture the new
                        // sequence instead.
                        Operations.CreateChangeField(this, _customPropertiesGetter, _customPropertiesSetter);

                        _customProperties = value;
                    }
                }
            }

            public ISSSequence<CustomPlaceholderWidget> ChildPlaceholders
            {
                get { return _childPlaceholders; }
                private set
                {
                    if (object.ReferenceEquals(_childPlaceholders, value) == false)
                    {
                        // Same guard-then-record pattern as CustomProperties, using the
                        // placeholder getter and setter delegates.
                        Operations.CreateChangeField(this, _childPlaceholdersGetter, _childPlaceholdersSetter);

                        _childPlaceholders = value;
                    }
                }
            }

            public ISSSequence<WebWidgetEvents.EventHandler> EventHandlers
            {
                get { return _eventHandlers; }
                private set
                {
                    if (object.ReferenceEquals(_eventHandlers, value) == false)
                    {
                        // Same guard-then-record pattern, applied to the event handler sequence.
                        Operations.CreateChangeField(this, _eventHandlersGetter, _eventHandlersSetter);

                        _eventHandlers = value;
                    }
                }
            }

            public ISSSequence<ExtendedProperty> ExtendedProperties
            {
                get { return _extendedProperties; }
                private set
                {
                    if (object.ReferenceEquals(_extendedProperties, value) == false)
                    {
                        // Same guard-then-record pattern; this is the sequence exposed through
                        // IObjectWithExtendedProperties.ExtendedProperties.
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);

                        _extendedProperties = value;
                    }
                }
            }
        }
    }
}
