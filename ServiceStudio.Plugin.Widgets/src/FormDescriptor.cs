/*
 * Defines the Form widget: its properties, drop handling, generated child widgets and rendering
 * class. Dropping an entity or its attributes on a form goes through TryDragDropIStructureType or
 * HandleDrop into InnerHandleDrop, which creates one labelled container per displayable field and
 * moves them next to the drop target. Until a Source Record is set, the form records the dropped
 * types in two hidden type properties. GetSourceRecordExtraPredefinedValues uses these to offer
 * creating a matching query. Once a valid Source Record is assigned, OnSourceRecordPropertyUpdated
 * clears those types, so later drops add structures to the record's data source instead.
 */
using ServiceStudio.Model;
using ServiceStudio.Plugin.Widgets.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.Model.Plugins.UI;
using IImage=ServiceStudio.PluginAPI.Model.UI.Legacy.IImage;
using ImageType=ServiceStudio.PluginAPI.Model.UI.Legacy.ImageType;
using IInput=ServiceStudio.PluginAPI.Model.UI.Legacy.IInput;
using IContainer=ServiceStudio.PluginAPI.Model.UI.Legacy.IContainer;
using UpdateReason=ServiceStudio.PluginAPI.UpdateReason;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using Placeholder=ServiceStudio.PluginAPI.Descriptors.Placeholder;

namespace ServiceStudio.Plugin.Widgets {
	#region Form Descriptor

	[CustomObject("{2F4B8FF5-3FC8-4444-ABB8-BBC225CB711B}")]
	[CustomServiceStudioObject(DisplayName = "Form", Description = "Groups a set of input widgets sharing the same validation context.", Icon = "Form.ico", IsShownInTools = true, NameIsOptional = false, DefaultName = "Form")]
	internal sealed partial class FormDescriptor : LegacyCustomWidgetDescriptor<FormDescriptor> {
		/// <summary>
		/// Holds the type that later drops must keep: after each drop without a Source Record it is
		/// set to an anonymous type built from every structure dropped so far.
		/// </summary>
		internal static readonly TypeReferenceProperty TypesDroppedToFormProperty = new TypeReferenceProperty("TypesDroppedToForm", "", null, "");
		/// <summary>
		/// Set only by the first drop made while the form has no Source Record and no master type
		/// yet; it is the main type passed when a query is created for the form.
		/// </summary>
		internal static readonly TypeReferenceProperty MasterTypeDroppedToFormProperty = new TypeReferenceProperty("MasterTypeDroppedToForm", "", null, "");
		internal static readonly LegacyStyleProperty StyleProperty = new LegacyStyleProperty("Style", "Style Classes", "Form", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.");
		/// <summary>
		/// Default width for forms whose theme is not mobile, as returned by GetWidthDefaultValue.
		/// </summary>
		internal static readonly string DefaultWidth = "50%";
		/// <summary>
		/// Field types whose generated inputs get the narrow width in SetWidthBasedOnType.
		/// </summary>
		private static readonly TypeKind[] TypesWithSmallInputs = new TypeKind[] { TypeKind.LongInteger, TypeKind.Decimal, TypeKind.DateTime, TypeKind.Date, TypeKind.Time };

		/// <summary>
		/// Wires the predefined "New query" entries into the Source Record picker, and makes the
		/// Record runtime property depend on the accumulated dropped types instead of on Source
		/// Record.
		/// </summary>
		public FormDescriptor() {
			SourceRecordProperty.AddExtraPredefinedValuesHandler(GetSourceRecordExtraPredefinedValues);
			RecordRuntimeProperty.DependsOnPropertyOverride = TypesDroppedToFormProperty;
		}

		/// <summary>
		/// Yields the base properties unchanged, inserting Style right after Labels Position, then
		/// appends the two hidden type properties last.
		/// </summary>
		protected override IEnumerable<Property> GetPropertyDefinitions() {
			IEnumerable<Property> baseProperties = base.GetPropertyDefinitions();
			foreach (Property prop in baseProperties)
			{
				yield return prop;

				if (prop == LabelsPositionProperty)
					yield return StyleProperty;
			}
			yield return TypesDroppedToFormProperty;
			yield return MasterTypeDroppedToFormProperty;
		}
        /// <summary>
        /// This method will extract the fields of the structure that will be used to create the form widgets.
        /// </summary>
        /// <returns>The fields (<see cref="IStructureField"/>) to create the form widgets.</returns>
        IEnumerable<IStructureField> GetFieldsToDrop(IStructureType structure, IContentNode owner) {
			// When the helper finds a picture attribute for this structure and owner, the drop
			// creates only that picture.
			IStructureField picture = PictureCommands.TryGetPictureAttribute(structure, owner);
			if (picture != null)
				return picture.ToEnumerable();

			IEnumerable<IStructureField> fields =
				from f in structure.Fields
				where f.IsAppropriateToBeDisplayed(owner)
				select f;
			// Otherwise the picture field, if the structure has one and it may be dragged here, is
			// appended after the other displayable fields.
			picture = PictureCommands.GetPictureField(structure);
			if (picture != null && PictureCommands.CanDragPictureAttribute(picture, owner))
				fields = fields.Concat(picture.ToEnumerable());
			return fields;
		}

		/// <summary>
		/// Shared by entity and attribute drops. The fields must not be empty, because First throws
		/// on an empty sequence; the first field's structure is used for naming and for the data
		/// source.
		/// </summary>
		IEnumerable<IWidget> InnerHandleDrop(IForm form, IEnumerable<IStructureField> fields, IWidget realDropTarget,
			DropRelativePosition position, IContext context) {
			List<IWidget> newWidgets = new List<IWidget>();
            IStructureType structure = fields.First().ParentStructure;
			ICustomWidget formObj = (ICustomWidget)form;
			// Without a Source Record the form tracks the dropped types itself; with one, the
			// structure is added to the existing data source when it is missing and can be added.
			if (form.SourceRecord == null) {
				if (MasterTypeDroppedToFormProperty.GetValue(formObj) == null) {
					MasterTypeDroppedToFormProperty.SetValue(formObj, structure);
                    // Editability follows the first dropped structure: it is enabled only when
                    // that structure exposes create and change actions.
                    form.SetIsEditable(structure.ExposeCreateAndChangeActions);
                }
				IEnumerable<IType> currentTypes = fields.Select(f => f.ParentStructure).Distinct();
				// Merging the stored anonymous type's field types first keeps structures from
				// earlier drops, so dropping Customer and then Order yields one anonymous type
				// over both.
				if (TypesDroppedToFormProperty.GetValue(formObj) is IStructureType currentType && currentType.IsAnonymous) {
					// The current type is anonymous, so we need to keep the fields of the current type
					currentTypes = currentType.Fields.Select(f => f.Type).Concat(currentTypes).Distinct();
				}
				IType anonType = formObj.OwnerESpace.GetAnonymousType(currentTypes);
				TypesDroppedToFormProperty.SetValue(formObj, anonType);
			} else {
				IWidgetDataSource dataSource = DataSourceOperations.TryGetDataSource(form.SourceRecord);
				if (dataSource != null && !dataSource.Contains(structure) && dataSource.CanAdd(structure))
					dataSource.Add(structure);
			}
			// A form still carrying its default name is renamed after the dropped structure, the
			// pretty structure name followed by the default name.
			if (HasDefaultName(formObj))
				formObj.Name = structure.Name.ToPrettyName() + GetDefaultName();
			// Fields are filtered again against the form's owner, so attribute drops that bypassed
			// the test phase still skip fields that should not be displayed.
			foreach (IStructureField field in fields.Where(f => f.IsAppropriateToBeDisplayed(formObj.Owner))) {
				newWidgets.Add(CreateFormField(formObj, field, context));
			}
			// Moves the new containers next to the Content block that holds the drop target; the
			// flag is false only for a drop below the target.
			newWidgets.MoveWidgetsToTargetPosition(TryGetFormBlock(realDropTarget), position != DropRelativePosition.Below);
			return newWidgets;
		}

		/// <summary>
		/// Only a single structure is accepted; any other count gives no feedback, and
		/// TryDragDropIStructureType relies on this through Single.
		/// </summary>
		public override DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters) {
			if (dropParameters.ObjectsToDrop.Count() != 1)
				return null;
			return TryDragDropIStructureType(dropParameters, true);
		}


		public override DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters) {
			return TryDragDropIStructureType(dropParameters, false);
		}

		/// <summary>
		/// Base handling wins when it returns feedback. In test mode only the fields are checked;
		/// otherwise the inputs are created and the feedback points at the sole new widget, or at
		/// the form when several were made.
		/// </summary>
		protected override DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly) {
			DropFeedback feedback = base.TryDragDropIStructureType(dropParameters, testOnly);
			if (feedback != null)
				return feedback;

			IEnumerable<IStructureType> objectsToDrop = dropParameters.ObjectsToDrop;
			ICustomWidget formObj = dropParameters.WidgetHandlingDrop;
			var structure = dropParameters.ObjectsToDrop.Single();
			if (testOnly)
				return CanHandleDrop(GetFieldsToDrop(objectsToDrop.Single(), formObj.Owner), formObj);
			IEnumerable<IWidget> newWidgets = InnerHandleDrop((IForm)formObj, GetFieldsToDrop(structure, formObj.Owner), dropParameters.OriginalDropTargetWidget,
				dropParameters.Position, dropParameters.Context);
			return NewEntityDropFeedback(newWidgets.Count() == 1 ? newWidgets.Single() : formObj);
		}

        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters) {
			return CanHandleDrop(dropParameters.ObjectsToDrop, dropParameters.WidgetHandlingDrop);
        }

        /// <summary>
        /// Returns null when none of the fields can be displayed in the widget's owner, which
        /// rejects the drop.
        /// </summary>
        private DropFeedback CanHandleDrop(IEnumerable<IStructureField> fields, ICustomWidget widget) {
            IEnumerable<IStructureField> fieldsToAdd = fields.Where(f => f.IsAppropriateToBeDisplayed(widget.Owner));

            if (!fieldsToAdd.Any())
                return null;

            return NewAttributeDropFeedback(fieldsToAdd, widget.Owner);
        }

        /// <summary>
        /// Uses all dropped fields for the label, while InnerHandleDrop filters the ones it
        /// creates.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters) {
            ICustomWidget widget = dropParameters.WidgetHandlingDrop;
            IEnumerable<IStructureField> fields = dropParameters.ObjectsToDrop;
            var newWidgets = InnerHandleDrop((IForm)widget, fields, dropParameters.OriginalDropTargetWidget,
                dropParameters.Position, dropParameters.Context);
            return NewAttributeDropFeedback(fields, widget.Owner, newWidgets.Count() == 1 ? newWidgets.Single() : widget);
        }

        /// <summary>
        /// Feedback for dropping a whole entity; the optional widget is what the editor is given
        /// after the drop.
        /// </summary>
        private DropFeedback NewEntityDropFeedback(IWidget newWidget = null) {
			return new DropFeedback(GetIcon(), "Insert entity inputs", newWidget);
		}

		/// <summary>
		/// Label example: fields Name and Email give "Insert attribute inputs", Name alone gives
		/// "Insert Name input". A single picture field switches to the image icon and the label
		/// "Picture". Count zero reaches Single and throws, so callers pass at least one field.
		/// </summary>
		private DropFeedback NewAttributeDropFeedback(IEnumerable<IStructureField> fields, IContentNode owner, IWidget newWidget = null) {
            int count = fields.Count();
            string icon = GetIcon();
            string label = count > 1 ? "Insert attribute inputs" : "Insert " + fields.Single().Name + " input";

            IStructureField field = count == 1 ? fields.Single() : null;
            if (field != null && field.IsPictureField(owner)) {
				icon = GetImageResourceName("Image.ico");
				label = "Picture";
			}
            return new DropFeedback(icon, label, newWidget);
		}

		/// <summary>
		/// Walks up from the drop target to the nearest container placed directly in the form's
		/// Content placeholder; the as-cast yields null when no such ancestor exists.
		/// </summary>
		private IContainer TryGetFormBlock(IWidget realDroptarget) {
			return realDroptarget.FindAncestor(w =>
				w is IContainer && (w.GetParent() as IWidget)?.Name == ContentPlaceholder.Name) as IContainer;
		}

		
		/// <summary>
		/// Builds the picture field: a "Picture" label, an image bound to the database file, and a
		/// link for changing the picture.
		/// </summary>
		private void CreatePictureBasedOnField(ICustomWidget form, IWidgetWithChildren formBlock, IStructureField field, IContext context) {
			ICustomWidget label = formBlock.CreateWidget(CustomObjectDescriptor<LabelDescriptor>.Instance);
			// Label values are expressions, so the text is wrapped in quotes to make it a string
			// literal.
			LabelDescriptor.ValueProperty.SetValue(label, "\"Picture\"");
			IImage imageWidget = formBlock.CreateWidget<IImage>();
			PictureCommands.SetImageAsStructureDefaultPicture(imageWidget, field.ParentStructure);
			IExpression sourceRecord = SourceRecordProperty.GetValue(form);
			string queryName = PictureCommands.GetPictureFieldExprAndEnsureQueryRecordExists(field, form.Owner, sourceRecord, context);
			// A picture field can be inside a record, so we need to remove the field name from the source record path
			queryName = queryName.Substring(0, queryName.LastIndexOf('.'));
			string widgetIm = form.Name + ".Record." + queryName + ".";
			imageWidget.Type = ImageType.Database;
			imageWidget.Field = field;
			imageWidget.SetStructureIdentifier(widgetIm + "Id");
			imageWidget.SetFilename(widgetIm + "Filename");
			imageWidget.Style = "RecordPicture";
			PictureCommands.CreateChangePictureLink(form.Name, sourceRecord, field, form.Owner, imageWidget, context);
		}


		/// <summary>
		/// Builds one form field inside the form's Content placeholder: a container holding the
		/// field's label and its editor (a check box, a combo box for identifiers or an input), or
		/// the picture with its change link for picture fields. The container is returned, so that
		/// the caller can move it next to the drop target.
		/// </summary>
		private IWidget CreateFormField(ICustomWidget form, IStructureField field, IContext context) {
			// Every field gets its own container in the Content placeholder, which is what
			// InnerHandleDrop later moves.
			IContainer formBlock = ContentPlaceholder.Get(form).CreateWidget<IContainer>();
			if (field.IsPictureField(form.Owner)) {
				CreatePictureBasedOnField(form, formBlock, field, context);
				return formBlock;
			}
			ICustomWidget label = formBlock.CreateWidget(CustomObjectDescriptor<LabelDescriptor>.Instance);
			LabelDescriptor.ValueProperty.SetValue(label, "\"" + field.Label + "\"");
			SetLabelWidth(label);
			IGenericInput editor;
			// Example: form Form1 and field Name of Customer give "Form1.Record.Customer.Name"
			// when the Source Record needs structure names, else "Form1.Record.Name".
			string variable = form.Name + ".Record." + (form.NeedsStructureNameInExpressions(SourceRecordProperty) ? field.ParentStructure.Name + "." : "") + field.Name;
			if (field.Type?.TypeKind == TypeKind.Boolean) {
				ICheckBox checkBox = field.CreateCheckBoxFor(formBlock);
				checkBox.SetVariable(variable);
				editor = checkBox;
			} else if (field.Type != null && field.Type.TypeKind.IsIdentifier() && field.TryCreateComboBoxFor(() => formBlock) is IComboBox comboBox) {
				comboBox.SetVariable(variable);
				editor = comboBox;
			} else {
				IInput input = CreateInputFor(field, formBlock);
				input.SetVariable(variable);
				editor = input;
			}
			// Naming the editor Structure.Field, such as "Customer.Name", ties it to its source
			// attribute, and the label then targets it.
			editor.Name = field.ParentStructure.Name + "." + field.Name;
			LabelDescriptor.TargetWidgetProperty.SetValue(label, editor);
			return formBlock;
		}

		/// <summary>
		/// Numbers, dates and times get a narrow input; the other types keep the input's default width.
		/// </summary>
		private static void SetWidthBasedOnType(IInput input, IStructureField field) {
			// A field with no type keeps the default width.
			if (field.Type != null && TypesWithSmallInputs.Contains(field.Type.TypeKind))
				input.Width = "4 col"; // chosen: the tree holds no value for this
		}

		private static IInput CreateInputFor(IStructureField field, IWidgetWithChildren parent) {
			IInput input = field.CreateInputFor(parent);

			// Text attributes with 500 or more characters will take two rows
			if (field.Type?.TypeKind == TypeKind.Text && field.Length is int length1 && length1 >= 500) {
				input.Height = 2;
			}

			// Width is applied after height so that every input, including tall text inputs, goes
			// through the type check.
			SetWidthBasedOnType(input, field);
			return input;
		}

		/// <summary>
		/// Labels get 2 columns on the desktop grid and 4 on the phone grid; other grid types keep
		/// the label's width. The cast assumes the concrete web widget class.
		/// </summary>
		private static void SetLabelWidth(ICustomWidget label) {
			switch (label.Owner.GridType) {
				case GridType.Desktop:
					((ServiceStudio.Model.WebWidgets.CustomWidget)label).Width = "2 col";
					break;
				case GridType.Phone:
					((ServiceStudio.Model.WebWidgets.CustomWidget)label).Width = "4 col";
					break;
			}
		}

        /// <summary>
        /// A mobile theme fills the parent; no theme or a non-mobile theme falls back to
        /// DefaultWidth.
        /// </summary>
        public override string GetWidthDefaultValue(ICustomWidget widget) {
			ITheme theme = widget.Owner.ThemeBeingUsed;
			if (theme is { IsMobile: true }) {
				return "(fill parent)";
			}
			return DefaultWidth;
		}

        /// <summary>
        /// Offers a "New query" entry only while a master type is recorded and the Source Record is
        /// still empty.
        /// </summary>
        private IEnumerable<Property<IExpression>.PredefinedValue> GetSourceRecordExtraPredefinedValues(ICustomObject obj) {
            IType masterType = MasterTypeDroppedToFormProperty.GetValue(obj);
            if (masterType != null && SourceRecordProperty.GetValue(obj) == null) {
                IType types = TypesDroppedToFormProperty.GetValue(obj);
                ICustomWidget widget = (ICustomWidget)obj;
                // The record name can change in the intervening period before the user selects the query,
                // so we always calculate the query's name on demand.
                if (DataSourceOperations.TestCreateQuery(widget.Owner, widget, masterType, types, out string name, out string typeName, out var icon, QueryById.No)) {
                    // Example: type name Customer and query name GetCustomers give "New Customer
                    // 'GetCustomers'", used as both name and description.
                    name = "New " + typeName + " '" + name + "'";
                    yield return new Property<IExpression>.PredefinedValue(
                        context => {
                            // The query is created only when the entry is chosen, and only a
                            // successful creation sets the Source Record.
                            if (DataSourceOperations.TryCreateQuery(widget.Owner, widget, masterType, types, context, out string queryName, QueryById.No))
                                SetSourceRecord(widget, queryName);
                        },
                        name,
                        name,
                        null,
						icon);
                }
            }
        }

        private void SetSourceRecord(ICustomWidget obj, string queryName) {
            // Binds to the current row of the query's list; setting it passes through
            // OnPropertyUpdate, which clears the tracked drop types.
            SourceRecordProperty.SetValue(obj, queryName + ".List.Current");
        }

        /// <summary>
        /// Returns the same fixed help reference for every form.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj) {
            return "17193";
        }

        /// <summary>
        /// Returns one fixed help reference for all properties, ignoring the property name.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName) {
            return "17194";
        }

        /// <summary>
        /// Sealed list of the core properties, in the order given here; GetPropertyDefinitions adds
        /// Style and the hidden types around the base list.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return SourceRecordProperty;
            yield return WidthProperty;
            yield return MarginLeftProperty;
            yield return MarginTopProperty;
            yield return LabelsPositionProperty;
            yield return IsEditableProperty;
        }

        /// <summary>
        /// Changes made before the object is initialized are ignored; among the listed properties
        /// only Source Record leads to further work.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            if (!obj.IsInitialized)
                return;
            var widget = (IForm)obj;
            switch(property.Name) {
                case "SourceRecord": {
                        OnSourceRecordPropertyUpdated(widget, (BridaNia.Model.IExpression) value, reason);
                    }
                    break;

                case "Width":
                case "MarginLeft":
                case "MarginTop":
                case "LabelsPosition":
                case "IsEditable":
                    break;
            }
        }

        /// <summary>
        /// Each listed property ends in a break, so this override adds no validation messages.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            var widget = (IForm)obj;
            switch(property.Name) {
                case "SourceRecord":
                case "Width":
                case "MarginLeft":
                case "MarginTop":
                case "LabelsPosition":
                case "IsEditable": {
                    break;
                }
            }
        }

        private void OnSourceRecordPropertyUpdated(IForm obj, BridaNia.Model.IExpression value, UpdateReason reason) {
            // Loading a saved form keeps the stored drop types untouched.
            if (reason == UpdateReason.FromDeserialization)
                return;
            // Only a valid Source Record clears the tracked types; an invalid or null one leaves
            // them, so the query offer stays available.
            if (value != null && value.IsValid()) {
                MasterTypeDroppedToFormProperty.SetValue((ICustomObject)obj, null);
                TypesDroppedToFormProperty.SetValue((ICustomObject)obj, null);
            }
        }


        // This property represents the record so that it's possible to know the fields that are being used in a form
        public static readonly RecordProperty SourceRecordProperty = new RecordProperty("SourceRecord", "Source Record", "Specifies a record with the data to populate the widget.");
		/// <summary>
		/// Width, MarginLeft and MarginTop are built-in properties; the form's width default is
		/// computed by GetWidthDefaultValue.
		/// </summary>
		public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "");
		public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "");
		public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "");
        public static readonly EnumProperty<LabelsPosition> LabelsPositionProperty = new EnumProperty<LabelsPosition>("LabelsPosition", "Labels Position", LabelsPosition.Top, "Position of the labels relative to the inputs of the form.");
        /// <summary>
        /// Editability of the form, default true; InnerHandleDrop sets it from the first dropped
        /// structure when there is no Source Record.
        /// </summary>
        public static readonly ExpressionProperty<bool> IsEditableProperty = new ExpressionProperty<bool>("IsEditable", "Enabled", PropertyType.Boolean, "Boolean literal or expression that defines if the widget is editable.", true, true);

        /// <summary>
        /// The record runtime property is declared as depending on Source Record, but the
        /// constructor redirects that dependency to the dropped types.
        /// </summary>
        internal static readonly RuntimeProperty RecordRuntimeProperty = new RuntimeProperty("Record", "Record displayed by the widget.", true, TypeKind.Record, SourceRecordProperty);
        internal static readonly RuntimeProperty ValidRuntimeProperty = new RuntimeProperty("Valid", "True when all the inputs of the form hold valid values.", true, TypeKind.Boolean);

        /// <summary>
        /// Exposes the displayed record and the form's Valid flag to expressions.
        /// </summary>
        public override IEnumerable<RuntimeProperty> RuntimeProperties {
            get {
                yield return RecordRuntimeProperty;
                yield return ValidRuntimeProperty;
            }
        }

        public override IEnumerable<Event> Events {
            get {
                return base.Events;
            }
        }

        // ---------- Validation flags ----------
        public override bool HasValidationProperties => false;
        public override bool IsValidationAggregator => false;

        /// <summary>
        /// The single placeholder that holds the generated field containers; TryGetFormBlock
        /// matches containers by its name.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("Content");
        public override IEnumerable<Placeholder> Placeholders {
            get {
                yield return ContentPlaceholder;
            }
        }

        /// <summary>
        /// Source Record is the property selected by default for this widget.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj) {
            return "SourceRecord";
        }

        protected override IWidgetRenderingDefinition CreateRenderingDefinition() {
            return new LegacyRenderingDefinition(this);
        }

        private string GetHelpUrl(IForm obj) {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IForm obj, string propertyName) {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        private class LegacyRenderingDefinition : AbstractLegacyRenderingDefinition<IFormSignature> {
            protected override IDictionary<string, object> CustomizeProperties(IFormSignature widget) {
                var properties = base.CustomizeProperties(widget);
                // Joining one string yields that class itself, so className is "form-left",
                // "form-right", "form-top" or empty.
                properties["className"] = string.Join(" ", GetLabelAlignmentCssClass((ICustomWidget)widget));
                return properties;
            }

            private static string GetLabelAlignmentCssClass(ICustomWidget widget) {
                LabelsPosition labelsPosition = LabelsPositionProperty.GetValue(widget);
                switch (labelsPosition) {
                    case LabelsPosition.Left:
                        return "form-left";
                    case LabelsPosition.Right:
                        return "form-right";
                    case LabelsPosition.Top:
                        return "form-top";
                    // Any other position value produces an empty class name.
                    default:
                        return "";
                }
            }

            public LegacyRenderingDefinition(FormDescriptor owner) : base(owner) { }
        }

        /// <summary>
        /// Ties the descriptor to the form interface and its concrete model class.
        /// </summary>
        public override Type ConcreteInterfaceType { get { return typeof(IForm); } }
        public override Type ConcreteClassType { get { return typeof(Form); } }

        /// <summary>
        /// The eSpace tree tab is taken from the model's form kind.
        /// </summary>
        public override string GetESpaceTab() {
            return Form.Kind.Instance.ESpaceTreeTab;
        }
    }
#endregion
}
