/*
 * Describes the Dropdown widget to the Service Studio plugin API: its design-time properties,
 * runtime properties, event and iterating Content placeholder are static definitions, and each
 * instance registers itself as the IDropdownWidgetDescriptor implementation. Drag and drop is the
 * main flow. CanHandleDrop screens a dropped data element or structure type, and HandleDrop turns
 * it into a List expression, sometimes adding a Variable and a child expression widget.
 * SelectDataReplace clears List and Values, creates a data source and replays the drop through
 * HandleDrop. The Text value of DropdownMode gates the Labels property, forbids children, and
 * becomes the default when a model feature allows it.
 */
namespace ServiceStudio.Plugin.NRWidgets {
    using ServiceStudio.Model;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.DataSourceReplace;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.PluginAPI.Features;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.PluginAPI.Telemetry;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using BridaNia.Model;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Types;
    using BridaNia.Model.Plugins;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile.Widgets;
    using IDataElement = ServiceStudio.PluginAPI.Model.IScreenDataElement;
    using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
    using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;
    using TypeKind = BridaNia.Model.Plugins.TypeKind;
    using IType = ServiceStudio.PluginAPI.Model.IType;

    [CustomObject("{385b2f84-9afe-0bd9-4a2a-cef76dd19216}")]
    [CustomServiceStudioObject(DisplayName = "Dropdown", Description = "Dropdown list from which the user can select a value.", Icon = "Dropdown.ico", IsShownInTools = true, NameIsOptional = false, DefaultName = "Dropdown")]
    internal sealed partial class DropdownDescriptor : CustomWidgetDescriptor<DropdownDescriptor>, IDropdownWidgetDescriptor {
        
        /// <summary>
        /// Shared by every descriptor instance; SendTelemetryEvent sends through it under a fixed
        /// category.
        /// </summary>
        private static readonly Telemetry Telemetry = new Telemetry(typeof(DropdownDescriptor).Assembly);

        #region Predefined property definitions
        private static readonly TypeKind[] LabelsPropertySupportedTypes = new TypeKind[] { TypeKind.Entity, TypeKind.Structure, TypeKind.Text };

        // The definitions in the constructor form of the plugin API; the names are the ones OnPropertyUpdate and
        // ValidateProperty switch on.
        public static readonly VariableProperty VariableProperty = new VariableProperty("Variable", "Variable",
            new PropertyType[] { PropertyType.Text, PropertyType.Integer, PropertyType.LongInteger, PropertyType.Decimal, PropertyType.Currency, PropertyType.Boolean, PropertyType.Date, PropertyType.Time, PropertyType.DateTime, PropertyType.Email, PropertyType.PhoneNumber, PropertyType.EntityIdentifier, PropertyType.EntityTextIdentifier, PropertyType.EntityLongIdentifier },
            "", true);
        /// <summary>
        /// List is the record list the other bindings hang on: Labels and Values are lambdas over
        /// it, Content iterates it, and the drop handlers read it to tell an unbound dropdown from
        /// a bound one.
        /// </summary>
        public static readonly RecordListProperty ListProperty = new RecordListProperty("List", "List", "", true);
        /// <summary>
        /// Starts at default(DropdownMode) and its validator accepts every value;
        /// InitializeDefaultValues may switch a new widget to Text.
        /// </summary>
        public static readonly EnumProperty<Enumerations.DropdownMode> DropdownModeProperty =
            new EnumProperty<Enumerations.DropdownMode>("DropdownMode", "Dropdown Mode", default(Enumerations.DropdownMode), "Indicates the dropdown mode type to be rendered.", "", false, false, null, (obj, value) => true);
        public static readonly LambdaExpressionProperty LabelsProperty = new LambdaExpressionProperty("Labels", "Labels", ListProperty);
        /// <summary>
        /// Values also supplies the type of Variable in TryGetTypeForProperty, and
        /// PropertyIsReadOnly locks it for lists of non-structures.
        /// </summary>
        public static readonly LambdaExpressionProperty ValuesProperty = new LambdaExpressionProperty("Values", "Values", ListProperty);
        public static readonly ExpressionProperty<bool> MandatoryProperty = new ExpressionProperty<bool>("Mandatory", "Mandatory", PropertyType.Boolean, "", false);
        public static readonly ExpressionProperty<bool> EnabledProperty = new ExpressionProperty<bool>("Enabled", "Enabled", PropertyType.Boolean, "", true);
        public static readonly ExpressionProperty<string> EmptyValueProperty = new ExpressionProperty<string>("EmptyValue", "Empty Value", PropertyType.Text);
        /// <summary>
        /// Width has an empty default through GetWidthDefaultValue.
        /// </summary>
        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "", false);
        public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false);
        public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);
        public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes");
        #endregion
        #region Predefined runtime property definitions
        /// <summary>
        /// Listed in RuntimeProperties together with ValidationMessage, which matches
        /// HasValidationProperties returning true.
        /// </summary>
        internal static readonly RuntimeProperty ValidRuntimeProperty = new RuntimeProperty("Valid", "Is the widget's data valid?", false, TypeKind.Boolean);
        internal static readonly RuntimeProperty ValidationMessageRuntimeProperty = new RuntimeProperty("ValidationMessage", "", true, TypeKind.Text);
        #endregion

        #region Predefined events
        internal static readonly Event OnChangeEvent = new Event("OnChange", "On Change", false, "");
        #endregion

        #region Predefined placeholder
        /// <summary>
        /// The content area repeats once per list item.
        /// </summary>
        internal static readonly IteratorPlaceholder ContentPlaceholder = new IteratorPlaceholder("Content", "Content", null, true, ListProperty);

        #endregion

        #region Constructor

        public DropdownDescriptor()
            : base() {
                // Each construction registers this instance, so the factory resolves
                // IDropdownWidgetDescriptor to the dropdown, for example when code asks it for a
                // dropdown widget.
                ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IDropdownWidgetDescriptor>(this);
        }
        #endregion

        public bool CanUseExtendedSelectData => false;

        /// <summary>
        /// Adds one rule to the base check: a descriptor implementing IInteractiveWidgetDescriptor
        /// always gets false.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return base.IsAllowedIn(descriptor) && !(descriptor is IInteractiveWidgetDescriptor);
        }

        #region Events
        /// <summary>
        /// Base initialization runs first, then the dropdown defaults are applied on top.
        /// </summary>
        protected override void OnInitialize(ICustomWidget widget) {
            base.OnInitialize(widget);
            InitializeDefaultValues(widget);
        }
        #endregion

        private void InitializeDefaultValues(ICustomWidget widget) {
            // Only when the OptionsContentPropertyForDropdown feature is usable in the widget's
            // context does a new dropdown start in Text mode; otherwise the enum default stays.
            if (ModelFeatures.OptionsContentPropertyForDropdown.CanBeUsedInServiceStudio(PluginProvider.GetContext.Invoke(widget))) {
                DropdownModeProperty.SetValue(widget, Enumerations.DropdownMode.Text);
            }
        }

        #region Place restrictions and visibility
        /// <summary>
        /// Both placement checks first refuse any child aimed at a Text-mode dropdown and only then
        /// consult the base rules.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget) {
            return AllowsChildOnDropdownTextMode(originalTarget) && base.AllowsChild(customWidgetDescriptor, originalTarget);
        }

        public override bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget) {
            return AllowsChildOnDropdownTextMode(originalTarget) && base.AllowsChildBuiltinWidgetKind(kind, originalTarget);
        }
        /// <summary>
        /// The target is expected to be a placeholder whose parent is the dropdown. A target that
        /// is not a placeholder, a parent that is not a custom widget, or an unset or non-Text mode
        /// all allow children. For example, dropping into Content of a dropdown whose DropdownMode
        /// is Text returns false.
        /// </summary>
        private bool AllowsChildOnDropdownTextMode(IWidget originalTarget) {
            var originalDropdownWidget = (originalTarget as IPlaceholderWidget)?.GetParent() as ICustomWidget;
            if (originalDropdownWidget is not null) {
                if (DropdownModeProperty.HasValue(originalDropdownWidget) &&
                    DropdownModeProperty.GetValue(originalDropdownWidget) == Enumerations.DropdownMode.Text) {
                    return false;
                }
            }
            return true;
        }

        public override bool PropertyIsVisible(ICustomObject obj, Property property) {
            // With the feature available, Labels is shown only in Text mode; every other property,
            // or any property without the feature, follows the base rule.
            if (ModelFeatures.OptionsContentPropertyForDropdown.CanBeUsedInServiceStudio(PluginProvider.GetContext.Invoke((BridaNia.Model.IObjectSignature)obj))
                && ReferenceEquals(property, LabelsProperty)) {
                return DropdownModeProperty.GetValue(obj) == Enumerations.DropdownMode.Text;
            }
             return base.PropertyIsVisible(obj, property);
        }
#endregion
#region Telemetry
        /// <summary>
        /// Parameters may be left null; the category is always "Dropdown Widget".
        /// </summary>
        private void SendTelemetryEvent(String eventName, TelemetryParameters parameters = null) {
            Telemetry.Event(eventName, "Dropdown Widget", parameters);
        }
#endregion
#region Read-only properties

        /// <summary>
        /// Values is locked when List is bound to a list whose element kind is anything but
        /// Structure, for example a list of Text. An unbound List, a List without a type, or a list
        /// of structures leaves the decision to the base.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
            if (ReferenceEquals(property, ValuesProperty)) {
                var valueOfList = ListProperty.GetValue(obj);
                if (valueOfList?.Type != null) {
                    if (valueOfList.Type.TypeKind == TypeKind.List && valueOfList.Type.ListElementType.TypeKind != TypeKind.Structure) {
                        return true;
                    }
                }
            }
            return base.PropertyIsReadOnly(obj, property);
        }
        #endregion

        /// <summary>
        /// Reuses the dropdown's first child widget, or creates an expression widget when there is
        /// none. If the child is an expression widget, it is set to a current-field expression over
        /// the list text, following fieldParts in order. HandleDrop passes the structure name and
        /// then the field name.
        /// </summary>
        private static void CreateOrUpdateChildExpressionWidget(BridaNia.Model.IExpression value, IDropdown widget, params string[] fieldParts) {
            var child = widget.Widgets.Any() ? (ICustomWidget)widget.Widgets.First() : ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IExpressionWidgetDescriptor>(widget, out _);
            if (child.CustomWidgetDescriptor is IExpressionWidgetDescriptor expressionWidgetDescriptor) {
                expressionWidgetDescriptor.SetValue(child, ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.Current_Field(value.Text, fieldParts));
            }
        }
        #region Properties' data manipulation

        public override string GetWidthDefaultValue(ICustomWidget widget) => string.Empty;

        #endregion
        #region Custom validations
        /// <summary>
        /// Besides the base checks, a Custom-mode dropdown with an empty Content placeholder yields
        /// a widget-without-content error under the widget's name.
        /// </summary>
        protected override void Validate(ICustomWidget obj, IValidationMessageCreator validationMessageCreator) {
            base.Validate(obj, validationMessageCreator);
            if (!ContentPlaceholder.Get(obj).Widgets.Any() && ((IDropdown)obj).DropdownMode == Enumerations.DropdownMode.Custom) {
                validationMessageCreator.CreateWidgetWithoutContentError(obj.Name);
            }
        }
        #endregion

        public override DropFeedback CanHandleDrop(UIDropParameters<IDataElement> dropParameters) {
            // Only the first dropped element is examined; anonymous structures, and fields reached
            // through them, are refused outright by IsStructure.
            var element = dropParameters.ObjectsToDrop.First();

            if (IsStructure(element))
                return null;

            // Accepted shapes are lists, structures, fields of a structure, and Binary Data, Image
            // or Text elements; any other kind, or an element without a type, is refused.
            if (element.Type == null ||
                (((element.Type?.TypeKind ?? TypeKind.Undefined) != TypeKind.List) &&
                 ((element.Type?.TypeKind ?? TypeKind.Undefined) != TypeKind.Structure) &&
                 element.Parent?.Type.TypeKind != TypeKind.Structure &&
                 !IsElementReference(element.Type))) {
                return null;
            }

            // A structure field must come from a structure that itself sits in a list, and a
            // structure must sit directly in a list. So an attribute of a list's record passes,
            // while an attribute of a standalone record is refused.
            if (element.Parent != null && element.Parent.Type.TypeKind == TypeKind.Structure)
                if (element.Parent.Parent == null || element.Parent.Parent.Type.TypeKind != TypeKind.List)
                    return null;

            if (element.Type.TypeKind == TypeKind.Structure)
                if (element.Parent == null || element.Parent.Type.TypeKind != TypeKind.List)
                    return null;

            var targetDropdownWidget = dropParameters.WidgetHandlingDrop;
            // These three flags together mean a fresh dropdown: no List, no Values and an empty
            // Content.
            var dropdownWidgetListIsEmpty = ListProperty.GetValue(targetDropdownWidget) == null;
            var dropdownWidgetValuesIsEmpty = ValuesProperty.GetValue(targetDropdownWidget) == null;
            var dropdownWidgetDontHaveContent = ContentPlaceholder.Get(targetDropdownWidget).Widgets.Count() == 0;

            // Fields of a structure are accepted only onto a fresh dropdown, because HandleDrop
            // then rebinds List and creates the child expression widget.
            if (element.Parent != null && element.Parent.Type != null && element.Parent.Type.TypeKind == TypeKind.Structure
                && !(dropdownWidgetListIsEmpty && dropdownWidgetValuesIsEmpty && dropdownWidgetDontHaveContent))
                return null;

            // Without a List only an Inside drop is offered, with the element's name as the
            // caption; once List is set the base decides.
            if (dropdownWidgetListIsEmpty) {
                if (dropParameters.Position != DropRelativePosition.Inside) {
                    return null;
                }

                return new DropFeedback(GetIcon(), element.Name);
            }
            return base.CanHandleDrop(dropParameters);
        }

        /// <summary>
        /// A null type is never a reference; only Binary Data, Image and Text kinds count.
        /// </summary>
        private bool IsElementReference(IType elementType) {
            if (elementType == null) {
                return false;
            }

            return elementType.TypeKind == TypeKind.BinaryData || elementType.TypeKind == TypeKind.Image || elementType.TypeKind == TypeKind.Text;
        }

        /// <summary>
        /// Binds List from the dropped element. A list binds directly, a structure binds its parent
        /// list, and a structure field on a fresh dropdown binds the grandparent list and shows the
        /// field through a child expression. Every other element goes to the query branch, which
        /// targets the structure referenced by the element's identifier type.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IDataElement> dropParameters) {
            IDataElement element = dropParameters.ObjectsToDrop.First();
            ICustomWidget customWidgetHandlingDrop = dropParameters.WidgetHandlingDrop;
            IDropdown widgetHandlingDrop = (IDropdown)customWidgetHandlingDrop;

            // The flags are read before any SetList, so they describe the dropdown as it was
            // before this drop.
            var dropdownWidgetListIsEmpty = widgetHandlingDrop.List == null;
            var dropdownWidgetValuesIsEmpty = widgetHandlingDrop.Values == null;
            var dropdownWidgetDontHaveContent = widgetHandlingDrop.Widgets.Any() == false;

            if (element.Type.TypeKind == TypeKind.List) { // IF DROPPED DATASOURCE IS LIST
                widgetHandlingDrop.SetList(element.GetExpressionText(widgetHandlingDrop));
            } else if (element.Type.TypeKind == TypeKind.Structure) { // IF DROPPED DATASOURCE IS A STRUCTURE
                widgetHandlingDrop.SetList(element.Parent.GetExpressionText(widgetHandlingDrop));
            } else if (!IsElementReference(element.Type) && element.Parent != null && element.Parent.Type.TypeKind == TypeKind.Structure && dropdownWidgetListIsEmpty && dropdownWidgetValuesIsEmpty && dropdownWidgetDontHaveContent) {
                widgetHandlingDrop.SetList(element.Parent.Parent.GetExpressionText(widgetHandlingDrop));
                CreateOrUpdateChildExpressionWidget(widgetHandlingDrop.List, widgetHandlingDrop, element.Parent.Name, element.Name);
            } else {
                var type = element.Type.GetIdentifierReferencedStructure();
                string listName = null;
                // TestCreateQuery reports the list name a query would get; the query is then
                // created, and List is set only if creation returns an object.
                if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TestCreateQuery(widgetHandlingDrop.Owner(), type, out listName, default(QueryById)))
                {
                    if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateQuery(widgetHandlingDrop.Owner(), type, default(QueryById)) != null)
                        widgetHandlingDrop.SetList(ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.List(listName, Array.Empty<string>()));
                }
                else
                    widgetHandlingDrop.SetList(ServiceStudio.PluginAPI.Model.UI.UIProviders.ExpressionsBuilder.List(listName, Array.Empty<string>()));
            }

            // Binary Data, Image and Text elements are also bound as the Variable, after List has
            // been set above.
            if (IsElementReference(element.Type)) {
                widgetHandlingDrop.SetVariable(element.GetExpressionText(widgetHandlingDrop, true));
            }

            // The feedback names the dropdown itself as the affected model object.
            return new DropFeedback(GetIcon(), "Dropped variable",
                                (IModelObject)widgetHandlingDrop, true, null, null);
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters) {
            // Only a single dropped structure type is considered; the shared logic runs with
            // testOnly set.
            if (dropParameters.ObjectsToDrop.Count() != 1)
                return null;
            return TryDragDropIStructureType(dropParameters, true);
        }
        public override DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters) {
            return TryDragDropIStructureType(dropParameters, false);
        }
        
        /// <summary>
        /// When List is bound, List and Values are cleared first so the new data replaces them. A
        /// multiple-row data source is then created for the dropped structure, and the data-element
        /// HandleDrop is rerun with the variable it produced. When FirstIfSingleOrDefault yields
        /// nothing or creation fails, the result is null, but the clearing has already happened.
        /// </summary>
        public DropFeedback SelectDataReplace(UIDropParameters<IStructureType> dropParameters, IEnumerable<IKey> fieldKeys = null) {
            var targetDropdownWidget = dropParameters.WidgetHandlingDrop;
            if (ListProperty.GetValue(targetDropdownWidget) != null) {
                ListProperty.SetValue(targetDropdownWidget, null);
                ValuesProperty.SetValue(targetDropdownWidget, null);
            }

            var structureDropped = dropParameters.ObjectsToDrop.FirstIfSingleOrDefault();

            if (structureDropped != null && ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, Enumerable.Empty<IWidgetDataSource>(),
                structureDropped, DataSourceMultiplicity.MultipleRows, false,
                out string errorMessage, out _, out IScreenDataElement variableNameCreated)) {
                var newUIDropParameters = DragDropHelper.CloneWithOverridingObjectsToDrop(dropParameters, new IScreenDataElement[] { variableNameCreated });
                return HandleDrop(newUIDropParameters);
            }
            return null;
        }

        /// <summary>
        /// The data-element variant delegates straight to HandleDrop; fieldKeys is not used.
        /// </summary>
        public DropFeedback SelectDataReplace(UIDropParameters<IDataElement> dropParameters, IEnumerable<IKey> fieldKeys = null) {
            return HandleDrop(dropParameters);
        }
        public bool ShouldSelectDataOnDrop(IWidgetDataSource widgetDataSource, ICustomizableDataSource customizableDataSource) {
            return false;
        }

        /// <summary>
        /// The base TryDragDropIStructureType is tried first, and DragDropIStructureType serves as
        /// the fallback only when it returns null. testOnly is passed unchanged to both.
        /// </summary>
        protected override DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly) {
            var feedback = base.TryDragDropIStructureType(dropParameters, testOnly);
            if (feedback != null)
                return feedback;
            return base.DragDropIStructureType(dropParameters, testOnly);
        }

        /// <summary>
        /// True for a structure type whose Identifier is null, or for a non-list element whose
        /// chain of structure parents reaches one. The walk stops at an element without a type, at
        /// a list element, or at a parent that is not a structure. Example: field F of anonymous
        /// structure S gives IsStructure(S), which is true.
        /// </summary>
        private bool IsStructure(IDataElement element) {
            if (element.Type == null)
                return false;
            if (element.Type.TypeKind == TypeKind.Structure) {
                if (element.Type is IStructureType structure && structure.Identifier == null)
                    return true;
            }
            if (element.Type.TypeKind != TypeKind.List && element.Parent != null) {
                if (element.Parent.Type.TypeKind == TypeKind.Structure) {
                    return IsStructure(element.Parent);
                }
            }
            return false;
        }
        #region Type inference
        public override IType TryGetTypeForProperty(ICustomObject obj, Property prop) {
            // Variable takes the type of the Values expression when Values is set; otherwise the
            // base inference applies.
            if (ReferenceEquals(VariableProperty, prop))
            {
                ServiceStudio.PluginAPI.Model.IExpression expression = ValuesProperty.GetValue(obj);
                if (expression != null)
                    return expression.Type;
            }

            return base.TryGetTypeForProperty(obj, prop);
        }
        #endregion
        public bool ShowHighlight() {
            return false;
        }

        #region Help
        public override String GetHelpUrl(ICustomObject obj) {
            return "30014";
        }

        /// <summary>
        /// DropdownMode and Labels share one help identifier, and every other property falls back
        /// to a common one.
        /// </summary>
        public override String GetHelpUrlForProperties(ICustomObject obj, string propertyName) {
            if (propertyName == DropdownModeProperty.Name || propertyName == LabelsProperty.Name) {
                return "30208";
            }
            return "30036";
        }
        #endregion
    }
}
