/*
 * Verification and rebinding rules for widgets whose options come from a record list or from an
 * entity, with a source attribute and an identifier attribute. The verify methods read the current
 * property values and report each problem through the supplied addMessage callback, so one call
 * can report several messages. IsValidAttribute is the shared membership check: an attribute is
 * accepted unless the element type is a record that does not list it. The rebind methods repair
 * attribute references after the record list changes or after a referenced attribute disappears.
 * They match the replacement attribute by name, plus attribute type when rebinding to a new record
 * list.
 */
using static global::ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using Collections = ServiceStudio.Model.Collections;
using BasicTypes = ServiceStudio.Model.BasicTypes;

namespace ServiceStudio.Model {
	internal static partial class SourceAttributeHelper {
		/// <summary>
		/// A named record yields a single pair of itself and its name. Anything else is cast to
		/// AnonymousStructure, which throws for other record kinds, and yields one pair per field
		/// whose type's parent is a named record, paired with the field name.
		/// </summary>
		private static IEnumerable<Pair<AbstractNamedRecord, String>> GetRecordElements(AbstractRecord recordListRecord) {
			if (recordListRecord is AbstractNamedRecord namedRecord)
				return Pair.Create(namedRecord, namedRecord.Name).ToEnumerable();
			return ((AnonymousStructure) recordListRecord).Attributes.Where(field => field.Type.GetParent() is AbstractNamedRecord).Select(field => Pair.Create((AbstractNamedRecord) field.Type.GetParent(), field.Name));
		}

		/// <summary>
		/// The sections below are independent checks, so a single combo box can collect several
		/// messages.
		/// </summary>
		public static void VerifyComboBox(this ComboBox obj, Action<VerifyMessage> addMessage) {
			ExpressionPropertyDescriptor <ComboBox> variablePropertyDescriptor = ComboBox.VariablePropertyDescriptor;
			ExpressionPropertyDescriptor <ComboBox> sourceRecordListPropertyDescriptor = ComboBox.SourceRecordListPropertyDescriptor;
			ModelObjectPropertyDescriptor <ComboBox, AbstractAttribute> sourceAttributeParentPropertyDescriptor = ComboBox.SourceAttributeParentPropertyDescriptor;
			SourceAttributePropertyDescriptor <ComboBox> sourceAttributePropertyDescriptor = ComboBox.SourceAttributePropertyDescriptor;
			SourceAttributePropertyDescriptor <ComboBox> sourceIdentifierAttributePropertyDescriptor = ComboBox.SourceIdentifierAttributePropertyDescriptor;

			AbstractExpression variable = obj.Variable;
			AbstractExpression sourceRecordList = obj.SourceRecordList;
			AbstractAttribute sourceAttributeParent = obj.SourceAttributeParent;
			PreviousValue previousSourceAttributeParent = obj.PreviousSourceAttributeParentValue;
			AbstractAttribute sourceAttribute = obj.SourceAttribute;
			PreviousValue previousSourceAttribute = obj.PreviousSourceAttributeValue;
			AbstractAttribute sourceIdentifierAttributeParent = obj.SourceIdentifierAttributeParent;
			AbstractAttribute sourceIdentifierAttribute = obj.SourceIdentifierAttribute;

			// An empty special list means the combo box needs either a record list or an entity
			// source to have any options.
			Boolean isSpecialListEmpty = Collections.IsEmpty(obj.SpecialList);

			AbstractType recordListElementType = sourceRecordList.GetRecordListElementType();
			AbstractNamedRecord sourceAttributeRecord = obj.SourceAttributeRecord;
			AbstractNamedRecord sourceIdentifierAttributeRecord = obj.SourceIdentifierAttributeRecord;
			// Null when the source attribute record is not an entity. Many of the later checks
			// then fall back to record-list rules.
			AbstractEntity sourceTypeEntity = sourceAttributeRecord as AbstractEntity;

			// Variable verification
			if (variable == null) {
				// A missing variable is only reported when there is a data source to select from.
				if (sourceRecordList != null || sourceTypeEntity != null) {
					String attrDN;
					// Picks the label for the message. It uses the identifier attribute's type
					// when one is chosen, otherwise the entity's identifier type, otherwise the
					// literal "Entity Identifier".
					if (sourceIdentifierAttribute == null) {
						if (sourceTypeEntity != null && sourceTypeEntity.IdentifierType != null)
							attrDN = sourceTypeEntity.IdentifierType.DisplayName;
						else
							attrDN = "Entity Identifier";
					} else
						attrDN = sourceIdentifierAttribute.AttributeType.DisplayName;

					// A restricted entity gets its own message, pinned to the attribute-parent
					// property instead of the variable.
					if (sourceTypeEntity != null && sourceTypeEntity.IsRestrictedInQueries)
						addMessage(new VerifyMessage(obj, new PropertyDescriptor[] { sourceAttributeParentPropertyDescriptor }, VerifyMessageId.InvalidRestrictedDataSourceCombobox, new[] { sourceTypeEntity.DisplayName }));
					else
						addMessage(new VerifyMessage(obj, variablePropertyDescriptor, VerifyMessageId.RequiredVariable_Attribute, new[] { attrDN, obj.DisplayNameWithKind() }));
				}
			} else {
				// A variable with no record list and no entity source has nothing to bind to.
				if (sourceRecordList == null && sourceTypeEntity == null)
					addMessage(new VerifyMessage(obj, variablePropertyDescriptor, VerifyMessageId.InvalidPropertySelection_VarFilled, new string[0]));

				AbstractType varType = variable.Type?.Type;
				// With an entity source and no source attribute, a variable typed as an entity,
				// binary data or anonymous structure cannot hold the selected value. The message
				// then asks for the identifier attribute.
				if (sourceTypeEntity != null && varType != null && sourceAttribute == null && (varType is AbstractEntity || varType is BasicTypes.BinaryData || varType is AnonymousStructure))
					addMessage(new VerifyMessage(obj, variablePropertyDescriptor, VerifyMessageId.RequiredVariable_Attribute, new[] { sourceTypeEntity.IdentifierType?.DisplayName ?? "Entity Identifier", obj.DisplayNameWithKind() }));
			}

			// SpecialList
			if (isSpecialListEmpty && sourceRecordList == null && sourceTypeEntity == null)
				addMessage(new VerifyMessage(obj, new PropertyDescriptor[] { sourceRecordListPropertyDescriptor, sourceAttributeParentPropertyDescriptor}, VerifyMessageId.InvalidPropertySelection_SelRequires, new string[0]));

			// SourceRecordList
			if (sourceRecordList != null && recordListElementType != null) {
				// Set only when the parent and the attribute both pass membership checks. It gates
				// the missing-identifier message below, so that message is not piled on top of an
				// attribute error.
				Boolean sourceAttributeIsValid = false;

				// SourceAttributeParent has been selected
				if (sourceAttributeParent == null && previousSourceAttributeParent == null)
					addMessage(new VerifyMessage(obj, sourceAttributePropertyDescriptor, VerifyMessageId.InvalidPropertySelection_CustomRequires, new string[0]));
				else if (!IsValidAttribute(recordListElementType, sourceAttributeParent))
					addMessage(new VerifyMessage(obj, sourceAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceAttributePropertyDescriptor.GetDisplayName(obj), recordListElementType.DisplayName, recordListElementType.AbstractObjectKind.DisplayName }));
				else if (!IsValidAttribute(sourceAttributeParent.AttributeType, sourceAttribute))
					addMessage(new VerifyMessage(obj, sourceAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceAttributePropertyDescriptor.GetDisplayName(obj), sourceAttributeParent.Name, sourceAttributeRecord == null ? "" : sourceAttributeRecord.AbstractObjectKind.DisplayName }));
				else
					sourceAttributeIsValid = true;

				// With no identifier parent, a message is raised only if the source attribute
				// checked out and there is no entity identifier to fall back on.
				if (sourceIdentifierAttributeParent == null) {
					if (sourceAttributeIsValid && (sourceTypeEntity == null || sourceTypeEntity.GetIdentifier() == null))
						addMessage(new VerifyMessage(obj, sourceIdentifierAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceIdentifierAttributePropertyDescriptor.GetDisplayName(obj), recordListElementType.DisplayName, recordListElementType.AbstractObjectKind.DisplayName}));
				} else if (!IsValidAttribute(recordListElementType, sourceIdentifierAttributeParent))
					addMessage(new VerifyMessage(obj, sourceIdentifierAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceIdentifierAttributePropertyDescriptor.GetDisplayName(obj), recordListElementType.DisplayName, recordListElementType.AbstractObjectKind.DisplayName}));
				else if (!IsValidAttribute(sourceIdentifierAttributeParent.AttributeType, sourceIdentifierAttribute))
					addMessage(new VerifyMessage(obj, sourceIdentifierAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceIdentifierAttributePropertyDescriptor.GetDisplayName(obj), sourceIdentifierAttributeParent.Name, sourceIdentifierAttributeRecord == null ? "" : sourceIdentifierAttributeRecord.AbstractObjectKind.DisplayName }));
			}

			// SourceType
			if (sourceRecordList == null && sourceTypeEntity != null) {
				// An entity without a primary key cannot identify the selected row.
				if (sourceTypeEntity.GetIdentifier() == null)
					addMessage(new VerifyMessage(obj, new PropertyDescriptor[] { sourceAttributeParentPropertyDescriptor }, VerifyMessageId.InvalidPropertySelection_EntityNoPrimKey, new[] { sourceTypeEntity.DisplayName, obj.AbstractObjectKind.GetDisplayName(obj) }));

				// Leaving the source attribute empty is accepted only if the entity has a label
				// attribute to display.
				if (sourceAttribute == null) {
					if (sourceTypeEntity.GetLabel() == null)
						addMessage(new VerifyMessage(obj, new PropertyDescriptor[] { sourceAttributePropertyDescriptor }, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceAttributePropertyDescriptor.GetDisplayName(obj), sourceTypeEntity.Name, sourceTypeEntity.AbstractObjectKind.DisplayName }));
				} else if (!IsValidAttribute(sourceTypeEntity, sourceAttribute))
					addMessage(new VerifyMessage(obj, new PropertyDescriptor[] { sourceAttributePropertyDescriptor }, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceAttributePropertyDescriptor.GetDisplayName(obj), sourceTypeEntity.Name, sourceTypeEntity.AbstractObjectKind.DisplayName }));
			}
		}

		/// <summary>
		/// At most one message is produced. Each failing check returns, so later checks assume the
		/// earlier ones passed. Nothing is reported when the parent attribute is unset.
		/// </summary>
		public static void VerifyAttribute<ObjectType>(
			ObjectType obj, Action<VerifyMessage> addMessage,
			ExpressionPropertyDescriptor<ObjectType> sourceRecordListPropertyDescriptor,
			ModelObjectPropertyDescriptor<ObjectType, AbstractAttribute> sourceAttributeParentPropertyDescriptor,
			SourceAttributePropertyDescriptor<ObjectType> sourceAttributePropertyDescriptor
		) where ObjectType : AbstractObject, IReferer, IObjectWithPropertiesReferedByName {
			AbstractExpression recordList = sourceRecordListPropertyDescriptor.GetValue(obj);
			AbstractType recordListElementType = recordList.GetRecordListElementType();
			AbstractAttribute sourceAttribute = sourceAttributePropertyDescriptor.GetValue(obj);
			AbstractAttribute sourceAttributeParent = sourceAttributeParentPropertyDescriptor.GetValue(obj);

			if (sourceAttributeParent != null) {
				// SourceAttributeParent has a value but SourceAttribute doesn't
				if (sourceAttributeParent.AttributeType == null) {
					// A parent with no attribute type is reported as a missing mandatory source
					// attribute. The membership checks are skipped.
					sourceAttributePropertyDescriptor.AddMandatoryVerifyMessages(obj, addMessage);
					return;
				}

				// SourceAttributeParent is not inside the RecordList
				if (!IsValidAttribute(recordListElementType, sourceAttributeParent)) {
					addMessage(new VerifyMessage(obj, sourceAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceAttributePropertyDescriptor.GetDisplayName(obj), recordListElementType.DisplayName, recordListElementType.AbstractObjectKind.DisplayName }));
					return;
				}

				// SourceAttribute is not inside SourceAttributeParent.AttributeType
				if (!IsValidAttribute(sourceAttributeParent.AttributeType, sourceAttribute)) {
					addMessage(new VerifyMessage(obj, sourceAttributePropertyDescriptor, VerifyMessageId.InvalidProperty_SourceAttribute, new[] { sourceAttributePropertyDescriptor.GetDisplayName(obj),  sourceAttributeParent.AttributeType.DisplayName, sourceAttributeParent.AttributeType.AbstractObjectKind.DisplayName }));
				}
			}
		}

		/// <summary>
		/// Non-record element types, including null, accept any attribute. A record element type
		/// accepts only attributes found in its GetAttributes, so a null attr is normally rejected
		/// there.
		/// </summary>
		private static Boolean IsValidAttribute(AbstractType elementType, AbstractAttribute attr)
		{
			if (elementType is AbstractRecord elementRecordType && !elementRecordType.GetAttributes().Contains(attr))
				return false;
			return true;
		}

		/// <summary>
		/// Reads the record list from its property and delegates to the overload that takes the
		/// expression directly.
		/// </summary>
		public static void TryRebindAttributeParentToRecordList<ObjectType>(RefreshReason reason, ObjectType obj,
			ExpressionPropertyDescriptor<ObjectType> sourceRecordListPropertyDescriptor,
			ModelObjectPropertyDescriptor<ObjectType, AbstractAttribute> sourceAttributeParentPropertyDescriptor,
			ModelObjectPropertyDescriptor<ObjectType, AbstractAttribute> sourceAttributePropertyDescriptor
		) where ObjectType : AbstractObject, IReferer {
			AbstractExpression sourceRecordList = sourceRecordListPropertyDescriptor.GetValue(obj);
			TryRebindAttributeParentToRecordList(reason, obj, sourceAttributeParentPropertyDescriptor, sourceAttributePropertyDescriptor, sourceRecordList);
		}

		public static void TryRebindAttributeParentToRecordList<ObjectType>(RefreshReason reason, ObjectType obj,
			ModelObjectPropertyDescriptor<ObjectType, AbstractAttribute> sourceAttributeParentPropertyDescriptor,
			ModelObjectPropertyDescriptor<ObjectType, AbstractAttribute> sourceAttributePropertyDescriptor,
			AbstractExpression sourceRecordList
		) where ObjectType : AbstractObject, IReferer {
			AbstractAttribute sourceAttributeParent = sourceAttributeParentPropertyDescriptor.GetValue(obj);


			// If sourceRecordList is null and sourceAttributeParent has a value
			// Then we set the properties's values as null
			if (sourceRecordList == null) {
				// Clearing only happens on a user edit. Under other refresh reasons, a parent
				// bound to a now-missing record list is left in place.
				if (sourceAttributeParent != null && reason == RefreshReason.UserEdit) {
					sourceAttributeParentPropertyDescriptor.SetValue(obj, null);
					sourceAttributePropertyDescriptor.SetValue(obj, null);
				}
				return;
			}

			// We need to do this below steps only if both have values
			if (!(sourceRecordList.GetRecordListElementType() is IRecordType elementVariableType))
				return;
			if (sourceAttributeParent == null)
				return;
			// Already bound to the current element type. Otherwise the lookup below needs both the
			// name and the attribute type to match, and SingleOrDefault throws if more than one
			// attribute qualifies.
			if (sourceAttributeParent.GetParent() == elementVariableType)
				return;

			// We try to find the new equivalent attribute in the record list.
			// This will be empty in the case for example below
			// if we switch the record list definition from "GetRecordList: Car" to "AnonymousSructure: Car", because the attributes' parents are not the same object
			AbstractAttribute sourceAttribute = elementVariableType.GetAttributes().SingleOrDefault(attr => attr.Name == sourceAttributeParent.Name && attr.AttributeType == sourceAttributeParent.AttributeType);

			// If the attribute doesn't exists then it keeps the same SourceAttributeParent
			if (sourceAttribute != null)
				sourceAttributeParentPropertyDescriptor.SetValue(obj, sourceAttribute);
		}

		/// <summary>
		/// Restores an attribute reference that became null by looking up the recorded previous
		/// name, ignoring case via ToLower. Example: a previous name "CarName" matches an attribute
		/// named "carname". Nothing happens if the attribute is still set or no previous value
		/// exists.
		/// </summary>
		internal static void RebindSourceAttribute<ObjectType>(this ObjectType obj, AbstractAttribute sourceAttribute, AbstractNamedRecord sourceAttributeRecord, PreviousValue previousValue, ModelObjectPropertyDescriptor<WebWidgets.ComboBox, AbstractAttribute> propertyDescriptor, Boolean isParent) where ObjectType : AbstractObject, IReferer {
			if (sourceAttribute == null && previousValue != null) {
				AbstractAttribute foundAttribute = null;

				// Because it's differnet for both cases we need to create 2 logics of verification
				if (isParent == true) {
					// Parent attributes are searched among the record's direct attributes, taking
					// the first name match.
					foundAttribute = sourceAttributeRecord.GetAttributes().FirstOrDefault(attr => attr.Name.ToLower() == previousValue.PreviousName.ToLower());
				} else {
					// Non-parent attributes are searched through GetAllAttributes references, and
					// the referenced Field is used.
					RecordAttributeReference attr = sourceAttributeRecord.GetAllAttributes().FirstOrDefault(attr => attr.Field.Name.ToLower() == previousValue.PreviousName.ToLower());
					foundAttribute = attr?.Field;
				}

				// The match is applied only if it is not a zombie and the property is writable on
				// this object.
				if (foundAttribute != null && !foundAttribute.IsZombie && !propertyDescriptor.IsReadOnly(obj))
					propertyDescriptor.SetValue(obj, foundAttribute);
			}
		}
	}
}
