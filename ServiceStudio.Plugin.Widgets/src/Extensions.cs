using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using IInput = ServiceStudio.PluginAPI.Model.UI.Legacy.IInput;
using InputType = ServiceStudio.PluginAPI.Model.UI.Legacy.InputType;

namespace ServiceStudio.Plugin.Widgets
{
	static partial class Extensions
	{
		/// <summary>
		/// Walks the extended entities in reverse, so the first level that has a usable text field
		/// supplies the label; empty when no level has one.
		/// </summary>
		static IStructureField GetStructureLabelField(this IStructureType structure)
			=> structure
				.GetSelfAndAllExtendedEntities()
				.Reverse()
				.Select(struc => struc.GetLabelOrFirstSmallTextField())
				.Where(field => field != null)
				.FirstOrDefault();

		/// <summary>
		/// Only text fields other than the identifier with a declared length under 500 count; a
		/// field called "Name" in any case is preferred, otherwise the first such field in
		/// declaration order.
		/// </summary>
		static IStructureField GetLabelOrFirstSmallTextField(this IStructureType structure)
		{
			var structureFields = structure
				.Fields
				.Where(field => field.Type != null && field.Type.TypeKind == TypeKind.Text && field != structure.Identifier)
				.Select(field => new {field, length = field.Length})
				.Where(c => c.length.HasValue && c.length.Value < 500)
				.Select(c => c.field);

			return structureFields.FirstOrDefault(field => EqualsIgnoreCase(field.Name, "Name"))
				?? structureFields.FirstOrDefault();
		}

		/// <summary>
		/// A null counts as empty, so two nulls, or a null and an empty string, compare equal.
		/// </summary>
		static bool EqualsIgnoreCase(string str, string other) =>
			(str ?? string.Empty).Equals(other ?? string.Empty, StringComparison.OrdinalIgnoreCase);

		public static bool IsEmpty(this string str) => string.IsNullOrEmpty(str);

		public static bool IsIdentifier(this TypeKind typeKind)
			=> typeKind == TypeKind.Geography
			   || typeKind == TypeKind.GeographyCollection
			   || typeKind == TypeKind.GeographyPoint;

		/// <summary>
		/// Types not listed, such as dates or text, fall back to a plain text input.
		/// </summary>
		public static InputType FieldTypeToInputType(this TypeKind typekind)
		{
			switch (typekind) {
				case TypeKind.Integer:
				case TypeKind.Decimal:
					return InputType.Number;
				case TypeKind.Boolean:
					return InputType.Checkbox;
				default:
					return InputType.Text;
			}
		}

		public static ICheckBox CreateCheckBoxFor(this IStructureField field, IWidgetWithChildren parent)
		{
			var checkBox = parent.CreateWidget<ICheckBox>();
			// Only a mobile theme changes the style; a missing owner or theme keeps the default
			// checkbox.
			if (parent.Owner?.ThemeBeingUsed is { IsMobile: true })
            {
                checkBox.Style = "Toggle";
            }

            return checkBox;
		}

		/// <summary>
		/// The parent is taken through a delegate, so no widget is created when the referenced
		/// structure or its label field is missing; callers must handle null.
		/// </summary>
		public static IComboBox TryCreateComboBoxFor(this IStructureField identifierField, Func<IWidgetWithChildren> getParent)
		{
			var referencedStructure = identifierField.Type.GetIdentifierReferencedStructure();
			if (referencedStructure == null)
			{
				return null;
			}

			var structureLabelField = GetStructureLabelField(referencedStructure);
			if (structureLabelField == null)
			{
				return null;
			}

			var comboBox = getParent().CreateWidget<IComboBox>();
			comboBox.SetSourceRecord(structureLabelField.ParentStructure);
			comboBox.SetSourceField(structureLabelField);
			comboBox.SetMandatory(identifierField.IsMandatory);
			// Adds a "-" entry with value "0" so the dropdown can show no selection.
			comboBox.AddSpecialValue("-", "0");
			return comboBox;
		}

		// This method checks if the given expression returns an ad-hoc type, in which case the expression
		// must be exposed to the controller as well (since it must be composed by all of its properties).
		public static bool NeedsStructureNameInExpressions(this ICustomWidget widget, Property<IExpression> sourceExpression)
		{
			// We only care about structures and lists of structures, ignore all else:
			var expression = sourceExpression.GetValue(widget);
			if (expression == null || expression.Type == null || expression.Type.TypeKind == TypeKind.NullType)
			{
				// This expression will be empty for newly added properties, therefore identify expressions which are already
				// user-configured as adhoc based on their type instead: ad-hoc expressions are both Structures and anonymous:
				return true;
			}
			if (expression.Type.TypeKind == TypeKind.List)
			{
				if (expression.Type.ListElementType == null || expression.Type.ListElementType.TypeKind == TypeKind.NullType)
				{
					// This check is needed because the old logic would sometimes return the type of the list-element,
					// and other times return the type of the list itself. However, in the latter case, we could get a list of nulls...
					// You may ask: Can you have a list of NULLs? Actually, yes, and you can't compare against NULL directly either!
					return true;
				}
				else
				{
					// lists are structures if they are of a structural type, and they are anonymous if their element type is anonymous
					return expression.Type.ListElementType is IStructureType listElementType && listElementType.IsAnonymous;
				}
			}
			else
			{
				// if it is a Structure, not a list, we simply return an empty structure list if the structure is anonymous.
				return expression.Type is IStructureType type && type.IsAnonymous;
			}
		}

		/// <summary>
		/// The input accepts at most the field's declared length; a field without one leaves the
		/// input unlimited.
		/// </summary>
		static void SetMaxLength(IInput input, IStructureField field)
		{
			if (field.Length is int length)
				input.MaxLength = length;
		}

		public static IInput CreateInputFor(this IStructureField field, IWidgetWithChildren parent)
		{
			var input = parent.CreateWidget<IInput>();
			input.SetMandatory(field.IsMandatory);
			// Max length is set before the null type check, so it applies even when the input
			// falls back to text.
			SetMaxLength(input, field);

			if (field.Type == null)
			{
				// Happens while editing GeoLocation!
				input.Type = InputType.Text;
				return input;
			}

			input.Type = field.Type.TypeKind.FieldTypeToInputType();
			// Date and DateTime inputs get an explicit null value literal; other types keep the
			// default.
			if (field.Type.TypeKind == TypeKind.Date)
			{
				input.SetNullValue("#1900-01-01#");
			}
			else if (field.Type.TypeKind == TypeKind.DateTime)
			{
				input.SetNullValue("#1900-01-01 00:00:00#");
			}

			return input;
		}

		public static IWidget FindAncestor(this IWidget widget, Func<IWidget, bool> condition)
		{
			var current = widget;
			while (current != null)
			{
				if (condition(current))
				{
					return current;
				}

				current = current.GetParent() as IWidget;
			}

			return null;
		}

		/// <summary>
		/// Reverses the caller's list in place. Each widget goes to the same index, so inserting in
		/// reverse leaves them in their original order at the target; widgets that cannot move
		/// there are skipped.
		/// </summary>
		public static void MoveWidgetsToTargetPosition(this List<IWidget> newWidgets, IWidget target, bool after = true)
		{
			if (newWidgets.Any() && target != null)
			{
				// When after is set, the index is one past the target so the widgets land after
				// it.
				var targetIndex = target.GetIndexInParent() + (after ? 1 : 0);
				newWidgets.Reverse();
				foreach (var widget in newWidgets)
				{
					if (widget.CanMoveToIndex(targetIndex))
					{
						widget.MoveToIndex(targetIndex);
					}
				}
			}
		}

		public static bool IsOneOf<Type>(this Type obj, params Type[] collection)
			=> collection.Contains(obj);

		/// <summary>
		/// Names that are all upper case are lowered first, so "ORDER_ID" becomes "OrderId" while
		/// "orderId" becomes "OrderId" with inner capitals kept.
		/// </summary>
		public static string ToPrettyName(this string name)
			=> name.Any(c => char.IsLower(c))
				? name.ToPascalCase()
				: name.ToLower().ToPascalCase();

		static string ToPascalCase(this string value)
		{
			string pascalValue = value.Trim();
			if (pascalValue.Length == 0)
			{
				// Returns the untrimmed input when it is blank, so whitespace-only names come back
				// unchanged.
				return value;
			}

			// Splits on only one separator kind, checked in the order underscore, space, hyphen;
			// "a_b c" splits on underscores and keeps the space inside "B c".
			var values = pascalValue.IndexOf('_') > -1
				? pascalValue.Split('_')
				: pascalValue.IndexOf(' ') > -1
					? pascalValue.Split(' ')
					: pascalValue.IndexOf('-') > -1
						? pascalValue.Split('-')
						: new[] { pascalValue };

			pascalValue = string.Empty;
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i].Trim().Length > 0)
				{
					pascalValue += values[i].Substring(0, 1).ToUpper() + values[i].Substring(1);
				}
			}

			return pascalValue;
		}

		/// <summary>
		/// Yields nothing for null, giving an empty sequence instead of one holding null.
		/// </summary>
		public static IEnumerable<T> ToEnumerable<T>(this T obj)
		{
			if (obj != null)
			{
				yield return obj;
			}
		}

		public static void SetVariable(this IGenericInput input, string value)
			=> input.SetPropertyValue("Variable", value);
	}
}
