/*
 * Describes the List Item custom widget: its four properties, its OnClick event, and its three
 * placeholders (left actions, content and right actions), together with the design-time rendering
 * component and the rules for nesting. The constructor registers the instance with the
 * WidgetFactory as the IListItemWidgetDescriptor implementation. When a widget is initialized,
 * AddNewItem creates a list item action in the right-actions placeholder, styles it, and switches
 * ExpandedInWebEditor on; that property is also the design mode property. AllowsChild and
 * AllowsChildBuiltinWidgetKind keep the two action placeholders limited to list item action
 * widgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using Placeholder = ServiceStudio.PluginAPI.Descriptors.Placeholder;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// The widget appears in the tools and requires a name, which defaults to "ListItem".
    /// </summary>
    [ServiceStudio.PluginAPI.CustomServiceStudioObject(IsShownInTools = true,
        Icon = "ListItem.ico", NameIsOptional = false, DefaultName = "ListItem",
        DisplayName = "List Item", Description = "Displays a record and provides swipe behavior.")]
    [CustomObject("{07364827-83bc-e640-852a-868bb0c83a86}")]
    sealed class ListItemDescriptor : CustomWidgetDescriptor<ListItemDescriptor>, IListItemWidgetDescriptor
    {
        /// <summary>
        /// AddNewItem sets this flag to true, and it is exposed as DesignModeProperty further down.
        /// </summary>
        public static readonly BooleanProperty ExpandedInWebEditorProperty = new BooleanProperty("ExpandedInWebEditor",
            "ExpandedInWebEditor", "Determines whether actions are displayed or not.",
            true, "", false, false, true);

        public static readonly BooleanProperty TriggerActionOnFullSwipeLeftProperty = new BooleanProperty(
            "TriggerActionOnFullSwipeLeft", "Full Swipe Left",
            "Set to Yes to have default action triggered by a full swipe left. Default action is the rightmost right action.",
            true, "", true, true, false);

        public static readonly BooleanProperty TriggerActionOnFullSwipeRightProperty = new BooleanProperty(
            "TriggerActionOnFullSwipeRight", "Full Swipe Right",
            "Set to Yes to have default action triggered by a full swipe right. Default action is the leftmost left action.",
            true, "", true, true, false);

    /// <summary>
    /// The default is a quoted string literal, so the stored value is expression text, not plain
    /// class names.
    /// </summary>
    public static readonly StyleProperty StyleProperty = new StyleProperty(
            "Style", "Style Classes",
            "\"list-item\"", "Specifies one or more style classes to apply to the widget. " +
            "Separate multiple values with spaces.",
            "", true,
            true);

        /// <summary>
        /// This is the only event listed, and GetDefaultPropertyName also returns its name.
        /// </summary>
        internal static readonly ServiceStudio.PluginAPI.Descriptors.Event OnClickEvent =
            new ServiceStudio.PluginAPI.Descriptors.Event("OnClick", "On Click", false,
            "Screen action to be executed or a screen to navigate to when the widget is clicked.");

        internal static readonly Placeholder LeftActionsPlaceholder = new Placeholder("leftActions", "Left Actions", "", true);

        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "Content", "", true);

        internal static readonly Placeholder RightActionsPlaceholder = new Placeholder("rightActions", "Right Actions", "", true);

        /// <summary>
        /// Yields the four base properties in this order; their names match the cases in
        /// OnPropertyUpdate and ValidateProperty.
        /// </summary>
        protected override sealed IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return ExpandedInWebEditorProperty;
            yield return TriggerActionOnFullSwipeLeftProperty;
            yield return TriggerActionOnFullSwipeRightProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive before the object is initialized are ignored.
            if (!obj.IsInitialized) return;

            var castObj = (IListItem)obj;

            switch (property.Name)
            {
                case "ExpandedInWebEditor":
                    break;

                case "TriggerActionOnFullSwipeLeft":
                    break;

                case "TriggerActionOnFullSwipeRight":
                    break;

                case "Style":
                    break;

            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
            IValidationMessageCreator validationMessageCreator)
        {
            var castObj = (IListItem)obj;

            switch (property.Name)
            {
                case "ExpandedInWebEditor":
                    break;

                case "TriggerActionOnFullSwipeLeft":
                    break;

                case "TriggerActionOnFullSwipeRight":
                    break;

                case "Style":
                    break;

            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;

        public override IEnumerable<Event> Events
        {
            get { yield return OnClickEvent; }
        }

        public override bool HasValidationProperties => false;

        public override bool IsValidationAggregator => false;

        /// <summary>
        /// Yields the placeholders in order: left actions, then content, then right actions.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return LeftActionsPlaceholder;
                yield return ContentPlaceholder;
                yield return RightActionsPlaceholder;
            }
        }

        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return "OnClick";
        }

        /// <summary>
        /// The widget does not offer width, left margin or top margin settings.
        /// </summary>
        public override bool SupportsWidth => false;
        public override bool SupportsMarginLeft => false;
        public override bool SupportsMarginTop => false;

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// In the designer, the widget is rendered by the DesignTimeListItem component, loaded from
        /// the plugin bundle and the design-time script.
        /// </summary>
        private class RenderingDefinition : AbstractCustomWidgetDescriptor<ListItemDescriptor>.AbstractRenderingDefinition<IListItemSignature>
        {
            public RenderingDefinition(ListItemDescriptor owner) : base(owner)
            {
            }

            public override string[] JavascriptFileNames =>
                new string[] { PluginDescriptor.JavascriptBundleName, PluginDescriptor.JavascriptDesignTime };

            public override string ComponentName => "DesignTimeListItem";
        }

        private string? GetHelpUrl(IListItem obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string? GetHelpUrlForProperties(IListItem obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }
        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(IListItem); }
        }
        public override System.Type ConcreteClassType
        {
            // Widgets of this type are ListItem objects, and GetESpaceTab takes its tab from
            // ListItem.Kind.
            get { return typeof(ListItem); }
        }
        public override string GetESpaceTab()
        {
            return ListItem.Kind.Instance.ESpaceTreeTab;
        }

        public ListItemDescriptor()
        {
            // Each time a descriptor is constructed, it registers itself, so the factory resolves
            // IListItemWidgetDescriptor to that instance.
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IListItemWidgetDescriptor>(this);
        }

        protected override void OnInitialize(ICustomWidget widget)
        {
            // A new list item starts with one action on the right side, because left is false
            // here.
            this.AddNewItem(widget, false);
        }

        /// <summary>
        /// Creates an action widget through the factory in the chosen placeholder, positions and
        /// styles it, and returns it.
        /// </summary>
        public ICustomWidget AddNewItem(ICustomWidget widget, bool left)
        {
            IPlaceholderWidget placeholder = left ? LeftActionsPlaceholder.Get(widget) : RightActionsPlaceholder.Get(widget);
            ICustomWidget actionWidget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IListItemActionWidgetDescriptor>(placeholder);

            if (!left)
            {
                // A new right action is moved to index 0, ahead of the existing right actions, but
                // only if CanMoveToIndex allows it. A left action stays where the factory placed
                // it.
                int newWidgetIntendedPosition = 0;
                if (actionWidget.CanMoveToIndex(newWidgetIntendedPosition))
                {
                    actionWidget.MoveToIndex(newWidgetIntendedPosition);
                }
            }

            IWidgetWithStyleDescriptor styleDescriptor = (IWidgetWithStyleDescriptor)actionWidget.GetCustomObjectDescriptor();
            // Trim removes the quote characters around the literal. For example, "\"btn\"" becomes
            // "btn " with a trailing space so that another class can be appended.
            string style = styleDescriptor.GetStyle(actionWidget).Trim('\"') + " ";
            // Count() == 1 means the new action is the only widget in its placeholder, so it gets
            // the primary class. Later actions get the default class. Continuing the example, the
            // result is Literal("btn list-item-action-primary").
            string actionStyleProperty =  ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Literal(style + (placeholder.Widgets.Count() == 1 ? "list-item-action-primary" : "list-item-action-default"));
            styleDescriptor.SetStyle(actionWidget, actionStyleProperty);

            // Switches the design-mode flag on so the actions are shown in the editor after one is
            // added.
            ExpandedInWebEditorProperty.SetValue(widget, true);

            return actionWidget;
        }

        public IPlaceholderWidget GetContentPlaceholder(ICustomWidget widget)
        {
            return ContentPlaceholder.Get(widget); ;
        }

        public IPlaceholderWidget GetLeftActionsPlaceholder(ICustomWidget widget)
        {
            return LeftActionsPlaceholder.Get(widget);
        }

        public IPlaceholderWidget GetRightActionsPlaceholder(ICustomWidget widget)
        {
            return RightActionsPlaceholder.Get(widget);
        }

        /// <summary>
        /// Deletes every child of all three placeholders, in order: content, then left actions,
        /// then right actions.
        /// </summary>
        public void DeletePlaceholders(ICustomWidget widget)
        {
            var content = ContentPlaceholder.Get(widget).Widgets;
            var leftActions = LeftActionsPlaceholder.Get(widget).Widgets;
            var rightActions = RightActionsPlaceholder.Get(widget).Widgets;

            foreach (var child in content)
            {
                child.Delete();
            }
            foreach (var action in leftActions)
            {
                action.Delete();
            }
            foreach (var action in rightActions)
            {
                action.Delete();
            }
        }

        /// <summary>
        /// Only content children are returned; left and right actions are not included.
        /// </summary>
        public IEnumerable<IWidget> GetChildren(ICustomWidget widget)
        {
            return ContentPlaceholder.Get(widget).Widgets;
        }

        public void SetStyle(ICustomWidget widget, string style)
        {
            StyleProperty.SetValue(widget, style);
        }

        /// <summary>
        /// Returns the expression text stored in StyleProperty; SetStyle expects the same form.
        /// </summary>
        public string GetStyle(ICustomWidget widget)
        {
            return StyleProperty.GetExpressionValue(widget);
        }

        public override BooleanProperty DesignModeProperty => ExpandedInWebEditorProperty;

        /// <summary>
        /// Beyond the base rules, a list item cannot be placed inside another list item or inside
        /// any interactive widget descriptor.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return base.IsAllowedIn(descriptor) && !(descriptor is ListItemDescriptor) && !(descriptor is IInteractiveWidgetDescriptor);
        }

        /// <summary>
        /// A custom widget that is not a list item action is refused in the left and right action
        /// placeholders. All other cases, including targets that are not placeholders, are left to
        /// the base rules.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            var targetPlaceholder = originalTarget as IPlaceholderWidget;
            if (targetPlaceholder != null && !(customWidgetDescriptor is IListItemActionWidgetDescriptor))
            {
                if (targetPlaceholder.PlaceholderDescriptor == LeftActionsPlaceholder || targetPlaceholder.PlaceholderDescriptor == RightActionsPlaceholder)
                    return false;
            }

            return base.AllowsChild(customWidgetDescriptor, originalTarget);
        }

        /// <summary>
        /// Built-in widget kinds are refused in the two action placeholders and allowed anywhere
        /// else, and this check never consults the base implementation.
        /// </summary>
        public override bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
        {
            var targetPlaceholder = originalTarget as IPlaceholderWidget;
            return targetPlaceholder == null ||
                   (targetPlaceholder.PlaceholderDescriptor != LeftActionsPlaceholder &&
                    targetPlaceholder.PlaceholderDescriptor != RightActionsPlaceholder);
        }

        /// <summary>
        /// Returns a fixed help identifier whatever object is passed; GetHelpUrlForProperties
        /// likewise ignores the property name.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30009";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30031";
        }
    }
}
