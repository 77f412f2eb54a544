/*
 * Describes the legacy Label widget to the designer: its properties, their validation, its preview
 * rendering, its default width and where it may be placed. The properties are static fields shared
 * by every instance. GetBasePropertyDefinitions yields the label's own properties, and
 * GetPropertyDefinitions places Style directly after TargetWidget. The nested rendering definition
 * builds the preview's CSS class and text. Label text is read and written through the Value
 * expression. The constructor limits the valid TargetWidget choices to generic inputs and
 * registers this descriptor with WidgetFactory as the ILegacyLabelWidgetDescriptor implementation.
 */
using ServiceStudio.Plugin.Widgets;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.DragDrop;
using UtilitiesPluginApi = ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.Model;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using System;
using System.ComponentModel.Design;

namespace ServiceStudio.Plugin.Widgets
{
    /// <summary>
    /// Upgrader_9_0_0_2 recognizes labels by comparing a widget's descriptor GUID with this
    /// descriptor's GUID.
    /// </summary>
    [CustomObject("{DB0B7FE3-B47D-44D0-BD59-EED346BF2204}")]
    [CustomServiceStudioObject(DisplayName = "Label", Icon = "Label.ico", Description = "Displays text in the user interface.", IsShownInTools = true, NameIsOptional = true)]
    sealed class LabelDescriptor : LegacyCustomWidgetDescriptor<LabelDescriptor>
        , ILegacyLabelWidgetDescriptor
    {
        #region Properties

        /// <summary>
        /// Mandatory expression holding the displayed text; its default is the quoted literal
        /// "label", so it is stored as expression source rather than as raw text, and a change to
        /// it affects the preview.
        /// </summary>
        public static readonly ExpressionProperty<string> ValueProperty = new ExpressionProperty<string>("Value", "Value", PropertyType.String,
                                                                                                                    description: "Text literal or expression to be displayed in the interface.",
                                                                                                                    defaultValue: @"""label""",
                                                                                                                    mandatory: true,
                                                                                                                    affectsPreview: true);


        /// <summary>
        /// Text shown only in Preview and Design modes; GetPreviewText prefers it over the Value
        /// expression.
        /// </summary>
        public static readonly StringProperty TextProperty = new StringProperty("Text", "Example", null, "Text displayed in Preview and Design modes.", false, "", "", true, false, true);
        /// <summary>
        /// Width and the two margins are built-in properties that this descriptor only lists;
        /// OnPropertyUpdate and ValidateProperty take no action for them.
        /// </summary>
        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "");
        public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "");
        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "");
        /// <summary>
        /// Optional reference to the input that receives focus; the constructor narrows its valid
        /// choices, and ValidateTargetWidgetProperty requires the chosen widget to be named.
        /// </summary>
        public static readonly WidgetReferenceProperty TargetWidgetProperty = new WidgetReferenceProperty("TargetWidget", "Input Widget", mandatory: false, description: "Specifies the input widget that gets focus when this Label widget is clicked.");
        /// <summary>
        /// Not yielded by GetBasePropertyDefinitions; GetPropertyDefinitions inserts it right after
        /// TargetWidget.
        /// </summary>
        internal static readonly LegacyStyleProperty StyleProperty = new LegacyStyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.");

        #endregion

        #region Constants

        /// <summary>
        /// Returned by GetWidthDefaultValue whenever the current theme is not mobile.
        /// </summary>
        internal static readonly string DefaultWidth = "140px";

        #endregion

        /// <summary>
        /// Style is left out of this list on purpose; GetPropertyDefinitions adds it in the right
        /// position.
        /// </summary>
        protected sealed override IEnumerable<ServiceStudio.PluginAPI.Descriptors.Properties.Property> GetBasePropertyDefinitions()
        {
            yield return ValueProperty;
            yield return TextProperty;
            yield return WidthProperty;
            yield return MarginLeftProperty;
            yield return MarginTopProperty;
            yield return TargetWidgetProperty;
        }

        #region ICustomWidgetDescriptor Members

        public sealed override void OnPropertyUpdate(ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property, object value, ServiceStudio.PluginAPI.UpdateReason reason)
        {
            // Updates that arrive before the object is initialized are ignored, so the cast below
            // runs only on an initialized label.
            if (!obj.IsInitialized)
                return;

            ILabel target = (ILabel)obj;
            switch (property.Name)
            {
                case "Value":
                case "Text":
                case "Width":
                case "MarginLeft":
                case "MarginTop":
                    break;

                case "TargetWidget":
                    break;
            }
        }

        /// <summary>
        /// Only TargetWidget is validated; every other listed property passes without a message.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property, object value, UtilitiesPluginApi.Model.IValidationMessageCreator validationMessageCreator)
        {
            ILabel target = (ILabel)obj;

            switch (property.Name)
            {
                case "Value":
                case "Text":
                case "Width":
                case "MarginLeft":
                case "MarginTop":
                    break;
                case "TargetWidget":
                    // A null value casts without error and then fails the type test in
                    // ValidateTargetWidgetProperty, so clearing this optional property raises no
                    // error.
                    ValidateTargetWidgetProperty(target, (IWidgetSignature)value, validationMessageCreator);
                    break;
            }
        }

        /// <summary>
        /// Reports an error only when the chosen widget is a PluginAPI IWidget whose Name is null;
        /// other signature types pass, and so does an empty name because only null is checked.
        /// </summary>
        void ValidateTargetWidgetProperty(ILabel obj, IWidgetSignature value, UtilitiesPluginApi.Model.IValidationMessageCreator validationMessageCreator)
        {
            if (value is UtilitiesPluginApi.Model.UI.IWidget && ((UtilitiesPluginApi.Model.UI.IWidget)value).Name == null)
            {
                validationMessageCreator.CreateErrorMessage("Invalid Property Value", "A named Widget must be selected.", "2013");
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get
            {
                return base.RuntimeProperties;
            }
        }

        public override IEnumerable<ServiceStudio.PluginAPI.Descriptors.Event> Events
        {
            get
            {
                return base.Events;
            }
        }

        /// <summary>
        /// Labels expose no validation properties and do not aggregate validation for other
        /// widgets.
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
                return base.Placeholders;
            }
        }

        /// <summary>
        /// Value is the property treated as this widget's default.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return "Value";
        }

        #endregion

        #region AbstractCustomWidgetDescriptor Members

        /// <summary>
        /// The preview is produced by the nested LegacyRenderingDefinition, which reads the static
        /// properties of this descriptor.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new LegacyRenderingDefinition(this);
        }

        /// <summary>
        /// Builds the property dictionary for the designer preview, starting from the base props
        /// and overriding the class name and the text.
        /// </summary>
        class LegacyRenderingDefinition : AbstractLegacyRenderingDefinition<ILabelSignature>
        {
            /// <summary>
            /// Last fallback for the preview text when neither Text nor the Value preview yields
            /// anything.
            /// </summary>
            private const string DefaultLabelText = "label";

            public LegacyRenderingDefinition(LabelDescriptor owner) : base(owner) { }

            protected override IDictionary<string, object> CustomizeProperties(ILabelSignature widget)
            {
                IDictionary<string, object> props = base.CustomizeProperties(widget);

                // Each part is either empty or starts with a space, so joining with a space gives,
                // for example, " OSInline  mandatory-label" when both apply, and a single " " when
                // neither applies.
                props["className"] = string.Join(" ", [ GetInlineBlockCssClass((ICustomWidget)widget), GetMandatoryClass((ICustomWidget)widget)]);
                props[TextProperty.Name] = GetPreviewText((ICustomWidget)widget);

                return props;
            }

            /// <summary>
            /// Adds " OSInline" unless the widget is a CustomWidget that fills its parent's width
            /// or uses a grid-column width; a widget that is not a CustomWidget always gets the
            /// class.
            /// </summary>
            private string GetInlineBlockCssClass(ICustomWidget widget)
            {
                if (!(widget is ServiceStudio.Model.WebWidgets.CustomWidget custom && (custom.HasFillParentWidth || custom.HasGridColsWidth)))
                    return " OSInline";

                return "";
            }

            /// <summary>
            /// Marks the label as mandatory only when the target is a legacy input or combo box
            /// whose IsMandatory expression evaluates to true.
            /// </summary>
            private string GetMandatoryClass(ICustomWidget widget)
            {
                IWidgetSignature targetWidget = TargetWidgetProperty.GetValue(widget);
                if (targetWidget != null)
                {
                    bool? isMandatory = false;
                    if (targetWidget is UtilitiesPluginApi.Model.UI.Legacy.IInput)
                    {
                        // A null IsMandatory expression makes isMandatory null, which the `==
                        // true` test below treats as not mandatory; target types other than these
                        // two keep false.
                        isMandatory = ((UtilitiesPluginApi.Model.UI.Legacy.IInput)targetWidget).IsMandatory?.AsBoolean();
                    }
                    else if (targetWidget is UtilitiesPluginApi.Model.UI.Legacy.IComboBox)
                    {
                        isMandatory = ((UtilitiesPluginApi.Model.UI.Legacy.IComboBox)targetWidget).IsMandatory?.AsBoolean();
                    }
                    if (isMandatory == true)
                        return " mandatory-label";
                }

                return "";
            }

            /// <summary>
            /// Resolves the preview text in this order: the Text property, then the preview text of
            /// the Value expression, then "label". For example, empty Text with a Value that has no
            /// preview text shows "label".
            /// </summary>
            private object GetPreviewText(ICustomWidget widget)
            {
                string text = TextProperty.GetValue(widget);
                if (text.IsEmpty())
                {
                    UtilitiesPluginApi.Model.IExpression expression = ValueProperty.GetExpression(widget);
                    if (expression != null)
                    {
                        text = expression.TryGetPreviewText();
                    }
                }
                if (text.IsEmpty())
                {
                    text = DefaultLabelText;
                }
                return text;
            }
        }
        #endregion // AbstractCustomWidgetDescriptor Members

        #region ICustomObjectDescriptor Members

        /// <summary>
        /// Casts the label and forwards to the public GetHelpUrl override.
        /// </summary>
        private string GetHelpUrl(ILabel obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        #endregion

        #region IWidgetDescriptor<IRecordsList> Members

        /// <summary>
        /// Casts the label and forwards to the public GetHelpUrlForProperties override.
        /// </summary>
        private string GetHelpUrlForProperties(ILabel obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }
        #endregion

        public override Type ConcreteInterfaceType
        {
            get { return typeof(ILabel); }
        }

        public override Type ConcreteClassType
        {
            // Label is the concrete class created for this widget, and ILabel is the interface it
            // is used through.
            get { return typeof(Label); }
        }

        public override string GetESpaceTab()
        {
            // The eSpace tree tab is taken from the Label kind singleton.
            return Label.Kind.Instance.ESpaceTreeTab;
        }

        public LabelDescriptor()
        {
            // This assigns a predicate to a static property, so every construction of the
            // descriptor replaces the one shared predicate.
            TargetWidgetProperty.IsValidPredefinedValue = w => w is ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput;
            // Registers this instance as the implementation that WidgetFactory hands out for
            // ILegacyLabelWidgetDescriptor.
            WidgetFactory.RegisterImplementation<ILegacyLabelWidgetDescriptor>(this);
        }

        #region - Properties

        /// <summary>
        /// Passes through the base list unchanged and inserts Style immediately after TargetWidget;
        /// if TargetWidget is absent from the base list, Style never appears.
        /// </summary>
        protected override IEnumerable<ServiceStudio.PluginAPI.Descriptors.Properties.Property> GetPropertyDefinitions()
        {
            IEnumerable<ServiceStudio.PluginAPI.Descriptors.Properties.Property> baseProps = base.GetPropertyDefinitions();
            foreach (ServiceStudio.PluginAPI.Descriptors.Properties.Property prop in baseProps)
            {
                yield return prop;

                if (prop == TargetWidgetProperty)
                {
                    yield return StyleProperty;
                }
            }
        }
        #endregion - Properties

        public override string GetWidthDefaultValue(ICustomWidget widget)
        {
            // A null theme makes `IsMobile == true` false, so the label falls back to
            // DefaultWidth.
            var currentTheme = widget.Owner.ThemeBeingUsed;
            // Mobile themes default the label to fill its parent; all other themes default it to
            // 140px.
            if (currentTheme?.IsMobile == true)
                return "(fill parent)";

            return DefaultWidth;
        }

        /// <summary>
        /// Returns the same help identifier for every object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "17197";
        }

        /// <summary>
        /// Returns the same help identifier for every property, whatever its name.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "17198";
        }

        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
        {
            // Labels are refused in any widget with an iterator and in anything nested inside one;
            // otherwise the base rules decide.
            if (target.IsOrIsInside<IWidgetWithIterator>())
            {
                return false;
            }

            return base.IsAllowedIn(target, canReadTargetProperties);
        }

        #region ILabelWidgetDescriptor members

        void ILabelWidgetDescriptor.SetText(ICustomWidget widget, string text)
        {
            // The text is stored as the Value expression exactly as given, so a caller that wants
            // a literal must include the quotes, as the upgrader does.
            ValueProperty.SetValue(widget, text);
        }

        string ILabelWidgetDescriptor.GetText(ICustomWidget widget)
        {
            // Returns the source text of the Value expression, including any quotes.
            return ValueProperty.GetExpressionValue(widget);
        }

        #endregion   

        #region ILegacyLabelWidgetDescriptor members

        public void SetInputWidget(ICustomWidget labelWidget, ICustomWidget inputWidget)
        {
            // Always throws NotImplementedException for this legacy descriptor.
            throw new NotImplementedException("This method is not implemented for legacy widgets.");
        }

        #endregion
    }
}
