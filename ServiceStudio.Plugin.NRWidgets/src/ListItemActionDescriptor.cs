/*
 * Defines the editor descriptor for a list item's swipe action: a Visible and a Style property, an
 * OnClick event and one content placeholder. The constructor registers the instance with the
 * widget factory as the implementation of IListItemActionWidgetDescriptor. OnInitialize puts a
 * text widget reading "Action" into the content placeholder. Event handler naming, SetInternalText
 * and dropping a screen client action all read or rewrite that text. Placement is limited to the
 * left or right actions placeholders of a list item widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// IsShownInTools is false and NameIsOptional is true. The widget is left out of the tools list
    /// and may have no name, a case GetDefaultNameForEventHandler falls back from.
    /// </summary>
    [CustomObject("{55a979e9-6433-7079-3b24-0915816cb9bd}")]
    [CustomServiceStudioObject(DisplayName = "List Action",
                            Description = "Action that appears on swipe",
                            Icon = "ListSwipeLeft.ico",
                            IsShownInTools = false,
                            NameIsOptional = true)]
    sealed class ListItemActionDescriptor : CustomWidgetDescriptor<ListItemActionDescriptor>, IListItemActionWidgetDescriptor
    {
        /// <summary>
        /// Visible defaults to true. GetBasePropertyDefinitions yields it before Style.
        /// </summary>
        public static readonly BuiltInProperty VisibleProperty
            = new BuiltInProperty("Visible", "", true);
        /// <summary>
        /// The default is an expression, so the class name is wrapped in escaped quotes to make it
        /// the text literal "list-item-action".
        /// </summary>
        public static readonly StyleProperty StyleProperty
            = new StyleProperty("Style", "Style Classes", "\"list-item-action\"", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true);

        /// <summary>
        /// This is the only event the widget exposes. GetDefaultPropertyName returns it for every
        /// object, and dropping a client action sets its handler.
        /// </summary>
        internal static readonly Event OnClickEvent
            = new Event("OnClick", "On Click", true, "Screen action to be executed or a screen to navigate to when the widget is clicked.");

        /// <summary>
        /// Holds the IText widget created in OnInitialize, whose value feeds handler names and drop
        /// feedback.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", true);

        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return VisibleProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Property updates for objects that are not yet initialized are ignored before any
            // cast or dispatch.
            if (!obj.IsInitialized)
                return;

            var listItem = (IListItemAction)obj;

            switch (property.Name)
            {
                case "Visible":
                    break;

                case "Style":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var listItem = (IListItemAction)obj;

            switch (property.Name)
            {
                case "Visible":
                    break;

                case "Style":
                    break;
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get
            {
                return base.RuntimeProperties;
            }
        }

        public override IEnumerable<Event> Events
        {
            get
            {
                yield return OnClickEvent;
            }
        }

        /// <summary>
        /// The widget neither carries validation properties nor aggregates validation, so
        /// validation is reported as absent at both levels.
        /// </summary>
        public override bool HasValidationProperties
        {
            get
            {
                return false;
            }
        }

        public override bool IsValidationAggregator
        {
            get
            {
                return false;
            }
        }

        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return ContentPlaceholder;
            }
        }

        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return "OnClick";
        }

        /// <summary>
        /// Width, left margin and top margin are all reported as unsupported for this widget.
        /// </summary>
        public override bool SupportsWidth
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsMarginLeft
        {
            get { return false; }
        }

        public override bool SupportsMarginTop
        {
            get { return false; }
        }

        /// <summary>
        /// The nested RenderingDefinition adds nothing to its base beyond binding this descriptor
        /// as owner and IListItemActionSignature as the signature type.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// These private overloads cast to ICustomObject and forward to the public overrides at the
        /// end of the class. Those return fixed ids whatever object or property is passed.
        /// </summary>
        private string GetHelpUrl(IListItemAction obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IListItemAction obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        private class RenderingDefinition : AbstractCustomWidgetDescriptor<ListItemActionDescriptor>.AbstractRenderingDefinition<IListItemActionSignature>
        {
            public RenderingDefinition(ListItemActionDescriptor owner)
                : base(owner)
            {
            }
        }

        public override Type ConcreteInterfaceType
        {
            get { return typeof(IListItemAction); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(ListItemAction); }
        }

        /// <summary>
        /// Uses the eSpace tree tab of ListItemAction's singleton kind, so the widget appears under
        /// the same tab as its model class.
        /// </summary>
        public override string GetESpaceTab()
        {
            return ListItemAction.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Each construction registers this instance with the widget factory, so the registered
        /// descriptor is whichever instance was built.
        /// </summary>
        public ListItemActionDescriptor()
        {
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IListItemActionWidgetDescriptor>(this);
        }

        /// <summary>
        /// The name comes from the first IText in the content placeholder, or from the widget's
        /// name when there is none; if that value is null, "ListItemAction" is used. "OnClick" is
        /// appended only when forNewScreen is false. For example, text "Delete" gives
        /// "DeleteOnClick", or just "Delete" for a new screen. Other events go to the base.
        /// </summary>
        public override string GetDefaultNameForEventHandler(ICustomWidget widget, Event @event, bool forNewScreen)
        {
            if (@event == OnClickEvent)
            {
                var text = ContentPlaceholder.Get(widget).Widgets.OfType<IText>().FirstOrDefault();
                string textValue = text != null ? text.Value : widget.Name;
                return (textValue ?? "ListItemAction") + (forNewScreen ? string.Empty : "OnClick");
            }

            return base.GetDefaultNameForEventHandler(widget, @event, forNewScreen);
        }

        protected override void OnInitialize(ICustomWidget widget)
        {
            // The base initialization runs first, so the placeholder exists before the default
            // text widget is created inside it.
            base.OnInitialize(widget);

            IPlaceholderWidget contentPlaceholder = ContentPlaceholder.Get(widget);
            IText text = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateBuiltinWidget<IText>(contentPlaceholder);
            text.Value = "Action";
        }

        /// <summary>
        /// Writes to the first IText in the content placeholder, relying on the text widget
        /// OnInitialize created still being there.
        /// </summary>
        public void SetInternalText(ICustomWidget widget, string internalText)
        {
            ContentPlaceholder.Get(widget).Widgets.OfType<IText>().FirstOrDefault().Value = internalText;
        }

        /// <summary>
        /// Every check must pass. The base must allow the target, the target must be a placeholder,
        /// its parent must use the ListItemDescriptor singleton, and its name must match the left
        /// or right actions placeholder. A non-placeholder target or any other placeholder is
        /// rejected.
        /// </summary>
        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
        {
            if (!base.IsAllowedIn(target, canReadTargetProperties))
                return false;

            IPlaceholderWidget placeholder = target as IPlaceholderWidget;

            if (placeholder == null)
                return false;

            return placeholder.Parent.CustomWidgetDescriptor == ListItemDescriptor.Instance
                && (placeholder.Name == ListItemDescriptor.LeftActionsPlaceholder.Name
                    || placeholder.Name == ListItemDescriptor.RightActionsPlaceholder.Name);
        }

        public void SetStyle(ICustomWidget widget, string style)
        {
            // The style is stored as a plain value, while GetStyle returns the property's
            // expression value.
            StyleProperty.SetValue(widget, style);
        }

        public string GetStyle(ICustomWidget widget)
        {
            return StyleProperty.GetExpressionValue(widget);
        }

        public void SetOnClickHandler(ICustomWidget widget, IEventHandlerTarget handler)
        {
            // The widget is cast to ICustomObjectWithEventHandlers so the OnClick handler target
            // can be set on it.
            OnClickEvent.SetHandlerTarget((ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers)widget, handler);
        }

        /// <summary>
        /// SingleOrDefault yields null for an empty drop and throws for more than one dropped
        /// action. Only a single action produces feedback, labelled "Link operation to " plus its
        /// name; otherwise null is returned.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            ICustomWidget listItemAction = dropParameters.WidgetHandlingDrop;
            IScreenClientSideAction action = dropParameters.ObjectsToDrop.SingleOrDefault();

            if (action != null)
            {
                return new DropFeedback(base.GetIcon(), "Link operation to " + action.Name);
            }

            return null;
        }

        public override DropFeedback HandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
        {
            ICustomWidget listItemAction = dropParameters.WidgetHandlingDrop;
            IScreenClientSideAction action = dropParameters.ObjectsToDrop.SingleOrDefault();

            if (action != null)
            {
                // Only the placeholder's first widget is examined, and it is renamed only if it is
                // an IText. The OnClick link is made whether or not a text was found.
                IText text = ContentPlaceholder.Get(listItemAction).Widgets.FirstOrDefault() as IText;
                if (text != null)
                {
                    text.Value = action.Name;
                }

                SetOnClickHandler(listItemAction, action);

                // The feedback carries the widget, the renamed text, and the offsets 0 and the new
                // text's length. An action named "Delete" gives 0 and 6, and with no text both are
                // 0.
                return new DropFeedback(
                    base.GetIcon(),
                    "Link to operation",
                    listItemAction,
                    text,
                    false,
                    0,
                    text != null ? text.Value.Length : 0,
                    null,
                    null
                );
            }

            return null;
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30076";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30077";
        }
    }
}
