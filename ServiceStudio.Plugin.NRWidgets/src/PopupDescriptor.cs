/*
 * Describes the Popup widget to the designer. It declares three properties: a boolean Show Popup
 * expression, style classes, and an ExpandedInWebEditor toggle. It also declares one content
 * placeholder and the rules for where a popup may be placed. The framework reads the property list
 * from GetBasePropertyDefinitions, and the toggle doubles as DesignModeProperty and the default
 * property name. The nested RenderingDefinition draws the design-time preview and forces Show
 * Popup to "true", so the preview always appears open. New widgets get Show Popup cleared in
 * OnInitialize. The descriptor is tied to the IPopup interface and the Popup class.
 */
using System.Collections.Generic;

using BridaNia.Model.Plugins;
using BridaNia.Model.UI;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;


namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{7b5c4f63-8dc4-5e81-3faf-cbf34f3e2381}")]
    [CustomServiceStudioObject(IsShownInTools = true, DisplayName = "Popup", Description = "Small window to display information on top of the screen.", Icon = "Popup.ico", NameIsOptional = true)]
    sealed class PopupDescriptor : CustomWidgetDescriptor<PopupDescriptor>, IPopupWidgetDescriptor
    {
        /// <summary>
        /// The value is held as an expression that must yield a bool, so it can be a literal or any
        /// boolean expression.
        /// </summary>
        public static readonly ExpressionProperty<bool> ShowPopupProperty = new ExpressionProperty<bool>("ShowPopup", "Show Popup", PropertyType.Boolean, "Boolean literal or expression to determine if the popup is displayed.", false, true, "", true, false);
        /// <summary>
        /// The default text includes quote characters, so the default is the string literal
        /// "popup-dialog" rather than bare class names.
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "\"popup-dialog\"", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true);
        /// <summary>
        /// This property is what DesignModeProperty returns, so it is the popup's design-mode
        /// switch.
        /// </summary>
        public static readonly BooleanProperty ExpandedInWebEditorProperty = new BooleanProperty("ExpandedInWebEditor", "ExpandedInWebEditor", "Determines whether the popup is displayed or not.", true, "", true, false, true);

        /// <summary>
        /// The single named slot for child widgets; Placeholders yields only this one.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", true);


        /// <summary>
        /// Yields the three properties in this fixed order.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return ShowPopupProperty;
            yield return StyleProperty;
            yield return ExpandedInWebEditorProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates reaching an uninitialized object stop here, so the cast below only runs on
            // initialized objects.
            if (!obj.IsInitialized)
            {
                return;
            }

            // An explicit cast, so an object that is not an IPopup throws InvalidCastException.
            IPopup customObject = (IPopup)obj;
            string propertyName = property.Name;

            switch (propertyName)
            {
                case "ShowPopup":
                    break;
                case "Style":
                    break;
                case "ExpandedInWebEditor":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // Unlike OnPropertyUpdate there is no IsInitialized guard, so the cast runs for every
            // call. None of the cases below calls validationMessageCreator.
            IPopup customObject = (IPopup)obj;
            string propertyName = property.Name;

            switch (propertyName)
            {
                case "ShowPopup":
                    break;
                case "Style":
                    break;
                case "ExpandedInWebEditor":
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
                return base.Events;
            }
        }

        /// <summary>
        /// The popup reports no validation properties of its own.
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

        /// <summary>
        /// Exactly one placeholder, ContentPlaceholder.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return ContentPlaceholder;
            }
        }

        /// <summary>
        /// Resolves through DesignModeProperty, so the result is "ExpandedInWebEditor".
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return DesignModeProperty.Name;
        }

        /// <summary>
        /// Width and the left and top margins are not offered for this widget.
        /// </summary>
        public override bool SupportsWidth { get { return false; } }

        public override bool SupportsMarginLeft { get { return false; } }

        public override bool SupportsMarginTop { get { return false; } }

        /// <summary>
        /// Each call builds a new RenderingDefinition bound to this descriptor.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        class RenderingDefinition : AbstractRenderingDefinition<IPopupSignature>
        {
            public RenderingDefinition(PopupDescriptor owner)
                : base(owner)
            {
            }

            /// <summary>
            /// A new two-element array on each read: the plugin's bundle first, then its
            /// design-time script.
            /// </summary>
            public override string[] JavascriptFileNames
            {
                get
                {
                    return new string[] {this.PluginDescriptor.JavascriptBundleName, this.PluginDescriptor.JavascriptDesignTime};
                }
            }

            public override string ComponentName
            {
                get { return "DesignTimePopup"; }
            }

            /// <summary>
            /// Starts from the base property map, then overwrites the ShowPopup entry with the
            /// string "true". A popup whose expression is False is therefore still drawn open in
            /// the editor. The indexer adds the key if the base map lacks it.
            /// </summary>
            protected override IDictionary<string, object> CustomizeProperties(IPopupSignature widget)
            {
                IDictionary<string, object> props = base.CustomizeProperties(widget);

                props[ShowPopupProperty.Name] = "true";

                return props;
            }
        }

        /// <summary>
        /// Casts to ICustomObject so the call resolves to the public override, which returns a
        /// fixed id whatever the object.
        /// </summary>
        private string GetHelpUrl(IPopup obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IPopup obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override System.Type ConcreteInterfaceType
        {
            get
            {
                return typeof(IPopup);
            }
        }

        public override System.Type ConcreteClassType
        {
            get
            {
                return typeof(Popup);
            }
        }

        public override string GetESpaceTab()
        {
            return Popup.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// The cast to string picks the string overload of SetValue, storing a null expression on
        /// each newly initialized widget.
        /// </summary>
        protected override void OnInitialize(ICustomWidget widget)
        {
            ShowPopupProperty.SetValue(widget, (string)null);
        }

        /// <summary>
        /// Also refused when the descriptor passed in is an interactive widget, and the base rule
        /// must agree too.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            // You cannot place a Popup inside of another Popup.
            return base.IsAllowedIn(descriptor) && !(descriptor is IPopupBehaviourDescriptor) && !(descriptor is IInteractiveWidgetDescriptor);
        }

        /// <summary>
        /// Only children whose descriptor is IPopupBehaviourDescriptor are rejected here;
        /// interactive widgets are not.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            // You cannot place a Popup inside of another Popup.
            return base.AllowsChild(customWidgetDescriptor, originalTarget) && !(customWidgetDescriptor is IPopupBehaviourDescriptor);
        }

        public override BooleanProperty DesignModeProperty
        {
            get { return ExpandedInWebEditorProperty; }
        }

        /// <summary>
        /// Fixed id returned for any object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30024";
        }

        /// <summary>
        /// Fixed id returned for any object and any property name.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30046";
        }
    }
}
