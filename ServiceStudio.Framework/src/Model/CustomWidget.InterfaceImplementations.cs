/*
 * Connects a plugin-described custom widget to the editor's model and plugin interfaces. When the
 * descriptor implements a typed drop handler, drops go to it. Placeholders, extended properties
 * and event handlers are exposed through plugin API members. Runtime property types come from the
 * value of the custom property they depend on, with the override checked first; a change to such a
 * property bumps scope generation and rebinds referring expressions. Record and record-list
 * behaviour follows from the descriptor's property types, is cached in two nullable flags, and in
 * turn decides BehavesAs, the data source and the software unit class.
 */
using Newtonsoft.Json;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;
using System.Linq;
using ICustomObject = global::ServiceStudio.Model.Interfaces.ICustomObject;
using ServiceStudio.Model.HtmlModel;
using IWidgetWithDataSource = ServiceStudio.Model.Interfaces.IWidgetWithDataSource;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class CustomWidget : AbstractTopLevelWidget, global::ServiceStudio.PluginAPI.Model.UI.Legacy.ILegacyCustomWidget
        {
            /// <summary>
            /// Cached answer to whether the descriptor declares a Record-typed property; null means
            /// not yet computed, and once set later reads reuse the stored answer.
            /// </summary>
            private bool? hasRecordProperty;
            /// <summary>
            /// Same caching scheme as hasRecordProperty, for a RecordList-typed descriptor
            /// property.
            /// </summary>
            private bool? hasRecordListProperty;
            /// <summary>
            /// Hands the drop to the descriptor only when it implements IUIDropHandler&lt;T&gt; and
            /// the dragged object wraps at least one T. Otherwise it returns null with Continue, so
            /// other handlers may try. A non-null result from the descriptor ends handling with
            /// StopHandled.
            /// </summary>
            private DropResult TryHandleDrop<T>(DropParameters dropParameters, AbstractWidget realDropTarget, DropRelativePosition position, out DropHandleType handleType) where T : IDraggableType
            {
                // The out parameter is set before the early return so it is assigned on every
                // path.
                handleType = DropHandleType.Continue;

                if (!(CustomWidgetDescriptor is IUIDropHandler<T> dropHandler))
                    return null;

                DropResult res = null;

                // Only the dragged items of type T are passed on; with none, res stays null and
                // the drop falls through.
                var objectsBeingDragged = dropParameters.ObjectBeingDragged.GetWrappedObjects<T>();
                if (objectsBeingDragged.Any())
                {
                    // Owner is cast to IContentNode, so an owner of another type throws here;
                    // position tells the handler whether the drop is on, before or after
                    // realDropTarget.
                    var uiDropParameters = new UIDropParameters<T>(
                        (global::ServiceStudio.PluginAPI.Model.UI.IContentNode)Owner,
                        this,
                        objectsBeingDragged,
                        realDropTarget,
                        position,
                        dropParameters.DropTargetPresenter.Aggregator,
                        null
                    );
                    
                    // A test-only pass, such as a hover preview, asks CanHandleDrop and changes
                    // nothing; a real drop calls HandleDrop.
                    if (dropParameters.TestOnly)
                        res = dropHandler.CanHandleDrop(uiDropParameters).AsDropResult();
                    else
                        res = dropHandler.HandleDrop(uiDropParameters).AsDropResult();
                }

                // A handler result that converts to non-null, say an accepted preview, gives
                // StopHandled; a null result keeps Continue.
                handleType = res != null ? DropHandleType.StopHandled : DropHandleType.Continue;
                return res;
            }

            #region IWidgetThatCanHandleDrop
            /// <summary>
            /// A drop directly onto the widget maps to DropRelativePosition.OnTarget.
            /// </summary>
            DropResult IWidgetThatCanHandleDrop.TryHandleDrop(DropParameters dropParameters, ServiceStudio.Model.AbstractWidget realDropTarget, out DropHandleType handleType)
            {
                return TryHandleDrop(dropParameters, realDropTarget, DropRelativePosition.OnTarget, out handleType);
            }

            /// <summary>
            /// after == true maps to After and false maps to Before; the rest is the shared generic
            /// path.
            /// </summary>
            DropResult IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters, ServiceStudio.Model.AbstractWidget realDropTarget, bool after, out DropHandleType handleType)
            {
                return TryHandleDrop(dropParameters, realDropTarget, after ? DropRelativePosition.After : DropRelativePosition.Before, out handleType);
            }
            #endregion

            #region ICustomWidget
            global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.GetPlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholder)
            {
                // Matches a child placeholder whose TemplateName equals the descriptor
                // placeholder's Name, or returns null. The cast throws InvalidCastException for
                // any other Placeholder implementation.
                return ChildPlaceholders.FirstOrDefault(p => p.TemplateName == ((BridaNia.Model.Plugins.UI.Placeholder)placeholder).Name);
            }


            IEnumerable<IWidgetWithChildren> IWidgetWithPlaceholders.Placeholders => ChildPlaceholders;
            IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget> global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.Placeholders => ChildPlaceholders;

            /// <summary>
            /// The new placeholder gets this widget as its parent argument and takes the descriptor
            /// placeholder's Name as its TemplateName.
            /// </summary>
            global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.CreatePlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholder)
            {
                return new CustomPlaceholderWidget(this) { TemplateName = ((BridaNia.Model.Plugins.UI.Placeholder)placeholder).Name };
            }



            IExpression global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.GetExtendedPropertyValue(string name)
            {
                // Returns null when no extended property is selected; otherwise returns that
                // property's Value expression.
                var extProp = ExtendedProperties.FirstIfSingleOrDefault(p => p.AttributeName == name);
                return extProp == null ? null : extProp.Value;
            }
            void global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.AddExtendedProperty(string name, string value)
            {
                // The property is built with this widget as owner and is not returned. The name is
                // assigned before SetValue, so the value is stored on an already named attribute.
                var prop = new ExtendedProperty(this);
                prop.AttributeName = name;
                prop.SetValue(value);
            }
            #endregion
            #region IWebCustomWidget
            IEnumerable<IWebCustomPlaceholderWidget> IWebCustomWidget.ChildPlaceholders => ChildPlaceholders.Cast<IWebCustomPlaceholderWidget>();

            /// <summary>
            /// Clears the owner's cached applicable stylesheet; the owner must implement
            /// IWebWidgetOwner or the cast throws.
            /// </summary>
            private void InvalidateWidgetCss()
            {
                ((IWebWidgetOwner)Owner).InvalidateApplicableStyleSheetCache();
            }
            #endregion

            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
            }

            protected override void OnAfterAddedToParent()
            {
                base.OnAfterAddedToParent();
                // The stylesheet cache is cleared only while importing, and only after the base
                // hook has attached the widget.
                if (IsImporting)
                    InvalidateWidgetCss();
            }

            #region Widget Events Operations
            /// <summary>
            /// Builds one event handler per event the descriptor declares. The handlers are not
            /// kept in a local; their only tie to the widget is the this argument passed to the
            /// constructor.
            /// </summary>
            private void SyncronizeEvents()
            {
                foreach (var eventWrapper in CustomWidgetDescriptor.Events)
                {
                    new WebWidgetEvents.EventHandler(this, eventWrapper.Name);
                }
            }
            #endregion

            #region Expression types
            /// <summary>
            /// Finds the named custom property and derives a type from it. If the property holds an
            /// expression, the type is inferred from it. For RecordList, inference is first tried
            /// with the Record kind and repeated with the requested kind when that gives null or
            /// UnknownRecordList. If the property instead holds an IType, RecordList asks the
            /// eSpace for the list of that type and falls back to the type itself. It returns null
            /// when the property is missing or holds neither.
            /// </summary>
            private AbstractType GetTypeBasedOnPropertyValue(string propertyName, TypeKind typeKind)
            {
                AbstractType listType = null;
                // SingleOrDefault throws if two custom properties share the name.
                CustomProperty expressionDependingOwner = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (expressionDependingOwner != null)
                {
                    AbstractExpression expressionDepending = expressionDependingOwner.ValueExpression;
                    if (expressionDepending != null)
                    {
                        if (typeKind == TypeKind.RecordList)
                        {
                            // For example, an expression yielding a list of some record resolves
                            // here to that list type.
                            listType = ScopeUtils.GetTypeDependingOnExpression(this, expressionDepending, TypeKind.Record);
                        }

                        // If not RecordList, or if a List was not found for the given property, try to get the type as usual.
                        if (listType == null || listType is global::ServiceStudio.Model.BasicTypes.UnknownRecordList)
                        {
                            listType = ScopeUtils.GetTypeDependingOnExpression(this, expressionDepending, typeKind);
                        }
                    }
                    else if (expressionDependingOwner.Value is IType expressionDependingWrapper)
                    {
                        if (typeKind == TypeKind.RecordList)
                        {
                            // With a record type T as the value, this yields the eSpace's
                            // list-of-T type, or null or UnknownRecordList when none can be
                            // determined.
                            listType = OwnerESpace.GetListType(expressionDependingWrapper.AsAbstractType());
                        }

                        // If not RecordList, or if a List could not be determined, use type defined in the scope
                        if (listType == null || listType is global::ServiceStudio.Model.BasicTypes.UnknownRecordList)
                        {
                            listType = expressionDependingWrapper.AsAbstractType();
                        }
                    }
                }

                return listType;
            }

            /// <summary>
            /// Tries DependsOnPropertyOverride first and uses DependsOnProperty only when the
            /// override is absent or gives no type; the result is null when both fail. typeKind is
            /// derived from the runtime property's declared type and passed to both lookups.
            /// </summary>
            private AbstractType GetRuntimePropertyType(ServiceStudio.PluginAPI.Descriptors.RuntimeProperty runtimeProperty)
            {
                AbstractType type = null;

                // The order the search has to be done implies that, first, we check if
                // the expression overrides
                var typeKind = runtimeProperty.Type.AsTypeKind();

                if (runtimeProperty.DependsOnPropertyOverride != null)
                {
                    type = GetTypeBasedOnPropertyValue(runtimeProperty.DependsOnPropertyOverride.Name, typeKind);
                }

                // Secondly, we use the property the runtime property depends on
                if (type == null && runtimeProperty.DependsOnProperty != null)
                    type = GetTypeBasedOnPropertyValue(runtimeProperty.DependsOnProperty.Name, typeKind);

                return type;
            }

            /// <summary>
            /// Each read goes back to the descriptor's list, so nothing is cached here.
            /// </summary>
            private IEnumerable<ServiceStudio.PluginAPI.Descriptors.RuntimeProperty> RuntimeProperties => CustomWidgetDescriptor.RuntimeProperties;
            #endregion

            #region ICustomObject
            /// <summary>
            /// Acts only when at least one runtime property depends on the changed property,
            /// because only then can types derived from it change.
            /// </summary>
            void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty)
            {
                if (RuntimeProperties.Any(rtProp => rtProp.DependsOnProperty == customProperty.Property))
                {
                    IncreaseScopeEntryChildrenGeneration(); //need to increase children generation on types' downstream dependencies
                    // Referers is copied to an array first so the loop walks a fixed snapshot even
                    // if rebinding alters it. Referers that are not ParsedExpression are skipped.
                    Referers.ToArray().Apply(r =>
                    {
                        (r as ParsedExpression)?.Rebind();
                    });
                }
            }

            /// <summary>
            /// Null means no property of this widget opens a custom editor.
            /// </summary>
            PropertyDescriptor ICustomObject.PropertyForCustomEditor => null;

            /// <summary>
            /// Only the first runtime property depending on the changed property is considered. Its
            /// type is recomputed from the current property values and passed with newType to
            /// AbstractType.HandleTypeChange. The result is null when no runtime property depends
            /// on the changed one.
            /// </summary>
            IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType)
            {
                var typeChangeDependent = RuntimeProperties.FirstOrDefault(rtProp => rtProp.DependsOnProperty == customProperty.Property);
                if (typeChangeDependent != null)
                {
                    AbstractType newTypeDependent = GetRuntimePropertyType(typeChangeDependent);
                    return AbstractType.HandleTypeChange(this, newTypeDependent, newType);
                }

                return null;
            }

            #endregion

            #region Adaptation to IIteratorWidget

            /// <summary>
            /// Computed on first read from the descriptor and cached in hasRecordProperty.
            /// </summary>
            private bool HasRecordProperty
            {
                get
                {
                    if (!hasRecordProperty.HasValue)
                    {
                        hasRecordProperty = GetSourceRecordPropertyDescriptor() != null;
                    }

                    return hasRecordProperty.Value;
                }
            }

            /// <summary>
            /// Picks the first descriptor property whose underlying type is Record; later Record
            /// properties are ignored.
            /// </summary>
            private BridaNia.Model.Plugins.AbstractProperty GetSourceRecordPropertyDescriptor()
            {
                return CustomWidgetDescriptor.Properties.FirstOrDefault(p => p.UnderlyingType == BridaNia.Model.Plugins.PropertyType.Record);
            }

            internal CustomProperty GetSourceRecordProperty()
            {
                var prop = GetSourceRecordPropertyDescriptor();
                // When the descriptor has no Record property, prop?.Name is null, so only a custom
                // property with a null Name would match.
                return CustomProperties.FirstOrDefault(p => p.Name == prop?.Name);
            }

            private bool HasRecordListProperty
            {
                get
                {
                    if (!hasRecordListProperty.HasValue)
                    {
                        hasRecordListProperty = GetSourceRecordListPropertyDescriptor() != null;
                    }

                    return hasRecordListProperty.Value;
                }
            }

            /// <summary>
            /// Picks the first descriptor property whose underlying type is RecordList.
            /// </summary>
            private BridaNia.Model.Plugins.AbstractProperty GetSourceRecordListPropertyDescriptor()
            {
                return CustomWidgetDescriptor.Properties.FirstOrDefault(p => p.UnderlyingType == BridaNia.Model.Plugins.PropertyType.RecordList);
            }

            internal CustomProperty GetSourceRecordListProperty()
            {
                var prop = GetSourceRecordListPropertyDescriptor();
                // Same null-name matching as GetSourceRecordProperty when no RecordList descriptor
                // property exists.
                return CustomProperties.FirstOrDefault(p => p.Name == prop?.Name);
            }

            /// <summary>
            /// Checks the base class first, then maps each requested interface to the descriptor's
            /// property types. For example, a descriptor with one RecordList property and no Record
            /// property behaves as IRecordListCompositeWidget, IWidgetWithIterator and
            /// IWidgetWithDataSource, but not as IRecordCompositeWidget. Any other T holds only if
            /// the descriptor object itself implements T.
            /// </summary>
            public override bool BehavesAs<T>()
            {
                if (base.BehavesAs<T>())
                {
                    return true;
                }

                if (typeof(T) == typeof(IRecordCompositeWidget))
                {
                    return this.HasRecordProperty;
                }
                else if (typeof(T) == typeof(IRecordListCompositeWidget) || typeof(T) == typeof(IWidgetWithIterator))
                {
                    return this.HasRecordListProperty;
                }
                else if (typeof(T).IsOneOf(typeof(IWidgetWithDataSource), typeof(PluginAPI.Model.UI.IWidgetWithDataSource), typeof(ICompositeWidget)))
                {
                    return this.HasRecordProperty || this.HasRecordListProperty;
                }
                else if (typeof(T) == typeof(ISubmittableWidget))
                {
                    // Any event handler counts here, even one without a destination; CanSubmit is
                    // stricter.
                    return EventHandlers.Any();
                }
                return (CustomWidgetDescriptor is T);
            }

            #endregion

            /// <summary>
            /// Returns the value of the single custom property typed Record or RecordList, with its
            /// name in propName; with none, both results are null. SingleOrDefault throws if there
            /// is more than one such property, and the cast of p.Property throws for another
            /// property implementation.
            /// </summary>
            public override AbstractExpression GetDataSource(out string propName)
            {
                var prop = GetCustomProperties().SingleOrDefault(p => ((BridaNia.Model.Plugins.AbstractProperty)p.Property).UnderlyingType.IsOneOf(
                    BridaNia.Model.Plugins.PropertyType.Record, BridaNia.Model.Plugins.PropertyType.RecordList));
                if (prop != null)
                {
                    propName = prop.Name;
                    return (AbstractExpression)GetPropertyValue(propName);
                }

                propName = null;
                return null;
            }

            /// <summary>
            /// Checks if the widget allows any drop inside of it
            /// </summary>
            public override bool CanDropInside()
            {
                // Drops inside are allowed only with exactly one placeholder; with zero or several
                // there is no unambiguous target.
                return ChildPlaceholders.IsSingle();
            }

            /// <summary>
            /// With zero or several placeholders, drops target the widget itself.
            /// </summary>
            public override AbstractWidget GetBestDropTarget()
            {
                // Best drop target is the placeholder

                if (ChildPlaceholders.IsSingle())
                    return ChildPlaceholders.Single();

                // Fallback to this
                return this;
            }

            public override bool AllowsChildKind(AbstractWidgetKind kind)
            {
                return AllowsChildKind(kind, null);
            }

            /// <summary>
            /// Accepts another custom widget of this kind, a custom placeholder, or a builtin kind
            /// that the descriptor allows for originalTarget. The single-argument overload passes
            /// null for originalTarget. Every other kind is rejected.
            /// </summary>
            public bool AllowsChildKind(AbstractWidgetKind kind, global::ServiceStudio.PluginAPI.Model.UI.IWidget originalTarget)
            {
                if (kind is Kind)
                {
                    return true;
                }

                if (kind is CustomPlaceholderWidget.Kind)
                {
                    return true;
                }
                else if (kind is IBuiltinWidgetKind && CustomWidgetDescriptor.AllowsChildBuiltinWidgetKind((IBuiltinWidgetKind)kind, originalTarget))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Submittable only when some event handler is non-null and has a Destination set.
            /// </summary>
            public override bool CanSubmit()
            {
                return EventHandlers.Any(
                    e => e != null && e.Destination != null);
            }

            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                return base.PropertyIsUserVisible(prop);
            }

            /// <summary>
            /// With a single placeholder, the tree shows that placeholder's child widgets as if
            /// they belonged to this widget. Otherwise the base listing is used with
            /// MergeContext.None, not the context passed in.
            /// </summary>
            public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, MergeContext context)
            {
                if (ChildPlaceholders.IsSingle())
                    return ((AbstractWidget)ChildPlaceholders.Single()).GetChildWidgets().Cast<AbstractObject>();

                return base.CustomViewChildren(groupByOwner, folderName, MergeContext.None);
            }

            public override bool IsSoftwareUnit => true;
            /// <summary>
            /// Without a descriptor, or with one hidden from tools, the class is None. The Record
            /// check runs before RecordList, so a descriptor with both kinds of property yields
            /// WidgetRecord.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    if (CustomWidgetDescriptor == null || !CustomWidgetDescriptor.IsShownInTools())
                        return BridaNia.Model.Implementation.SoftwareUnitClass.None;

                    if (this.BehavesAs<IRecordCompositeWidget>())
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WidgetRecord;

                    if (this.BehavesAs<IRecordListCompositeWidget>())
                        return BridaNia.Model.Implementation.SoftwareUnitClass.WidgetRecordList;

                    return BridaNia.Model.Implementation.SoftwareUnitClass.Widget;
                }
            }

            /// <summary>
            /// Base checks run first; the descriptor's own validation then reports through a
            /// ValidationMessageCreator bound to this widget and addMessage.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if (GetCustomObjectDescriptor() != null)
                {
                    ValidationMessageCreator validationMessageCreator = new ValidationMessageCreator(this, addMessage);
                    GetCustomObjectDescriptor().Validate(this, validationMessageCreator);
                }
            }

            #region IRequestMapping

            IEnumerable<PluginAPI.Model.UI.IEventHandler> ICustomObjectWithEventHandlers.GetEventHandlers()
            {
                return this.EventHandlers.Cast<PluginAPI.Model.UI.IEventHandler>();
            }

            #endregion


            #region IHtmlElement Members

            string[] global::ServiceStudio.Model.HtmlModel.IHtmlElement.CssClasses => CommonBehaviors.CssClasses;

            #endregion

            #region Action Implementation
            /// <summary>
            /// Backing field for ActionTemplatesProvider; stays null until first use.
            /// </summary>
            private ActionTemplates actionTemplatesProvider;
            /// <summary>
            /// Created lazily on first read and reused afterwards, so every call shares one
            /// ActionTemplates bound to this widget.
            /// </summary>
            private ActionTemplates ActionTemplatesProvider
            {
                get
                {
                    if (actionTemplatesProvider == null)
                        actionTemplatesProvider = new ActionTemplates(this);

                    return actionTemplatesProvider;
                }
            }

            /// <summary>
            /// If newObj is not a WebScreenAction, the as-cast passes null to
            /// TryCreateSaveEventAction.
            /// </summary>
            public void OnAfterObjectCreated(AbstractObject newObj, AbstractObject property)
            {
                ActionTemplatesProvider.TryCreateSaveEventAction(newObj as Flows.WebScreenAction, property);
            }
            #endregion


            #region IWidget Members

            /// <summary>
            /// Visibility is not available through this plugin interface; both the getter and
            /// SetVisible throw InvalidOperationException.
            /// </summary>
            IExpression global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.Visible => throw new InvalidOperationException();
            void global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.SetVisible(bool value) => throw new InvalidOperationException();
            /// <summary>
            /// Dropping this widget never opens it automatically.
            /// </summary>
            bool ICustomObject.ShouldAutoOpenOnDrop => false;

            #endregion

            public bool HasFillParentWidth => CommonBehaviors.HasFillParentWidth;
            public bool HasGridColsWidth => CommonBehaviors.HasGridColsWidth;

            IEnumerable<ICustomProperty> IWebCustomWidget.CustomProperties => this.CustomProperties;

            public override PropertyDescriptor GetStyleProperty() => this.GetCustomWidgetStyleProperty();
            /// <summary>
            /// Reads and writes the first custom property typed Style. With no such property the
            /// getter returns null and the setter does nothing.
            /// </summary>
            public string? Style {
                get => CustomProperties.FirstOrDefault(p => p.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Style)?.Value?.ToString();
                set
                {
                    var prop = CustomProperties.FirstOrDefault(p => p.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.Style);
                    if (prop != null)
                    {
                        prop.Value = value;
                    }
                }
            }
            /// <summary>
            /// Each assignment appends a declaration built from CssProperty.MarginTop and the value
            /// to CustomStyle; earlier declarations are not removed.
            /// </summary>
            string global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget.MarginTop
            {
                get => _marginTop;
                set
                {
                    CustomStyle += $"{Model.HtmlModel.CssProperty.MarginTop.ToHtml()}: {value};";
                }
            }

            #region LINQ

            private IEnumerable<AbstractMetadata> GetMetadata()
            {
                return this.Metadata;
            }

            private IEnumerable<ExtendedProperty> GetExtendedProperties()
            {
                return this.ExtendedProperties;
            }

            /// <summary>
            /// True when the property's name equals the default property name that the descriptor
            /// reports for this widget.
            /// </summary>
            private bool IsDefaultProperty(CustomProperty p)
            {
                return p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this);
            }

            /// <summary>
            /// Reference comparison: true only when the refresh node targets this exact widget
            /// instance.
            /// </summary>
            private bool IsRefreshOfThisWidget(Nodes.AjaxRefresh e)
            {
                return e.WidgetOrWebBlock == this;
            }
            #endregion
        }
    }
}
