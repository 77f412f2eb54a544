/*
 * Defines a Form widget for the screen designer: a container with one content placeholder, four
 * editable layout properties and a boolean runtime property named Valid. Most of the logic handles
 * drag and drop. Dropping a screen data element builds one row per displayable field, each holding
 * a label and a matching input widget; an empty form also gets a container holding a button.
 * Dropping a structure or a structure field first creates or updates a single-row data source,
 * then calls the data-element HandleDrop again with the resulting element. Forms cannot be nested,
 * and validation warns when the content placeholder is empty.
 */
namespace ServiceStudio.Plugin.NRWidgets;

using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.UI;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;

[CustomObject("{ce9ba7a0-fcb0-b1f8-293c-5f708b6f8a99}")]
[CustomServiceStudioObject(DisplayName = "Form", Description = "Specifies a collection of user inputs that share the same validation context.", Icon = "Form.ico", IsShownInTools = true, NameIsOptional = false, DefaultName = "Form")]
sealed class FormDescriptor : CustomWidgetDescriptor<FormDescriptor>, IFormWidgetDescriptor, IWidgetWithChildrenDescriptor {

    /// <summary>
    /// The only entry returned by RuntimeProperties, so it is the one value other logic can read
    /// from a form at runtime.
    /// </summary>
    internal static readonly RuntimeProperty ValidRuntimeProperty = new RuntimeProperty("Valid", "", false, BridaNia.Model.Plugins.TypeKind.Boolean);
    //Placeholders
    internal static readonly Placeholder ContentPlaceholder
        = new Placeholder("content", "");
    //Properties
    /// <summary>
    /// Width of the Form (string, editable)
    /// </summary>
    public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "");

    /// <summary>
    /// Distance between the form and the element above it. (string, editable)
    /// </summary>
    public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "");

    /// <summary>
    /// Distance between the form and the element to its left. (string, editable)
    /// </summary>
    public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "");

    /// <summary>
    /// The style classes applied to the form. (string, editable)
    /// </summary>
    public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "\"form card\"", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "");

    public FormDescriptor() {
        // Registers this instance under IFormWidgetDescriptor, so WidgetFactory lookups by that
        // interface resolve to this descriptor.
        WidgetFactory.RegisterImplementation<IFormWidgetDescriptor>(this);
    }
    public override string GetWidthDefaultValue(ICustomWidget widget) {
        return "(fill parent)";
    }

    /// <summary>
    /// Base checks run first. An empty content placeholder then adds a warning, not an error, that
    /// carries the form's name.
    /// </summary>
    protected override void Validate(ICustomWidget obj, IValidationMessageCreator validationMessageCreator) {
        base.Validate(obj, validationMessageCreator);

        var content = ContentPlaceholder.Get(obj);
        if (!content.Widgets.Any()) {
            validationMessageCreator.CreateWidgetWithoutContentWarning(obj.Name);
        }
    }
    /// <summary>
    /// ObjectsToDrop.Single() throws unless exactly one element is dropped. Untyped and auto-number
    /// elements are refused. For a typed element named Email whose mapped descriptor displays as
    /// Input, the feedback text is "Create Email Input".
    /// </summary>
    public override DropFeedback? CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters) {
        var dataElement = dropParameters.ObjectsToDrop.Single();

        if (dataElement.Type == null || dataElement.IsAutoNumber)
            return null;

        var widgetDescriptor = WidgetFactory.GetWidgetDescriptorForType(dataElement.Type.TypeKind, dropParameters.ContentNode);
        return widgetDescriptor != null ? new DropFeedback(widgetDescriptor.GetIcon(), "Create " + dataElement.Name + " " + widgetDescriptor.GetDisplayName()) : null;
    }
    /// <summary>
    /// Adds two rules to the base rules: a form may not sit inside another form, or inside any
    /// interactive widget.
    /// </summary>
    public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor) {
        return base.IsAllowedIn(descriptor)
            && descriptor is not FormDescriptor
            && descriptor is not IInteractiveWidgetDescriptor;
    }
    /// <summary>
    /// Applies the same ban from the parent side: a form refuses another form as a direct child.
    /// The check compares against the shared descriptor instance.
    /// </summary>
    public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget) {
        return base.AllowsChild(customWidgetDescriptor, originalTarget)
                   && customWidgetDescriptor != CustomObjectDescriptor<FormDescriptor>.Instance;
    }
    /// <summary>
    /// Returns null when nothing is dropped or the handling widget has no placeholder. Otherwise it
    /// inserts one row per displayable field at the computed index and returns feedback that
    /// selects the new content.
    /// </summary>
    public override DropFeedback? HandleDrop(UIDropParameters<IScreenDataElement> dropParameters) {
        var fieldToDrop = dropParameters?.ObjectsToDrop.FirstOrDefault();
        var placeholderTarget = dropParameters?.WidgetHandlingDrop.Placeholders.FirstOrDefault();
        if (fieldToDrop == null || placeholderTarget == null)
            return null;

        // Read before any rows are created, because the inserted rows would make the placeholder
        // non-empty.
        var emptyForm = !placeholderTarget.Widgets.Any();
        // A drop straight onto the placeholder uses the drop position. A drop onto a nested widget
        // puts the rows right after the top-level row that contains it. For example, dropping onto
        // a label inside the row at index 2 inserts at index 3.
        var indexInParent = DragDropHelper.GetRealDropTarget(dropParameters!) == placeholderTarget
            ? DragDropHelper.GetDropIndexInParent(dropParameters)
            : GetFormRowIndex(dropParameters.OriginalDropTargetWidget, placeholderTarget) + 1;
        var fields = fieldToDrop.GetAllFieldsInOrder().Where(f => f.IsAppropriateToBeDisplayed());

        IList<ICustomWidget> rows = new List<ICustomWidget>();
        // Every row goes in at the same index, so fields are walked in reverse to keep their
        // order. With fields A, B, C at index 3, C goes in first, then B pushes C down, then A
        // pushes both: the result is A, B, C.
        foreach (IScreenDataElement field in fields.Reverse())
        {
            // Fields whose type references an internal entity get no row.
            if (!ServiceStudio.PluginAPI.Model.UI.ModelExtensions.isInternalEntity(field.Type?.GetIdentifierReferencedStructure()))
            {
                rows.Add(CreateRowToEditElement(placeholderTarget, field, (int)indexInParent, dropParameters.Context, dropParameters.ContentNode));
            }
        }
        // The button holder is added only on the first drop into an empty form, and only if at
        // least one row was actually created.
        if (rows.Any() & emptyForm)
        {
            var defaultButtonHolder = WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(placeholderTarget);
            WidgetFactory.CreateWidget<IButtonWidgetDescriptor>(defaultButtonHolder.Placeholders.Single());
        }

        // We are going to test the real descriptor to add correct icon and name for Form. Example: "Create [CreateRecord] Create Button"
        var widgetDescriptor = WidgetFactory.GetWidgetDescriptorForType(fieldToDrop.Type.TypeKind, dropParameters.ContentNode);
        var icon = widgetDescriptor.GetIcon();
        var friendlyName = "Create " + fieldToDrop.Name + " " + widgetDescriptor.GetDisplayName();

        // With a single row, the feedback targets that row; with several rows, it targets the
        // form's parent.
        var feedbackParent = rows.Count == 1 ? (IModelObject)rows.Single() : (IModelObject)placeholderTarget.GetParent();
        var showChildrenWhenSelect = true;
        int? feedbackIndexInParent = null;
        int? feedbackMinLengthOfName = null;

        return new DropFeedback(icon, friendlyName, feedbackParent, showChildrenWhenSelect, feedbackIndexInParent, feedbackMinLengthOfName);
    }

    /// <summary>
    /// Gives code elsewhere in the assembly access to the protected GetDataSources.
    /// </summary>
    [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
    internal IEnumerable<IWidgetDataSource> TestDataSources(ICustomWidget widget) => GetDataSources(widget);
    /// <summary>
    /// Collects writable data sources found anywhere under the widget, with duplicates removed.
    /// </summary>
    protected override IEnumerable<IWidgetDataSource> GetDataSources(ICustomWidget widget)
    {
        return Form.RecursivelyGetWritableDataSources(widget).Distinct();
    }

    /// <summary>
    /// Both structure-type entry points share one method; testOnly separates previewing the drop
    /// from performing it.
    /// </summary>
    public override DropFeedback? CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        => TryDragDropIStructureType(dropParameters, true);
    public override DropFeedback? HandleDrop(UIDropParameters<IStructureType> dropParameters)
        => TryDragDropIStructureType(dropParameters, false);
    /// <summary>
    /// A non-null base result wins. Otherwise the form's replaceable data source, if it has one, is
    /// passed as the candidate to create or update as single-row. A real drop then re-enters
    /// HandleDrop with the resulting data element, so the rows are built.
    /// </summary>
    protected override DropFeedback? TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly) {
        var baseResult = base.TryDragDropIStructureType(dropParameters, testOnly);
        if (baseResult != null)
            return baseResult;

        var formDataSource = (dropParameters.WidgetHandlingDrop as IWidgetWithReplaceableDataDescriptor)?.DataSource;

        var structureToDrop = dropParameters.ObjectsToDrop.Single();
        var success = DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, formDataSource.ToEnumerable(), structureToDrop, DataSourceMultiplicity.SingleRow, testOnly, out var message, out var createdNewDataSource, out var newDataElement);
        if (testOnly) {
            return success ? new DropFeedback(GetIcon(), message) : null;
        }
        if (success) {
            var newDropParameters = dropParameters.CloneWithOverridingObjectsToDrop(newDataElement.ToEnumerable());
            return HandleDrop(newDropParameters);
        }
        return null;
    }
    public override DropFeedback? CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
    {
        // Count() walks the whole sequence; any count other than one gives no feedback.
        if (dropParameters.ObjectsToDrop.Count() != 1)
            return null;     // dropping multiple fields is not supported, drop them one by one

        // The candidates are every writable data source under the form widget, so a field can
        // extend a source already used by nested widgets.
        var success = DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, GetDataSources(dropParameters.WidgetHandlingDrop), dropParameters.ObjectsToDrop.Single(), DataSourceMultiplicity.SingleRow, testOnly: true, out var message, out _, out _);
        return success ? new DropFeedback(GetIcon(), message) : null;
    }
    public override DropFeedback? HandleDrop(UIDropParameters<IStructureField> dropParameters)
    {

        // Single() throws unless exactly one field is dropped; this method does no count check of
        // its own.
        var success = DataSourceOperations.TryCreateOrUpdateDataSource(dropParameters.ContentNode, GetDataSources(dropParameters.WidgetHandlingDrop), dropParameters.ObjectsToDrop.Single(), DataSourceMultiplicity.SingleRow, testOnly: false, out var _, out _, out var newDataElement);
        if (success)
        {
            var newDropParameters = dropParameters.CloneWithOverridingObjectsToDrop(newDataElement!.ToEnumerable());
            return HandleDrop(newDropParameters);
        }
        return null;
    }
    /// <summary>
    /// Climbs parents from the widget until the next parent is the form placeholder, then returns
    /// the position of the last widget visited. That widget is the top-level row containing the
    /// drop target.
    /// </summary>
    private int GetFormRowIndex(IWidget widget, IPlaceholderWidget formPlaceholder) {
        IWidget? parentWidget = widget;
        do {
            widget = parentWidget;
            parentWidget = ((IModelObject)widget).GetParent() as IWidget;
            if (parentWidget == null) {
                // Reached when the parent chain ends before it meets the placeholder.
                throw new System.InvalidOperationException("Cannot reach this point, the widget should be inside a form.");
            }
        } while (parentWidget != formPlaceholder);
        return widget.GetIndexInParent();
    }

    /// <summary>
    /// Builds a container at the given index holding a label with the field's text. When the
    /// field's type kind maps to an input descriptor, it also adds that input, points the label at
    /// it, and binds the field through the descriptor's own HandleDrop.
    /// </summary>
    private ICustomWidget CreateRowToEditElement(IObjectWithWidgets placeholder, IScreenDataElement fieldToDrop, int indexInParent, IContext context, IContentNode contentNode) {
        ICustomWidget row = WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(placeholder, indexInParent);

        //Spacing between the form fields
        if (row.Owner.GridType != GridType.Panels && indexInParent > 0) {
            row.MarginTop = "10px";
        }

        var rowPlaceholder = row.Placeholders.Single();
        var fieldLabel = WidgetFactory.CreateWidget<ILabelWidgetDescriptor>(rowPlaceholder, out var labelDescriptor);
        labelDescriptor.SetText(fieldLabel, fieldToDrop.Label);

        var editElement = WidgetFactory.GetWidgetDescriptorForType(fieldToDrop.Type.TypeKind, contentNode);
        if (editElement != null) {
            var editElementWidget = WidgetFactory.CreateWidgetForType(rowPlaceholder, fieldToDrop.Type.TypeKind, contentNode);

            LabelDescriptor.TargetWidgetProperty.SetValue(fieldLabel, editElementWidget);

            // A nested drop of the field Inside the row placeholder, targeting the new input
            // widget, so the input descriptor sets up its own binding.
            var newDropParameters = new UIDropParameters<IScreenDataElement>(editElementWidget.Owner, editElementWidget, new[] { fieldToDrop }, rowPlaceholder, DropRelativePosition.Inside, context, null);

            editElement.HandleDrop(newDropParameters);

            // Aggressively, any upload in a Form is expected to support an image - allowing any file type instead of just image is more
            // future-proof in the event where a file is uploaded into a container, and then, that container is deleted for one
            // or another reason.
            if (editElement is IUploadWidgetDescriptor uploadDescriptor && !fieldToDrop.Name.IsImageAttributeName()) {
                uploadDescriptor.SetAcceptAny(editElementWidget);
            }
        }
        return row;
    }

    private string? GetHelpUrl(IForm obj) {
        return GetHelpUrl((ICustomObject)obj);
    }

    public override string? GetHelpUrl(ICustomObject obj) {
        return "30010";// "Forms_CW_28i_OS"
    }

    private string? GetHelpUrlForProperties(IForm obj, string propertyName) =>
        GetHelpUrlForProperties((ICustomObject)obj, propertyName);

    public override string? GetHelpUrlForProperties(ICustomObject obj, string propertyName) {
        return "30032";//"Forms_Properties_CW_28i_OS"
    }

    /// <summary>
    /// Yields the four editable properties declared at the top of the class.
    /// </summary>
    protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
        yield return WidthProperty;
        yield return MarginTopProperty;
        yield return MarginLeftProperty;
        yield return StyleProperty;
	}

    public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object? value, UpdateReason reason) {
        if (!obj.IsInitialized) {
            return;
        }
        var form = (IForm)obj;
        switch (property.Name) {

            case "MarginTop":
            case "MarginLeft":
            case "Width":
            case "Style":

                return;
        }
    }

    public sealed override void ValidateProperty(ICustomObject obj, Property property, object? value, IValidationMessageCreator validationMessageCreator) {
        var form = (IForm)obj;
        var propertyName = property.Name;

        switch (propertyName) {
            case "Width":
            case "MarginTop":
            case "MarginLeft":
            case "Style":
                return;
        }
    }

    public override IEnumerable<RuntimeProperty> RuntimeProperties {
        get { yield return ValidRuntimeProperty; }
    }
    public override IEnumerable<Event> Events => base.Events;

    public override bool HasValidationProperties => false; //Backwards compatibility (BridaNia 11.0.3.18608 and 11.1.0.969)
    public override bool IsValidationAggregator => true; //Backwards compatibility (BridaNia 11.0.3.18608 and 11.1.0.969)

    /// <summary>
    /// A form exposes exactly one placeholder, the content placeholder that holds its rows.
    /// </summary>
    public override IEnumerable<Placeholder> Placeholders {
        get { yield return ContentPlaceholder; }
    }

    protected override IWidgetRenderingDefinition CreateRenderingDefinition() {
        return new RenderingDefinition(this);
    }

    /// <summary>
    /// Adds nothing beyond the base definition; rendering is driven entirely by the IFormSignature
    /// type argument.
    /// </summary>
    private class RenderingDefinition : AbstractRenderingDefinition<IFormSignature> {
        public RenderingDefinition(FormDescriptor owner) : base(owner) {
        }
    }

    /// <summary>
    /// The model interface and class that back widgets of this descriptor, used together with
    /// ConcreteClassType below.
    /// </summary>
    public override System.Type ConcreteInterfaceType {
        get { return typeof(IForm); }
    }

    public override System.Type ConcreteClassType {
        get { return typeof(Form); }
    }

    /// <summary>
    /// Takes its eSpace tree tab from the Form kind, not from a value of its own.
    /// </summary>
    public override string GetESpaceTab() {
        return Form.Kind.Instance.ESpaceTreeTab;
    }
}
