/*
 * Models a plugin-defined custom widget in the web UI: it builds a cached list of property
 * descriptors, decides drag-and-drop outcomes, exposes placeholders and extended properties to the
 * plugin API, and keeps types, scopes and verification caches in step when its custom properties
 * change. Nearly every decision is delegated to CustomWidgetDescriptor, which falls back to a
 * dummy descriptor when none resolves, so callers do not receive null from it. The three
 * descriptor lists are static, so all instances share one list, built on first access. Custom
 * property changes flow from CustomPropertyChanged and OnBeforeExpressionTypeChange into
 * GetRuntimePropertyType and GetTypeBasedOnPropertyValue.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using IContentNode = ServiceStudio.Model.Interfaces.IContentNode;

namespace ServiceStudio.Model;

public static partial class NRWebWidgets
{
    public partial class CustomWidget : AbstractTopLevelWidget,
        Interfaces.NRWebWidgetInterfaces.ICustomWidget,
        ServiceStudio.PluginAPI.Model.UI.ICustomWidget,
        Interfaces.ICustomObject,
        IModelObjectWithName,
        Interfaces.IWidgetThatCanHandleDrop,
        IWidgetWithPlaceholders,
        IWebCustomWidget,
        global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon
    {
        /// <summary>
        /// Created on first read of CommonBehaviors and bound to this instance for its lifetime.
        /// </summary>
        private CustomWidgetCommonBehaviors commonBehaviors;
        /// <summary>
        /// Static, so it is shared by every CustomWidget and filled once; later instances reuse the
        /// same list.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region NRWeb Specific

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first access only. Its order is the starting order that
                // CustomizePropertiesOrder later rearranges in the combined collection.
                specificProperties ??=
                [
                    NamePropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.CustomProperties, "CustomProperties"),
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.EventHandlers, "EventHandlers"),
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedEvents, "ExtendedEvents"),
                    CustomObjectImplKeyPropertyDescriptor,
                    EffectiveWidthPropertyDescriptor,
                    EffectiveMarginLeftPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildPlaceholders,"ChildPlaceholders")
                ];

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type serializes the first build, so two threads cannot both see
                // null and interleave their AddRange calls into the shared list.
                lock (typeof(CustomWidget))
                {
                    // Becomes an empty list when still null, so the AddRange below never receives
                    // null.
                    inheritedProperties ??= [];

                    if (propertyCollection == null)
                    {
                        propertyCollection = [];
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // Reorders the combined list in place once; every later read returns the
                        // already ordered cached list.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Only a change to the custom properties collection adds work beyond the base
        /// invalidation; any other metadata falls through with base behaviour alone.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            if (ReferenceEquals(metadata, CustomPropertiesCollectionMetadata))
            {
                // Each direct CustomProperty child drops its cached verification result so it is
                // checked again against the changed collection.
                this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
                return;
            }
        }

        /// <summary>
        /// The explicit interface member forwards to a protected virtual hook whose base body
        /// reports no usages; subclasses override it to call addUsage.
        /// </summary>
        void Interfaces.ICustomObject.AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage) => AddModelFeaturesUsages(addUsage);
        protected virtual void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
        {

        }

        /// <summary>
        /// Builds a new dispatcher on each call, registering the dragged-object types it can route
        /// to a drop handler, such as images, content nodes, external URLs, client actions, data
        /// elements, structures, structure fields and reference actions.
        /// </summary>
        static UIDropDispatcher SetupDropDispatcher()
        {
            UIDropDispatcher dispatcher = new();

            dispatcher.RegisterDropHandlerForType<BridaNia.Model.UI.IImageSignature>();

            dispatcher.RegisterDropHandlerForType<IContentNode>();
            dispatcher.RegisterDropHandlerForType<IExternalURL>();

            dispatcher.RegisterDropHandlerForType<IScreenClientSideAction>();
            dispatcher.RegisterDropHandlerForType<IGlobalClientSideAction>();

            dispatcher.RegisterDropHandlerForType<IScreenDataElement>();
            dispatcher.RegisterDropHandlerForType<IStructureType>();
            dispatcher.RegisterDropHandlerForType<IStructureField>();
            dispatcher.RegisterDropHandlerForType<IReferenceAction>();

            return dispatcher;
        }

        private CustomWidgetCommonBehaviors CommonBehaviors
        {
            get
            {
                commonBehaviors ??= new CustomWidgetCommonBehaviors(this);
                return commonBehaviors;
            }
        }

        public ICustomWidgetDescriptor CustomWidgetDescriptor
        {
            get
            {
                // GetCustomObjectDescriptor can yield null, for instance before the implementation
                // key resolves to a descriptor.
                ICustomWidgetDescriptor? descriptor = (ICustomWidgetDescriptor?)GetCustomObjectDescriptor();

                // Substituting the dummy instance lets every member below call the descriptor
                // without null checks.
                descriptor ??= DummyCustomWidgetDescriptor.Instance;
                return descriptor;

            }
        }

        public bool NameIsOptional()
        {
            return CustomWidgetDescriptor.IsNameOptional();
        }

        string IModelObjectWithName.Name
        {
            // The null-forgiving operator hands back Name as is; writes go through SetName rather
            // than a plain field assignment.
            get { return Name!; }
            set { SetName(value); }
        }

        /// <summary>
        /// Decides in a fixed order: the dispatcher runs first, with the descriptor as drop handler
        /// and Owner as content node, and a non-null result means Handled. Otherwise dragged
        /// builtin widget kinds, then dragged widgets, are checked against the descriptor; all must
        /// be allowed for Continue, else Rejected. For example, two kinds where the descriptor
        /// refuses one gives Rejected. Anything else gives Continue. Only the Handled path returns
        /// a result.
        /// </summary>
        public DropResult? TryHandleDrop(DropParameters dropParameters, AbstractWidget realDropTarget, DropRelativePosition position, out DropHandleType handleType)
        {
            var result = DropDispatcher.Handle((IUIDropHandler)CustomWidgetDescriptor, dropParameters, (ServiceStudio.PluginAPI.Model.UI.IContentNode)Owner, this, realDropTarget, position);
            if (result != null)
            {
                handleType = DropHandleType.Handled;
                return result;
            }

            // Builtin kinds are checked before widgets, so a drag carrying both is decided by the
            // kinds alone.
            var kinds = dropParameters.ObjectBeingDragged.GetWrappedObjects<ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind>();
            if (kinds.Any())
            {
                handleType = kinds.All(k => CustomWidgetDescriptor.AllowsChildBuiltinWidgetKind(k, (ServiceStudio.PluginAPI.Model.UI.IWidget)realDropTarget))
                                   ? DropHandleType.Continue : DropHandleType.Rejected;
                return null;
            }

            var droppedWidgets = dropParameters.ObjectBeingDragged.GetWrappedObjects<ServiceStudio.PluginAPI.Model.UI.IWidget>();
            if (droppedWidgets.Any())
            {
                handleType = droppedWidgets.All(w => CustomWidgetDescriptor.AllowsChild(w, (ServiceStudio.PluginAPI.Model.UI.IWidget)realDropTarget))
                                    ? DropHandleType.Continue : DropHandleType.Rejected;
                return null;
            }

            handleType = DropHandleType.Continue;
            return null;
        }

        #region DropHandler

        /// <summary>
        /// Plain drops carry no relative position, so they map to DropRelativePosition.None.
        /// </summary>
        DropResult? Interfaces.IWidgetThatCanHandleDrop.TryHandleDrop(DropParameters dropParameters, AbstractWidget realDropTarget, out DropHandleType handleType)
        {
            return TryHandleDrop(dropParameters, realDropTarget, DropRelativePosition.None, out handleType);
        }

        /// <summary>
        /// The boolean picks After when true and Before when false; the rest of the logic is shared
        /// with the plain drop.
        /// </summary>
        DropResult? Interfaces.IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters, AbstractWidget realDropTarget, bool after, out DropHandleType handleType)
        {
            return TryHandleDrop(dropParameters, realDropTarget, after ? DropRelativePosition.After : DropRelativePosition.Before, out handleType);
        }

        #endregion

        #region PlaceholderHandler
        /// <summary>
        /// Matches by the placeholder's TemplateName against the descriptor placeholder's Name,
        /// returning the first match or null when none exists.
        /// </summary>
        global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget? ServiceStudio.PluginAPI.Model.UI.ICustomWidget.GetPlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholder)
        {
            return ChildPlaceholders.FirstOrDefault(p => p.TemplateName == placeholder.Name);
        }

        IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget> ServiceStudio.PluginAPI.Model.UI.ICustomWidget.Placeholders => ChildPlaceholders;

        global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget ServiceStudio.PluginAPI.Model.UI.ICustomWidget.CreatePlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholder)
        {
            // Template names must be unique per widget; asking for one that already exists fails
            // with the message instead of creating a second.
            ChildPlaceholders.Any(p => p.TemplateName == placeholder.Name).MustBeFalse($"A placeholder named '{placeholder.Name}' already exists");
            return new CustomPlaceholderWidget(this)
            {
                TemplateName = placeholder.Name
            };
        }
        #endregion

        #region ExtendedPropertiesHandler

        IExpression? ServiceStudio.PluginAPI.Model.UI.ICustomWidget.GetExtendedPropertyValue(string name)
        {
            // A missing property gives a null value through the null-conditional access below.
            var property = ExtendedProperties.FirstIfSingleOrDefault(p => p.AttributeName == name);

            return property?.Value;
        }

        void ServiceStudio.PluginAPI.Model.UI.ICustomWidget.AddExtendedProperty(string name, string value)
        {
            // The new extended property is constructed with this widget and its name; the value
            // string is then applied through SetValue.
            var extendedProperty = new ExtendedProperty(this)
            {
                AttributeName = name
            };
            extendedProperty.SetValue(value);
        }

        #endregion        

        #region ICustomPlaceholderContentHandler

        IEnumerable<IWidgetWithChildren> IWidgetWithPlaceholders.Placeholders => ChildPlaceholders;
        #endregion

        #region IWebCustomWidget

        IEnumerable<IWebCustomPlaceholderWidget> IWebCustomWidget.ChildPlaceholders => ChildPlaceholders.Cast<IWebCustomPlaceholderWidget>();

        #endregion

        /// <summary>
        /// Casts Owner to IWebWidgetOwner and clears its cached applicable style sheets.
        /// </summary>
        private void InvalidateWidgetCss()
        {
            ((IWebWidgetOwner)Owner).InvalidateApplicableStyleSheetCache();
        }

        /// <summary>
        /// After the base refresh, event handlers are generated from the descriptor only when the
        /// implementation key was set in this refresh and no handlers exist yet; existing handlers
        /// are left untouched.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
            Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(CustomObjectImplKeyPropertyMetadata) && EventHandlers.IsEmpty())
            {
                SyncronizeEvents();
            }
        }

        protected override void OnAfterAddedToParent()
        {
            base.OnAfterAddedToParent();

            // The style sheet cache of the owner is cleared only when the widget is added during
            // an import.
            if (IsImporting)
            {
                InvalidateWidgetCss();
            }
        }

        /// <summary>
        /// Creates one event handler per descriptor event, and for each declared parameter an input
        /// parameter whose type is resolved from the parameter's type kind in the owner eSpace.
        /// </summary>
        private void SyncronizeEvents()
        {
            foreach (var descriptorEvent in CustomWidgetDescriptor.Events)
            {
                var handler = new NRWebWidgetEvents.EventHandler(this, descriptorEvent.Name);

                // Handlers placed inside an object whose descriptor is a popup behaviour get their
                // transition set to None.
                if (handler.IsInsideObjectWithDescriptor<IPopupBehaviourDescriptor>())
                {
                    handler.Transition = BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance.None;
                }

                // The skip comes after the handler is created, so an event with null or empty
                // parameters still gets a handler, just with no inputs.
                if (descriptorEvent.Parameters == null || descriptorEvent.Parameters.IsEmpty()) continue;
                foreach (var descriptorParameter in descriptorEvent.Parameters)
                {
                    var inputParameter = new Variables.GenericInputParameter(handler, descriptorParameter.Name);
                    inputParameter.Type = Signatures.ConstantTypeSignature.Resolve(descriptorParameter.Type.AsTypeKind(), OwnerESpace);
                }
            }
        }

        public override bool ExcludeFromScope(AbstractObject? context, PropertyDescriptor propertyInEdition)
        {
            if (context != null && context.FindParentOrSelf<IViewDataSourceWithDataFetchStatus>() != null)
            {
                //It is not possible to use variables defined for the client scope(customwidget is only client generated) in the server expressions
                return true;
            }

            return base.ExcludeFromScope(context, propertyInEdition);
        }

        /// <summary>
        /// Finds the custom property by name, which throws if two share it, and derives a type from
        /// it. With an expression value it asks the expression for the type; otherwise it uses a
        /// value that is itself a type. Returns null when the property is missing or yields
        /// neither.
        /// </summary>
        private AbstractType? GetTypeBasedOnPropertyValue(string propertyName, TypeKind typeKind)
        {
            AbstractType? typeDependentPropertyValue = null;

            var expressiondependentProperty =
                CustomProperties.SingleOrDefault(p => p.Name == propertyName);

            var abstractExpression = expressiondependentProperty?.ValueExpression;
            if (abstractExpression != null)
            {
                // For a List_Structure request the expression is first asked for a Structure type;
                // if that gives null or an unknown record list, the second attempt below uses the
                // requested kind itself.
                if (typeKind == TypeKind.List_Structure)
                {
                    typeDependentPropertyValue = ScopeUtils.GetTypeDependingOnExpression(
                        this, abstractExpression, TypeKind.Structure);
                }

                if (typeDependentPropertyValue == null || typeDependentPropertyValue is Model.BasicTypes.UnknownRecordList)
                {
                    typeDependentPropertyValue = ScopeUtils.GetTypeDependingOnExpression(
                        this, abstractExpression, typeKind);
                }
            }
            else
            {
                // A property holding a type directly, rather than an expression, is handled here.
                if (expressiondependentProperty?.Value is IType type)
                {
                    if (typeKind == TypeKind.List_Structure)
                    {
                        // For List_Structure the stored type is wrapped in the eSpace's list type;
                        // a null or unknown record list result falls back to the bare type below.
                        typeDependentPropertyValue = OwnerESpace.GetListType(type.AsAbstractType());
                    }

                    if (typeDependentPropertyValue == null || typeDependentPropertyValue is Model.BasicTypes.UnknownRecordList)
                    {
                        typeDependentPropertyValue = type.AsAbstractType();
                    }
                }
            }

            return typeDependentPropertyValue;
        }

        /// <summary>
        /// The override dependency wins; DependsOnProperty is used only when the override is absent
        /// or yields null. For example, an override naming a property with no value returns null,
        /// so the regular dependency is tried next.
        /// </summary>
        private AbstractType? GetRuntimePropertyType(global::ServiceStudio.PluginAPI.Descriptors.RuntimeProperty runtimeProperty)
        {
            AbstractType? propertyType = null;
            var kind = runtimeProperty.Type.AsTypeKind();
            if (runtimeProperty.DependsOnPropertyOverride != null)
            {
                propertyType = GetTypeBasedOnPropertyValue(runtimeProperty.DependsOnPropertyOverride.Name, kind);
            }

            if (propertyType == null && runtimeProperty.DependsOnProperty != null)
            {
                propertyType = GetTypeBasedOnPropertyValue(runtimeProperty.DependsOnProperty.Name, kind);
            }
            return propertyType;
        }

        /// <summary>
        /// Read from the descriptor on each access, so an unresolved descriptor contributes the
        /// dummy's runtime properties.
        /// </summary>
        private IEnumerable<global::ServiceStudio.PluginAPI.Descriptors.RuntimeProperty> RuntimeProperties => CustomWidgetDescriptor.RuntimeProperties;


        bool Interfaces.ICustomObject.ShouldAutoOpenOnDrop => CustomWidgetDescriptor.ShouldAutoOpenOnDrop;

        PropertyDescriptor? Interfaces.ICustomObject.PropertyForCustomEditor
        {
            get
            {
                var propertyForEditor = CustomWidgetDescriptor.PropertyForEditor;

                // Single requires exactly one custom property bound to the editor property; none
                // or several throw.
                return propertyForEditor == null ? null : CustomProperties.Single(p => p.Property == propertyForEditor).EffectiveValuePropertyDescriptor;
            }
        }

        /// <summary>
        /// Runs three passes for a changed property: runtime properties depending on it trigger a
        /// scope generation bump and rebinding of referring expressions; iterator placeholders over
        /// it refresh their scopes and nested widget caches; and custom properties declared as
        /// depending on it are invalidated.
        /// </summary>
        void Interfaces.ICustomObject.CustomPropertyChanged(ICustomProperty customProperty)
        {
            if (RuntimeProperties.Any(rtProp => rtProp.DependsOnProperty == customProperty.Property))
            {
                IncreaseScopeEntryChildrenGeneration();

                // Iterates a snapshot array rather than the live Referers sequence while
                // rebinding.
                Referers.ToArray().Apply(r =>
                {
                    //referers are expressions only for now. This is the expression that needs to be rebinded because its type may have changed.
                    if (r is ParsedExpression parsedExpression)
                    {
                        parsedExpression.Rebind(null);
                    }
                });


            }

            foreach (var placeholder in ChildPlaceholders.Cast<IWebCustomPlaceholderWidget>())
            {
                // Only iterator placeholders whose iterated list is exactly the changed property
                // are processed.
                if (!placeholder.IsIteratorPlaceholder || placeholder.IteratedListProperty != customProperty.Property) continue;

                // Bumping the scope generation of each object referenced by the effective
                // expression invalidates scope entries built from the iterated list.
                if (customProperty.EffectiveValue is ParsedExpression expression)
                {
                    expression.ReferedObjects.Apply(o => o.IncreaseScopeEntryChildrenGeneration());
                }

                foreach (var child in placeholder.ChildWidgets)
                {
                    //referers are expressions only for now. In here the expression(the placeholder iterator) has been rebinded so some dependent macros/properties that could use the iterated item in the inner placeholders (e.g. massive variable expression) need to be revalidated.
                    child.InvalidateTopLevelScopeEntriesCaches();
                    child.RecursiveInvalidateVerifyCache();
                }

                ((IObject)placeholder).AsAbstractObject.GetAllChildrenOfType<AbstractWidget>().Apply(widget =>
                {
                    widget.InvalidateExpressions();

                    widget.GetDirectChildrenOfType<IIntermediateObject>().Apply(obj =>
                    {
                        ((IObject)obj).AsAbstractObject.InvalidateExpressions();
                    });

                });
            }


            // Dependents are found by their DependsOn value matching the changed property.
            foreach (var property in CustomProperties.Where(p => p.DependsOn == customProperty))
            {
                property.InvalidateTopLevelScopeEntriesCaches();
                property.InvalidateExpressions();
            }
        }

        /// <summary>
        /// Only the first runtime property depending on the changed property is handled; its type
        /// is computed from the current state and passed with newType to HandleTypeChange, whose
        /// actions are returned. oldType is not used. Returns null when no runtime property depends
        /// on it.
        /// </summary>
        IEnumerable<Action>? Interfaces.ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType)
        {
            var affectedRuntimeProperty = RuntimeProperties.FirstOrDefault(rtProp => rtProp.DependsOnProperty == customProperty.Property);

            if (affectedRuntimeProperty != null)
            {
                var runtimePropertyType = GetRuntimePropertyType(affectedRuntimeProperty);
                return AbstractType.HandleTypeChange(this, runtimePropertyType, newType);
            }

            return null;
        }

        /// <summary>
        /// Besides the base behaviours, a widget behaves as T when its descriptor implements T, so
        /// plugin descriptors can add behaviours.
        /// </summary>
        public override bool BehavesAs<T>()
        {
            if (base.BehavesAs<T>()) return true;

            return CustomWidgetDescriptor is T;
        }

        public override AbstractExpression? GetDataSource(out string? propName)
        {
            // SingleOrDefault throws if more than one source record list or source record property
            // (the plugin API's RecordListProperty and RecordProperty) exists. Null out values mean
            // there is none.
            var customProperty = GetCustomProperties().SingleOrDefault(p => ((global::BridaNia.Model.Plugins.AbstractProperty)p.Property).UnderlyingType.IsOneOf(global::BridaNia.Model.Plugins.PropertyType.SourceRecordList, global::BridaNia.Model.Plugins.PropertyType.SourceRecord));
            // The found property's name is reported out and its value is cast to
            // AbstractExpression.
            if (customProperty != null)
            {
                propName = customProperty.Name;
                return (AbstractExpression)GetPropertyValue(propName)!;
            }
            propName = null;
            return null;
        }

        public override bool CanDropInside()
        {
            // Dropping inside is allowed only with exactly one placeholder, which
            // GetBestDropTarget then returns as the real target.
            return ChildPlaceholders.IsSingle();
        }

        public override AbstractWidget GetBestDropTarget()
        {
            if (ChildPlaceholders.IsSingle())
            {
                return ChildPlaceholders.Single();
            }
            else
            {
                // With zero or several placeholders the widget itself is the target, leaving the
                // choice of placeholder to the drop position.
                return this;
            }
        }

        public override bool AllowsChildKind(AbstractWidgetKind kind)
        {
            return AllowsChildKind(kind, null);
        }

        /// <summary>
        /// The widget's own kind and the custom placeholder kind are always accepted; builtin kinds
        /// are put to the descriptor with the original target, which is null from the
        /// single-argument overload; every other kind is refused.
        /// </summary>
        public bool AllowsChildKind(AbstractWidgetKind kind, ServiceStudio.PluginAPI.Model.UI.IWidget? originalTarget)
        {
            if (kind is Kind || kind is CustomPlaceholderWidget.Kind)
            {
                return true;
            }
            else if (kind is ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind builtin)
            {
                return CustomWidgetDescriptor.AllowsChildBuiltinWidgetKind(builtin, originalTarget);
            }

            return false;
        }

        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            // Visible is hidden from the user when the descriptor does not support it; other
            // properties follow the base rule.
            if (ReferenceEquals(prop, VisiblePropertyDescriptor) && !CustomWidgetDescriptor.SupportsVisible)
            {
                return false;
            }
            return base.PropertyIsUserVisible(prop);
        }

        public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName,
            MergeContext context)
        {
            // With a single placeholder, its child widgets are listed in place of the placeholder.
            if (ChildPlaceholders.IsSingle())
            {
                return ((AbstractWidget)this.ChildPlaceholders
                    .Single()).GetChildWidgets()
                    .Cast<AbstractObject>();
            }
            // The base call receives MergeContext.None regardless of the context passed in.
            return base.CustomViewChildren(groupByOwner, folderName, MergeContext.None);
        }

        #endregion
    }
}
