/*
 * Handles a property that names an attribute taken from a data source. It works with two sibling
 * descriptors: one holds the attribute's parent attribute and one holds the record list expression
 * that acts as the source. A value arrives as a bare attribute or as an (attribute, parent) pair.
 * SetValue writes the parent through its own descriptor before it stores the attribute. Predefined
 * values come from the element record of the source expression or, when no expression is set, from
 * the parent's named record, filtered by IsValid. Display text joins the parent and attribute
 * names with a dot and falls back to previous names when an object is gone.
 */
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Verify;

namespace ServiceStudio.Model.PropertyDescriptors;
public sealed partial class SourceAttributePropertyDescriptor<ObjectType> : ReferedByNamePropertyDescriptor<ObjectType, AbstractAttribute>, ISourceAttributePropertyDescriptor where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName {
	private readonly AttributeParentPropertyDescriptor<ObjectType> sourceAttributeParentPropertyDescriptor;
	private readonly ExpressionPropertyDescriptor<ObjectType> sourceRecordListPropertyDescriptor;
	/// <summary>
	/// Gives the parent's previous reference name for display when the parent itself is missing;
	/// may be null.
	/// </summary>
	private readonly Func<ObjectType, PreviousValue> previousAttributeParentGetter;
	public SourceAttributePropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, AbstractAttribute> propertyGetter, Action<ObjectType, AbstractAttribute> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter, ExpressionPropertyDescriptor<ObjectType> sourceRecordListPropertyDescriptor, AttributeParentPropertyDescriptor<ObjectType> sourceAttributeParentPropertyDescriptor, Func<ObjectType, PreviousValue> previousAttributeParentGetter) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter) {
		// Both sibling descriptors are required, while previousAttributeParentGetter may be null
		// and is then skipped.
		this.sourceRecordListPropertyDescriptor = sourceRecordListPropertyDescriptor.AndCheckNotNull();
		this.sourceAttributeParentPropertyDescriptor = sourceAttributeParentPropertyDescriptor.AndCheckNotNull();
		this.previousAttributeParentGetter = previousAttributeParentGetter;
	}

	PropertyDescriptor ISourceAttributePropertyDescriptor.SourceAttributeParentPropertyDescriptor {
		get {
			return sourceAttributeParentPropertyDescriptor;
		}
	}

	protected override bool CanConvertToModel(ObjectType obj, object propValue) {
		// The pair form is the payload built by ToPresenter, so a chosen predefined value always
		// converts.
		return propValue == null || propValue is Pair<AbstractAttribute, AbstractAttribute> || propValue is AbstractAttribute;
	}

	protected override CommandResult SetValue(ObjectType obj, object propValue) { 
		if (propValue == null) {
			// Null clears the parent as well as the attribute.
			sourceAttributeParentPropertyDescriptor.SetValue(obj, null);
			return base.SetValue(obj, null);
		} else {
			var pair = propValue as Pair<AbstractAttribute, AbstractAttribute>;
			if (pair != null) {
				AbstractAttribute attribute = pair.First;
				AbstractAttribute attributeParent = pair.Second;
				// The parent is written first and the attribute second, and the base setter's
				// result is what gets returned; a bare attribute leaves the current parent
				// untouched.
				sourceAttributeParentPropertyDescriptor.SetValue(obj, attributeParent);
				return base.SetValue(obj, attribute);
			} else {
				return base.SetValue(obj, propValue);
			}
		}
		}

	protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
		// A value that is not an attribute becomes null through the cast and is shown by its
		// previous name, if any.
		return InnerGetStringRepresentation((ObjectType)obj, propValue as AbstractAttribute, context, forPredefinedValue, withExtraInfo);
	}

	protected override string InnerGetStringRepresentation(ObjectType obj, AbstractAttribute propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo) {
		PreviousValue valuePreviousValue = PreviousValueGetter == null ? null : PreviousValueGetter(obj);
		AbstractAttribute fieldParent = sourceAttributeParentPropertyDescriptor.GetValue(obj);
		PreviousValue fieldParentPreviousValue = previousAttributeParentGetter == null ? null : previousAttributeParentGetter(obj);

		return InnerGetStringRepresentation(obj, propValue, valuePreviousValue, fieldParent, fieldParentPreviousValue);
	}
	/// <summary>
	/// The current name wins; otherwise the name last used in the reference; otherwise null.
	/// </summary>
	private static string GetName(AbstractAttribute attr, PreviousValue attrPreviousValue) {
		if (attr != null)
			return attr.Name;
		if (attrPreviousValue != null)
			return attrPreviousValue.PreviousNameUsedInReference;
		return null;
	}
	private string InnerGetStringRepresentation(ObjectType obj, AbstractAttribute propValue, PreviousValue previousValue, AbstractAttribute fieldParent, PreviousValue fieldParentPreviousValue) {
		bool includeSourceAttributeParentName = sourceAttributeParentPropertyDescriptor.IncludeSourceAttributeParentName(obj);
		string sourceRecordStr = null;
		if (includeSourceAttributeParentName) {
			sourceRecordStr = GetName(fieldParent, fieldParentPreviousValue);
		}
		// For example, parent Customer and attribute Name give Customer.Name; when the parent name
		// is not included or not known, the first part is an empty string.
		return new string[] { sourceRecordStr == null ? "" : sourceRecordStr,
										GetName(propValue, previousValue)}
											.StrCat(".", true);
	}

	private PredefinedValue ToPresenter(ObjectType obj, AbstractAttribute field, PreviousValue fieldPreviousValue, AbstractAttribute fieldParent, PreviousValue fieldParentPreviousValue) {
        // The payload pairs the field with its parent, the form SetValue accepts; with no field,
        // the icon comes from the parent.
        return new PredefinedValue(InnerGetStringRepresentation(obj, field, fieldPreviousValue, fieldParent, fieldParentPreviousValue), field == null ? GetIconForValue(fieldParent) : GetIconForValue(field), Pair.Create(field, fieldParent));
	}

	private void AddRecordAttributes(List<PredefinedValue> predefinedValues, ObjectType obj, AbstractAttribute fieldParent) {
		// A record-typed parent offers each of its valid attributes; any other parent is offered
		// alone, with a null field, when it is valid itself.
		var structureRecord = fieldParent.AttributeType as AbstractRecord;
		if (structureRecord != null) {
			predefinedValues.AddRange(structureRecord.GetAttributes()
					.Where(attr => IsValid(attr))
					.Select(field => ToPresenter(obj, field, null, fieldParent, null)));
		} else if (IsValid(fieldParent)) {
            predefinedValues.Add(ToPresenter(obj, null, null, fieldParent, null));
        }
    }

	private bool IsSelectionAttribute {
		get { return AsPropertyDescriptor == ListBox.SelectionAttributePropertyDescriptor; }
	}

	private bool IsIdentifierAttribute {
		get { return AsPropertyDescriptor == ComboBox.SourceIdentifierAttributePropertyDescriptor; }
	}

	/// <summary>
	/// An untyped attribute is never valid. The list box selection descriptor needs a list type.
	/// The combo box identifier descriptor rejects binary and structure types and, when the parent
	/// is an entity with an identifier, accepts only that identifier. Every other descriptor
	/// accepts any typed attribute.
	/// </summary>
	private bool IsValid(AbstractAttribute field) {
		if (field.AttributeType == null) {
			return false;
		}

		if (IsSelectionAttribute) {
			return field.AttributeType.UnderlyingType == TypeKind.List;
		} else if (IsIdentifierAttribute) {
			var fieldParent = field.GetParent() as AbstractEntity;
			return
				!field.AttributeType.UnderlyingType.IsOneOf(TypeKind.Binary, TypeKind.Structure) && // Don't allow structures and binary data types to be identifiers
				(fieldParent == null || fieldParent.GetIdentifier() == null || field == fieldParent.GetIdentifier());						}
		return true;
	} 


	public override bool ShowEditors(IObject obj) {
		return false;
	}

	/// <summary>
	/// Keeps the order in which the values were built, so the name sort applied below is what the
	/// user sees.
	/// </summary>
	protected override IEnumerable<PredefinedValue> SortPredefinedValues(IEnumerable<PredefinedValue> predefinedValues) {
		return predefinedValues; 
	}

	protected override bool HasPredefinedValuesIgnoringProviders(ObjectType obj) {
		return true;
	}

	/// <summary>
	/// A set parent takes precedence and its type is returned; otherwise the source expression's
	/// element record, or null when neither is set.
	/// </summary>
	public override AbstractObject GetPredefinedValuesRoot(ObjectType obj) {
		AbstractAttribute sourceAttribParent = sourceAttributeParentPropertyDescriptor.GetValue(obj);
		if (sourceAttribParent != null) {
			return sourceAttribParent.AttributeType;
		} else {
			AbstractExpression sourceExpr = sourceRecordListPropertyDescriptor.GetValue(obj);
			return sourceExpr == null ? null : sourceExpr.GetRecordListElementType() as AbstractRecord;
		}
	}

	protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context) {
		List<PredefinedValue> predefinedValues = new List<PredefinedValue>();
		// Here the source expression is checked before the parent, the reverse of
		// GetPredefinedValuesRoot.
		AbstractExpression sourceExpr = sourceRecordListPropertyDescriptor.GetValue(obj);
		if (sourceExpr != null) {
			AbstractRecord structure = sourceExpr.GetRecordListElementType() as AbstractRecord;
			if (structure != null) {
				IEnumerable<AbstractAttribute> fields = structure.GetAttributes().Where(f => f.AttributeType != null);
				// Attributes of anonymous records are sorted by name; named records keep their own
				// order.
				if(!(structure is AbstractNamedRecord))
				{
					fields = fields.OrderBy(f => f.Name);
				}
				foreach (AbstractAttribute field in fields) {
					AddRecordAttributes(predefinedValues, obj, field);
				}
			}
		} else {
			AbstractAttribute sourceAttribParent = sourceAttributeParentPropertyDescriptor.GetValue(obj);
			if (sourceAttribParent != null) {
				var structure = sourceAttribParent.AttributeType as AbstractNamedRecord;
				if (structure != null) {
					// With no expression, only the singleton anonymous structure field of the
					// parent's named record is expanded.
					AddRecordAttributes(predefinedValues, obj, structure.SingletonAnonymousStructureField);
				}
			} 
		}

		// NoValue is added after all attributes, and only for optional properties.
		if (obj.AsAbstractObject.PropertyIsOptional(this)) {
			predefinedValues.Add(NoValue);
		}

		return predefinedValues;
	}

	/// <summary>
	/// A null attribute counts as empty only when there is no parent or the parent is record-typed;
	/// a non-record parent chosen on its own, with a null field, is a real value.
	/// </summary>
	protected override bool IsEmpty(ObjectType obj, AbstractAttribute value) {
		if (value != null) {
			return false;
		} else {
			AbstractAttribute sourceAttribParent = sourceAttributeParentPropertyDescriptor.GetValue(obj);
			return sourceAttribParent == null || sourceAttribParent.AttributeType is AbstractRecord;
		}
	}

	/// <summary>
	/// Valid when any attribute of the root record is the value itself, has the value's parent as
	/// its type, or has a previous type whose previous name equals the name used from obj to refer
	/// to the value's parent; with no root record the result is false.
	/// </summary>
	protected override bool InnerIsValid(ObjectType obj, AbstractAttribute value) {
		var structure = GetPredefinedValuesRoot(obj) as AbstractRecord;
		if (structure != null) {
			string value_parentName = value.GetParent().GetNameUsedInReference(obj);
			foreach (var attribute in structure.GetAttributes()) {
				if (attribute == value) {
					// Value is referenced by its current name
					return true;
				}
				if (attribute.AttributeType == value.GetParent()) {
					// Value is referenced by type
					return true;
				}
				if (attribute.AttributePreviousType != null && attribute.AttributePreviousType.PreviousNameUsedInReference == value_parentName) {
					// Value is reference by its previous name
					return true;
				}
			}
		}
		return false;
	}
}
