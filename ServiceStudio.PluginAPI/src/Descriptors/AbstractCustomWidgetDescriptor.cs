/*
 * Describes how a custom widget behaves in the designer, as a base class that concrete widget
 * descriptors extend. Initialize sets up a new widget. It creates its auto-create placeholders and
 * then runs the OnInitialize hook. The IsAllowedIn and AllowsChild checks walk the target's
 * ancestors and decide where a widget may be placed. The drop handlers all decline by default. The
 * protected TryDragDrop helpers let a subclass route structure and field drops into data-source
 * operations. Rendering data comes from a lazily created IWidgetRenderingDefinition. The two
 * nested base classes supply it: one takes bundle and module names from a WidgetsPluginDescriptor,
 * and the legacy one refuses to report file or module names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.Model.UI;
using BridaNia.Model.Plugins;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Inherit from this class to create descriptors for custom widgets
    /// </summary>
    /// <typeparam name="ConcreteType">The actual type of the descriptor -
    /// typically the same as the class you're inheriting from</typeparam>
    public abstract class AbstractCustomWidgetDescriptor<ConcreteType> : CustomObjectDescriptor<ConcreteType>, ICustomWidgetDescriptor
        where ConcreteType : AbstractCustomWidgetDescriptor<ConcreteType>, new()
    {
        /// <summary>
        /// Built on first read of WidgetRenderingDefinition rather than in the constructor, so the
        /// subclass override of CreateRenderingDefinition runs after the derived object is fully
        /// constructed.
        /// </summary>
        private readonly Lazy<IWidgetRenderingDefinition> renderingDefinition;

        protected abstract IWidgetRenderingDefinition CreateRenderingDefinition();

        protected AbstractCustomWidgetDescriptor()
        {
            // With the default Lazy mode the factory runs at most once, even under concurrent
            // first reads.
            renderingDefinition = new Lazy<IWidgetRenderingDefinition>(CreateRenderingDefinition);
        }

        public bool IsNameOptional()
        {
            // A descriptor class without the attribute is treated as requiring a name.
            CustomServiceStudioObjectAttribute attribute = this.GetAttribute<CustomServiceStudioObjectAttribute>();
            return attribute != null && attribute.NameIsOptional;
        }

        #region Initialization

        /// <summary>
        /// Sealed, so every widget is set up in the same order: base initialization, then
        /// placeholders, then the subclass hook.
        /// </summary>
        public sealed override void Initialize(ICustomObject obj)
        {
            base.Initialize(obj);

            // The object must be a custom widget; any other ICustomObject makes this cast throw
            // InvalidCastException.
            var widget = (ICustomWidget)obj;

            //create placeholders that are under the AutoCreate category
            foreach (var placeholder in Placeholders.Where(p => p.AutoCreate))
            {
                widget.CreatePlaceholder(placeholder);
            }

            // Runs last, so overrides can rely on the auto-created placeholders already existing
            // on the widget.
            OnInitialize(widget);
        }

        /// <summary>
        /// Set this to <c>true</c> if the widget should open automatically on drop.
        /// </summary>
        public virtual bool ShouldAutoOpenOnDrop
        {
            get { return false; }
        }

        protected virtual void OnInitialize(ICustomWidget widget)
        {
        }

        #endregion

        #region IUIDropHandler implementation

        /// <summary>
        /// Each CanHandleDrop/HandleDrop pair defaults to null, which declines the drop; subclasses
        /// override the pairs for the dragged object types they accept.
        /// </summary>
        public virtual DropFeedback CanHandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return null;
        }

        /// <summary>
        /// Only widgets whose data source can be replaced take part; any other drop target yields
        /// null.
        /// </summary>
        protected virtual DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly)
        {
            var searchWidget = dropParameters.WidgetHandlingDrop as IWidgetWithReplaceableDataDescriptor;
            if (searchWidget != null)
            {
                var dataSource = searchWidget.DataSource;
                // Single throws unless exactly one structure is being dropped.
                IStructureType recordList = dropParameters.ObjectsToDrop.Single();
                // testOnly is passed through, so the same call serves both the hover check and the
                // real drop.
                if (UIProviders.DataSourceOperations.TryReplaceOnDataSource(searchWidget, dropParameters.ContentNode, dataSource, recordList, testOnly, true))
                {
                    // For a record list named Orders the feedback text reads "Replace data with
                    // Orders", and the drop is forced onto the widget's content.
                    return new DropFeedback(DropType.ForceDropOnContent, recordList.Icon, "Replace data with " + recordList.Name, dropParameters.WidgetHandlingDrop, dropParameters.WidgetHandlingDrop, true);
                }
            }
            return null;
        }

        protected virtual string GetIconForDragAndDrop(IScreenDataElement screenDataElement, UIDropParameters<IStructureType> dropParameters)
        {
            return GetIcon();
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return null;
        }

        /// <summary>
        /// Creates or updates a multi-row data source from the dropped field, using the data
        /// sources that GetDataSources reports for the target widget.
        /// </summary>
        protected virtual DropFeedback TryDragDropIStructureField(UIDropParameters<IStructureField> dropParameters, bool testOnly)
        {
            string error;
            bool replacedDataSourceOnMultipleRows;
            IScreenDataElement structureFieldContainer;
            // Single throws unless exactly one field is dropped; when the operation fails, the
            // method returns null and the drop is declined.
            if (UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, GetDataSources(dropParameters.WidgetHandlingDrop), dropParameters.ObjectsToDrop.Single(), DataSourceMultiplicity.MultipleRows, testOnly, out error, out replacedDataSourceOnMultipleRows, out structureFieldContainer))
            {
                if (testOnly)
                {
                    // In test mode, only feedback with the descriptor's icon and the returned
                    // message is produced; nothing else happens.
                    return new DropFeedback(this.GetIcon(), error);
                }
                else
                {
                    // For the real drop, the parameters are cloned with the data element that
                    // holds the field put in place of the dropped objects, and the clone goes back
                    // through HandleDrop.
                    var clonedParams = DragDropHelper.CloneWithOverridingObjectsToDrop(dropParameters, new[] { structureFieldContainer });
                    return HandleDrop(clonedParams);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The empty default gives field drops no existing data sources to reuse or update.
        /// </summary>
        protected virtual IEnumerable<IWidgetDataSource> GetDataSources(ICustomWidget widget)
        {
            return Enumerable.Empty<IWidgetDataSource>();
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IContentNode> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IContentNode> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IExternalURL> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IExternalURL> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IGlobalClientSideAction> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IImageSignature> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IImageSignature> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback CanHandleDrop(UIDropParameters<IDraggedFiles> dropParameters)
        {
            return null;
        }

        public virtual DropFeedback HandleDrop(UIDropParameters<IDraggedFiles> dropParameters)
        {
            return null;
        }

        /// <summary>
        /// Defaults to accepting drops of several objects at once for every object type.
        /// </summary>
        public virtual bool AllowsMultipleObjectsDrop<T>(UIDropParameters<T> dropParameters)
        {
            return true;
        }
        #endregion

        public virtual IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get { yield break; }
        }

        public virtual IEnumerable<Event> Events
        {
            get { yield break; }
        }

        /// <summary>
        /// Falls back to the raw name when no declared placeholder matches, which is always the
        /// case while Placeholders is left empty.
        /// </summary>
        public virtual string GetPlaceholderDisplayName(string placeholderName)
        {
            Placeholder placeholder = Placeholders.FirstOrDefault(p => p.Name == placeholderName);
            if (placeholder != null)
                return placeholder.DisplayName;
            return placeholderName;
        }

        /// <summary>
        /// Returns null when the placeholder is unknown or has a null or empty icon; otherwise the
        /// icon is resolved through GetImageResourceName.
        /// </summary>
        public virtual string GetPlaceholderIcon(string placeholderName)
        {
            Placeholder placeholder = Placeholders.FirstOrDefault(p => p.Name == placeholderName);
            if (placeholder != null && !string.IsNullOrEmpty(placeholder.Icon))
                return GetImageResourceName(placeholder.Icon);
            return null;
        }

        /// <summary>
        /// By default this refuses only one nesting: an interactive widget inside another
        /// interactive widget.
        /// </summary>
        public virtual bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            if (this is IInteractiveWidgetDescriptor && descriptor is IInteractiveWidgetDescriptor) 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A target passes only if every check below passes, in order: not an If, no ancestor
        /// forbids it, the parent's descriptor accepts it as a child, and the target can hold
        /// widgets.
        /// </summary>
        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
        {
            if (target is IIf) 
            {
                return false;
            }

            // A placeholder target is judged by the widget that owns it.
            var widget = target as ICustomWidget ?? (target as IPlaceholderWidget)?.Parent;

            // Starts at the target itself, so a custom-widget target is checked as well as each of
            // its ancestors up to the root.
            for (IModelObject parent = target; parent != null; parent = parent.GetParent())
            {
                var customParentWidget = parent as ICustomWidget;
                if (customParentWidget != null && !IsAllowedIn(customParentWidget.CustomWidgetDescriptor))
                {
                    return false;
                }
            }
            // Asks the receiving widget's descriptor, so the parent side can veto the child as
            // well.
            if (widget != null && !widget.CustomWidgetDescriptor.AllowsChild(this, target as IWidget)) 
            {
                return false;
            }
            // A target that is not a widget container is accepted only when it resolves to a
            // widget with exactly one non-null placeholder, so a widget dropped there lands in
            // that placeholder.
            if (!(target is IObjectWithWidgets) && (widget == null || !widget.IsWidgetWithSinglePlaceholder() 
                || widget.Placeholders.Single() == null))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Dispatches on the child's kind: built-in widgets are judged by their kind, custom
        /// widgets by their descriptor, and any other widget is allowed.
        /// </summary>
        public bool AllowsChild(IWidget child, IWidget originalTarget)
        {
            var builtinWidget = child as IBuiltinWidget;
            if (builtinWidget != null)
            {
                return AllowsChildBuiltinWidgetKind(builtinWidget.Kind, originalTarget);
            }

            var customWidget = child as ICustomWidget;
            if (customWidget != null)
            {
                return AllowsChild(customWidget.CustomWidgetDescriptor, originalTarget);
            }

            return true;
        }

        public virtual bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            // This mirrors IsAllowedIn from the parent's side, refusing only
            // interactive-in-interactive.
            return !(this is IInteractiveWidgetDescriptor) || !(customWidgetDescriptor is IInteractiveWidgetDescriptor);
        }

        public virtual bool AllowsChildBuiltinWidget(IBuiltinWidget child)
        {
            return true;
        }

        public virtual bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
        {
            return true;
        }

        string ICustomWidgetDescriptor.GetDefaultPropertyName(ICustomWidget widget)
        {
            return GetDefaultPropertyName(widget);
        }

        /// <summary>
        /// If the widget supports the width property
        /// </summary>
        public virtual bool SupportsWidth
        {
            get { return true; }
        }

        /// <summary>
        /// If the widget supports the margin-left property
        /// </summary>
        public virtual bool SupportsMarginLeft
        {
            get { return true; }
        }

        /// <summary>
        /// If the widget supports the margin-top property
        /// </summary>
        public virtual bool SupportsMarginTop
        {
            get { return true; }
        }

        /// <summary>
        /// If the widget supports the visible property
        /// </summary>
        public virtual bool SupportsVisible
        {
            get { return true; }
        }

        public virtual bool IsAllowedInEmails
        {
            get { return false; }
        }

        public virtual string GetWidthDefaultValue(ICustomWidget widget)
        {
            return "(fill parent)";
        }

        /// <summary>
        /// This should not be set to abstract due to backward compatibility.
        /// Previously, implementing this function was optional.
        /// </summary>
        public sealed override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            // Sealed so that validation always reaches the typed overload; the cast throws if obj
            // is not a custom widget.
            Validate((ICustomWidget)obj, validationMessageCreator);
        }

        /// <summary>
        /// The empty default adds no validation messages.
        /// </summary>
        protected virtual void Validate(ICustomWidget obj, IValidationMessageCreator validationMessageCreator)
        {
        }

        public override string GetCustomExtendedPropertiesGroup()
        {
            return "Extended Properties"; 
        }
        /// <summary>
        /// Sealed, unlike the properties group, so every widget lists its extended events under the
        /// same group name.
        /// </summary>
        public sealed override string GetCustomExtendedEventsGroup()
        {
            return "Extended Events"; 
        }

        /// <summary>
        /// A name counts as default when it is the default name alone, or the default name followed
        /// by text that int.TryParse accepts. With "Button", "Button" and "Button12" pass and
        /// "ButtonA" fails; because TryParse allows a sign and surrounding spaces, "Button-1" also
        /// passes.
        /// </summary>
        public bool HasDefaultName(ICustomWidget widget)
        {
            string defaultName = GetDefaultName();
            string widgetName = widget.Name;
            if (widgetName.StartsWith(defaultName)) 
            {
                if (widgetName.Length == defaultName.Length)
                    return true;
                else
                {
                    int whatever;
                    // Only the success of the parse matters; the parsed value is ignored.
                    return int.TryParse(widgetName.Substring(defaultName.Length), out whatever);
                }
            }
            return false;
        }

        #region Parent events

        /// <summary>
        /// Method called after a child Widget was added to this Widget
        /// </summary>
        /// <param name="placeholder">The placeholder where the child was added to</param>
        public virtual void OnAfterChildWidgetAdded(IPlaceholderWidget placeholder)
        {
        }

        /// <summary>
        /// Method called after a child Widget was removed from this Widget
        /// </summary>
        /// <param name="placeholder">The placeholder where the child was removed from</param>
        public virtual void OnAfterChildWidgetRemoved(IPlaceholderWidget placeholder)
        {
        }

        #endregion

        /// <summary>
        /// This method is called after the widget is imported (i.e., a widget
        /// with the expected GUID was found).
        /// 
        /// This allows a widget to perform any fixups on the newly imported widgets.
        /// </summary>
        public virtual void FixOnImport(ICustomWidget widget)
        {
        }

        public virtual bool HasValidationProperties { get { return false; } }

        /// <summary>
        /// Normally, when a widget has a placeholder and is being validated,
        /// we check the sub-tree of its placeholders for user input validations.
        /// 
        /// If a widget overrides this to return true then this tree walking will
        /// not happen, i.e. the widget itself will be considered to be a validation
        /// aggregator.
        /// </summary>
        public virtual bool IsValidationAggregator { get { return false; } }

        /// <summary>
        /// For an existing screen, the handler name joins the widget name and the event name, so
        /// "Button1" with "OnClick" gives "Button1OnClick". For a new screen, null is returned.
        /// </summary>
        public virtual string GetDefaultNameForEventHandler(ICustomWidget widget, Event @event, bool forNewScreen)
        {
            if (!forNewScreen)
                return ((IModelObjectWithName)widget).Name + @event.Name;
            else
                return null;
        }

        /// <summary>
        /// The first read triggers CreateRenderingDefinition; later reads return the same instance.
        /// </summary>
        public IWidgetRenderingDefinition WidgetRenderingDefinition
        {
            get { return renderingDefinition.Value; }
        }

        /// <summary>
        /// Enumerated again by Initialize and by each placeholder lookup, so an override should
        /// yield the same placeholders each time.
        /// </summary>
        public virtual IEnumerable<Placeholder> Placeholders
        {
            get { yield break; }
        }

        #region ABI for Platform 11.37

        public virtual BooleanProperty DesignModeProperty
        {
            get { return null; }
        }

        public virtual bool SelectWidgetOnEnterKeyPressed
        {
            get { return false; }
        }

        #endregion

        #region ABI for Platform 11.38

        IEnumerable<AbstractProperty> ICustomWidgetDescriptor.Properties
        {
            get { return base.Properties; }
        }

        Guid ICustomWidgetDescriptor.GetGuid()
        {
            return base.GetGuid();
        }

        #endregion

        /// <summary>
        /// Base for widgets without bundled script or style files: the file and module name members
        /// throw, so callers must not read them for these definitions.
        /// </summary>
        protected abstract class AbstractLegacyRenderingDefinition<InterfaceType> : IWidgetRenderingDefinition where InterfaceType : IWidgetSignature
        {
            protected readonly ConcreteType owner;

            public AbstractLegacyRenderingDefinition(ConcreteType owner)
            {
                this.owner = owner;
            }

            public string ModuleName
            {
                get { throw new InvalidOperationException(); }
            }

            public string[] JavascriptFileNames
            {
                get { throw new InvalidOperationException(); }
            }

            public string CssFileName
            {
                get { throw new InvalidOperationException(); }
            }

            public string ComponentName
            {
                // Named after the concrete descriptor class.
                get { return owner.ConcreteClassType.Name; }
            }

            /// <summary>
            /// The widget is cast to the subclass's signature type; a widget of another signature
            /// makes this throw InvalidCastException.
            /// </summary>
            IDictionary<string, object> IWidgetRenderingDefinition.CustomizeProperties(IWidgetSignature widget)
            {
                return CustomizeProperties((InterfaceType)widget);
            }

            protected virtual IDictionary<string, object> CustomizeProperties(InterfaceType widget)
            {
                // An empty dictionary by default, meaning no customized properties.
                return new Dictionary<string, object>();
            }

            IDictionary<string, string> IWidgetRenderingDefinition.CustomizeExtendedProperties(IWidgetSignature widget)
            {
                return CustomizeExtendedProperties((InterfaceType)widget);
            }

            protected virtual IDictionary<string, string> CustomizeExtendedProperties(InterfaceType widget)
            {
                return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Base for bundled widgets; the module, script and style names all come from the owning
        /// plugin descriptor.
        /// </summary>
        protected abstract class AbstractRenderingDefinition<InterfaceType> : IWidgetRenderingDefinition where InterfaceType : IWidgetSignature
        {
            protected readonly ConcreteType owner;

            public AbstractRenderingDefinition(ConcreteType owner)
            {
                this.owner = owner;
                // Checks when the definition is created that the plugin is a
                // WidgetsPluginDescriptor, which PluginDescriptor's cast depends on.
                owner.OwnerPlugin.MustBe<WidgetsPluginDescriptor>("Plugin descriptor must inherit from WidgetsPluginDescriptor");
            }

            protected WidgetsPluginDescriptor PluginDescriptor
            {
                get { return (WidgetsPluginDescriptor)owner.OwnerPlugin; }
            }

            public virtual string ModuleName
            {
                // With prefix "Charts" and a component named "PieChart", this gives
                // "Charts/PieChart".
                get { return PluginDescriptor.ModuleNamePrefix + "/" + this.ComponentName; }
            }

            public virtual string[] JavascriptFileNames
            {
                // Every widget of the plugin points at the same single script bundle.
                get { return new[] { PluginDescriptor.JavascriptBundleName }; }
            }

            public virtual string CssFileName
            {
                get { return PluginDescriptor.StylesheetBundleName; }
            }

            public virtual string ComponentName
            {
                get { return owner.ConcreteClassType.Name; }
            }

            IDictionary<string, object> IWidgetRenderingDefinition.CustomizeProperties(IWidgetSignature widget)
            {
                // The widget is cast to the subclass's signature type before the typed hook runs.
                return CustomizeProperties((InterfaceType)widget);
            }

            protected virtual IDictionary<string, object> CustomizeProperties(InterfaceType widget)
            {
                return new Dictionary<string, object>();
            }

            IDictionary<string, string> IWidgetRenderingDefinition.CustomizeExtendedProperties(IWidgetSignature widget)
            {
                return CustomizeExtendedProperties((InterfaceType)widget);
            }


            protected virtual IDictionary<string, string> CustomizeExtendedProperties(InterfaceType widget)
            {
                return new Dictionary<string, string>();
            }
        }
    }
}
