/*
 * Describes the Switch widget to the plugin API. Static fields define its five editable
 * properties, two runtime properties and one event, and the overrides list them in fixed order.
 * The constructor registers the descriptor with the widget factory as the ISwitchWidgetDescriptor
 * implementation. Dropping a Boolean data element onto the widget binds its Variable property:
 * CanHandleDrop accepts or rejects the element, then HandleDrop writes the binding.
 * OnPropertyUpdate and ValidateProperty only cast the object to ISwitch and take no action for any
 * property.
 */
namespace ServiceStudio.Plugin.NRWidgets
{
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Descriptors;
    using BridaNia.Model.Plugins;
    using BridaNia.Model.UI;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.Model;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using System;
    using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
    
    /// <summary>
    /// The GUID gives the descriptor its custom object identity. The display attributes put the
    /// widget in the toolbox with the required default name "Switch".
    /// </summary>
    [CustomObject("{aeebfbcc-90f9-7bef-7630-d6fd7ce31185}")]
    [CustomServiceStudioObject(DisplayName = "Switch",
        Description = "Two-state toggle control allowing users to select between two options.",
        Icon = "Switch.ico", IsShownInTools = true,
        NameIsOptional = false, DefaultName = "Switch")]
    sealed class SwitchDescriptor : CustomWidgetDescriptor<SwitchDescriptor>, ISwitchWidgetDescriptor
    {
        /// <summary>
        /// Variable is the default property (see GetDefaultPropertyName) and is the property
        /// HandleDrop assigns.
        /// </summary>
        public static readonly VariableProperty VariableProperty = new VariableProperty("Variable", "Variable",
            new[] { default(PropertyType) }, "Holds the value entered by the user.", true, "", true, true, null);

        public static readonly ExpressionProperty<bool> EnabledProperty = new ExpressionProperty<bool>("Enabled", "Enabled",
            default(PropertyType), "Boolean literal or expression that defines if the widget is editable.", true, false, "", true, false, null);

        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false, null);

        public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false, null);

        /// <summary>
        /// The default is written with escaped quotes, so its value is the quoted literal "switch"
        /// rather than a bare word.
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "\"switch\"",
            "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true, null);

        /// <summary>
        /// Valid (Boolean) and ValidationMessage (Text) are published only through
        /// RuntimeProperties.
        /// </summary>
        internal static readonly RuntimeProperty ValidRuntimeProperty = new RuntimeProperty("Valid", "", false, TypeKind.Boolean);

        internal static readonly RuntimeProperty ValidationMessageRuntimeProperty = new RuntimeProperty("ValidationMessage", "", false, TypeKind.Text);

        /// <summary>
        /// The only event returned by Events.
        /// </summary>
        internal static readonly Event OnChangeEvent = new Event("OnChange", "On Change", false,
            "Screen action to be executed or a screen to navigate to when the value of the element changes.", false, null);
        
        /// <summary>
        /// Yields the five editable properties in this fixed order. Each name also appears in the
        /// switch cases of OnPropertyUpdate and ValidateProperty.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return VariableProperty;
            yield return EnabledProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }
        
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive before the object is initialized return here, before the cast
            // below.
            if(!obj.IsInitialized)
            {
                return;
            }
            // The cast throws InvalidCastException if obj is not an ISwitch, and the result is
            // discarded.
            var _ = (ISwitch)obj;
            // There is no default branch, so property names other than these five also fall
            // through with no effect.
            switch(property.Name)
            {
                #region Default case generated code
                case "Variable":
                case "Enabled":
                case "MarginTop":
                case "MarginLeft":
                case "Style":
                    break;
                #endregion
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // There is no initialization check here, unlike OnPropertyUpdate. The cast runs on
            // every call, and no validation message is created for any property.
            var _ = (ISwitch)obj;
            switch(property.Name)
            {
                #region Default case generated code
                case "Variable":
                case "Enabled":
                case "MarginTop":
                case "MarginLeft":
                case "Style":
                    break;
                #endregion
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get
            {
                yield return ValidRuntimeProperty;
                yield return ValidationMessageRuntimeProperty;
            }
        }

        public override IEnumerable<Event> Events
        {
            get
            {
                yield return OnChangeEvent;
            }
        }
        
        /// <summary>
        /// Returns true, matching the Valid and ValidationMessage runtime properties.
        /// </summary>
        public override bool HasValidationProperties
        {
            get
            {
                return true;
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
        /// Adds no placeholders of its own to the base list.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                return base.Placeholders;
            }
        }

        /// <summary>
        /// Returns "Variable" whatever object is passed.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return "Variable";
        }
        
        /// <summary>
        /// Returns false. GetWidthDefaultValue also returns an empty string.
        /// </summary>
        public override bool SupportsWidth
        {
            get
            {
                return false;
            }
        }

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }
        
        /// <summary>
        /// These private overloads cast to ICustomObject and call the public overrides below, which
        /// return fixed ids whatever object is passed.
        /// </summary>
        private string GetHelpUrl(ISwitch obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISwitch obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #region ComponentDescriptor methods overrides generated code
        /// <summary>
        /// The OnPropertyUpdate and ValidateProperty casts rely on objects of this descriptor
        /// implementing ISwitch.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISwitch);
            }
        }

        public override Type ConcreteClassType
        {
            get
            {
                return typeof(Switch);
            }
        }
        #endregion
         
        #region CustomObjectDescriptor method overrides generated code
        /// <summary>
        /// Reads the tab from the Switch.Kind singleton.
        /// </summary>
        public override string GetESpaceTab()
        {
            return Switch.Kind.Instance.ESpaceTreeTab;
        } 
        #endregion

        public SwitchDescriptor() : base()
        {
            // Each construction registers this instance again.
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<ISwitchWidgetDescriptor>(this);
        }
        
        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            // Enumerable.First throws InvalidOperationException on an empty drop list, and only
            // the first element is checked.
            IScreenDataElement droppedObject = dropParameters.ObjectsToDrop.First();
            // For example, a Boolean variable named IsOn yields feedback labelled "IsOn". An
            // Integer variable, or an element with no type, makes the method return null and the
            // drop is refused.
            if(droppedObject.Type != null && droppedObject.Type.TypeKind == TypeKind.Boolean)
            {
                return new DropFeedback(GetIcon(), droppedObject.Name);
            }
            
            return null;
        }
        
        public override DropFeedback HandleDrop(
            UIDropParameters<IScreenDataElement> dropParameters)
        {
            // The type is not checked again here; only the first dropped element is used.
            IScreenDataElement screenDataElement = dropParameters.ObjectsToDrop.First();
            ICustomWidget reactiveSwitch = dropParameters.WidgetHandlingDrop;
            
            // Stores the element's expression text built relative to the switch, which replaces
            // any earlier binding.
            VariableProperty.SetValue(reactiveSwitch, screenDataElement.GetExpressionText(reactiveSwitch, true));
            
            return new DropFeedback(
                this.GetIcon(),
                "Dropped variable",
                reactiveSwitch,
                false);
        }
        
        public override string GetWidthDefaultValue(ICustomWidget widget)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the same id for every object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30015";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30037";
        }

        /// <summary>
        /// Adds nothing to its base. Its generic argument ties rendering to ISwitchSignature.
        /// </summary>
        private class RenderingDefinition : AbstractCustomWidgetDescriptor<SwitchDescriptor>.AbstractRenderingDefinition<ISwitchSignature>
        {
            public RenderingDefinition(SwitchDescriptor owner) : base(owner)
            {
            }
        }
    }
}
