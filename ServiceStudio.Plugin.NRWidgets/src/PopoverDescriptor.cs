/*
 * Describes the Popover Menu widget to the editor. It declares the widget's five properties and
 * two content placeholders, and ties the descriptor to the IPopover interface and the Popover
 * class. When a new popover is initialized, its top content is filled with a default "More" text
 * and an icon. Nesting rules keep any popup-behaviour descriptor, including this one, out of the
 * popover, and keep the popover out of any such descriptor. At design time a nested
 * RenderingDefinition loads the plugin's scripts and renders the DesignTimePopover component,
 * always passing the expanded flag as true.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;

using BridaNia.Model;
using BridaNia.Model.Plugins;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using Placeholder = ServiceStudio.PluginAPI.Descriptors.Placeholder;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// Descriptor class for the Popover widget.
    /// </summary>
    [CustomServiceStudioObject(
        DisplayName = "Popover Menu",
        Description = "Box with contextual options that appears when the users tap something.",
        Icon = "Popover.ico",
        IsShownInTools = true,        
        NameIsOptional = true)
    ]
    [CustomObject("{3512ac61-ff98-3a38-728a-ec222326609b}")]
    internal sealed class PopoverDescriptor :
        CustomWidgetDescriptor<PopoverDescriptor>,
        IPopupBehaviourDescriptor
    {
        /// <summary>
        /// Integer width in pixels, accepted from 0 up to int.MaxValue, so a negative width falls
        /// outside the allowed range.
        /// </summary>
        public static readonly IntegerProperty PopoverWidthProperty =
            new IntegerProperty("PopoverWidth", "Popover Width", "Width of the popover box in pixels (px).", false, "", null, 0, int.MaxValue);

        /// <summary>
        /// Top and left margins are built-in properties identified by name only.
        /// </summary>
        public static readonly BuiltInProperty MarginTopProperty =
            new BuiltInProperty("MarginTop", string.Empty);

        public static readonly BuiltInProperty MarginLeftProperty =
            new BuiltInProperty("MarginLeft", string.Empty);

        /// <summary>
        /// The default value is written with its quote marks, as the quoted text "popover".
        /// </summary>
        public static readonly StyleProperty StyleProperty =
            new StyleProperty("Style", "Style Classes", "\"popover\"", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.");
        
        // This is a popup property, satisfying the requirements of IPopupBehaviourDescriptor.
        public static readonly BooleanProperty ExpandedInWebEditorProperty = new BooleanProperty("ExpandedInWebEditor", "ExpandedInWebEditor", "Determines whether the pop-up is displayed or not.", false, "", false, false);

        // Placeholders
        // Anything dropped on these placeholders will be rendered on the popover
        internal static readonly Placeholder TopContentPlaceholder = new Placeholder(
            "topContent",
            "Top Content");

        internal static readonly Placeholder BottomContentPlaceholder = new Placeholder(
            "bottomContent",
            "Bottom Content");

        /// <summary>
        /// Icon name given to the default icon that OnInitialize creates in the top content.
        /// </summary>
        private const string descIconName = "sort-desc";

        /// <summary>
        /// Yields the five properties this descriptor owns; a property added here would also need a
        /// case label in OnPropertyUpdate and ValidateProperty to be handled there.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return PopoverWidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
            yield return ExpandedInWebEditorProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Returns before the cast below whenever the object is not yet initialized, so updates
            // made during setup do nothing here.
            if (obj.IsInitialized == false)
            {
                return;
            }

            IPopover popover = (IPopover)obj;

            // Must be done only here, because the Validations in object editor don't work, they are executed before
            // the operations in this function.
            switch (property.Name)
            {
                case "PopoverWidth":
                case "MarginTop":
                case "MarginLeft":
                case "Style":
                case "ExpandedInWebEditor":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
            IValidationMessageCreator validationMessageCreator)
        {
            IPopover popover = (IPopover)obj;

            switch (property.Name)
            {
                case "PopoverWidth":
                case "MarginTop":
                case "MarginLeft":
                case "Style":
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
        /// Reports no validation properties of its own.
        /// </summary>
        public override bool HasValidationProperties
        {
            get { return false; }
        }

        /// <summary>
        /// The popover does not aggregate the validation of its children.
        /// </summary>
        public override bool IsValidationAggregator
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes two drop areas in a fixed order, top content then bottom content; OnInitialize
        /// fills only the top one.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return TopContentPlaceholder;
                yield return BottomContentPlaceholder;
            }
        }

        /// <summary>
        /// The default property is the expanded flag, the same property that DesignModeProperty
        /// returns.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return "ExpandedInWebEditor";
        }

        /// <summary>
        /// No generic widget width is offered; the box width is set through PopoverWidth instead.
        /// </summary>
        public override bool SupportsWidth
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a new RenderingDefinition bound to this descriptor on each call.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// These private overloads take an IPopover and route it through the ICustomObject
        /// overrides below, which return a fixed help identifier whatever the object or property.
        /// </summary>
        private string GetHelpUrl(IPopover obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IPopover obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override Type ConcreteInterfaceType
        {
            get { return typeof(IPopover); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(Popover); }
        }

        /// <summary>
        /// Takes the eSpace tree tab from the Popover model kind, so the descriptor reports the
        /// same tab as the model object.
        /// </summary>
        public override string GetESpaceTab()
        {
            return Popover.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Runs the base initialization first, then places a Text widget with the value More and an
        /// icon widget in the top content placeholder; the bottom placeholder is left empty.
        /// </summary>
        protected override void OnInitialize(ICustomWidget widget)
        {
            base.OnInitialize(widget);

            // Get the default content of the popover (Text with default value and an arrow icon) 
            IPlaceholderWidget contentOfPopover = TopContentPlaceholder.Get(widget);

            IText defaultText = WidgetFactory.CreateBuiltinWidget<IText>(contentOfPopover);
            defaultText.Value = "More";

            // The icon is created through its descriptor interface, so SetIcon is reached by
            // casting the new widget's CustomWidgetDescriptor; the name comes from descIconName
            // and the last argument is passed as 1.
            ICustomWidget defaultIcon = WidgetFactory.CreateWidget<IIconWidgetDescriptor>(contentOfPopover);
            
            ((IIconWidgetDescriptor)defaultIcon.CustomWidgetDescriptor).SetIcon(defaultIcon, descIconName, 1);
        }

        /// <summary>
        /// Refuses placement inside any IPopupBehaviourDescriptor, and the base rule must also
        /// pass; since this class implements that interface, a popover cannot sit inside another
        /// popover.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return base.IsAllowedIn(descriptor) && !(descriptor is IPopupBehaviourDescriptor);
        }

        /// <summary>
        /// Mirror rule for children: on top of the base checks, nothing whose descriptor has popup
        /// behaviour may be dropped into the popover.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            return base.AllowsChild(customWidgetDescriptor, originalTarget) && !(customWidgetDescriptor is IPopupBehaviourDescriptor);
        }

        /// <summary>
        /// Design mode is driven by the same ExpandedInWebEditor flag that
        /// IPopupBehaviourDescriptor requires.
        /// </summary>
        public override BooleanProperty DesignModeProperty
        {
            get
            {
                return ExpandedInWebEditorProperty;
            }
        }

        // ReSharper disable UnusedMember.Local
        // These methods are needed so that their help URLs are stored in the code itself

        public override string GetHelpUrl(ICustomObject obj)
        {
            // Fixed help identifier returned for any popover object.
            return "30020";
        }
        
        /// <summary>
        /// Fixed help identifier returned for every property name alike.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30042";
        }

        // ReSharper restore UnusedMember.Local

        private class RenderingDefinition : AbstractRenderingDefinition<IPopoverSignature>
        {
            /// <summary>
            /// Hands the owning descriptor to the base rendering definition, which is typed to the
            /// read-only IPopoverSignature view.
            /// </summary>
            public RenderingDefinition(PopoverDescriptor owner)
                : base(owner) { }

            /// <summary>
            /// Builds a new array on each read, listing the plugin's script bundle before its
            /// design-time script.
            /// </summary>
            public override string[] JavascriptFileNames
            {
                get
                {
                    return new string[]
                    {
                        PluginDescriptor.JavascriptBundleName,
                        PluginDescriptor.JavascriptDesignTime
                    };
                }
            }

            public override string ComponentName
            {
                get { return "DesignTimePopover"; }
            }

            /// <summary>
            /// Starts from the base property map and then overwrites the expanded flag with true.
            /// The design-time component therefore always receives an expanded popover, whatever
            /// value is stored on the widget; for example, a stored false is still rendered as
            /// true.
            /// </summary>
            protected override IDictionary<string, object> CustomizeProperties(IPopoverSignature widget)
            {
                IDictionary<string, object> properties = base.CustomizeProperties(widget);

                properties[ExpandedInWebEditorProperty.Name] = true;

                return properties;
            }
        }
    }
}
