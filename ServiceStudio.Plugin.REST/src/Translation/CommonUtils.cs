/*
 * Builds REST model pieces for translation. It trims descriptions, types attributes with a static
 * entity's identifier or a list of it, and turns an array of enum values into a static entity.
 * That entity has a Value attribute as identifier and an Order attribute for sorting. Items whose
 * type was coerced are recorded as readable labels in a caller-owned set, either by
 * CreateStaticEntity when the enum was converted to text or by AddToItemsWithMultipleTypes for
 * other typed objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Data;
using BridaNia.Model.Plugins;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST.Translation {

    static class CommonUtils {

        private const int MaximumDescriptionLength = 2000;
        private const string StaticEntityForEnumsPrefix = "Enum_";
        private const string StaticEntityAttributeValue = "Value";
        private const string StaticEntityAttributeOrder = "Order";
        private const int DefaultTextLength = 50;

        internal static string TruncateDescription(String description) {
            // A null description returns null through the null-conditional; otherwise at most the
            // first 2000 characters are kept, so a 2500-character text becomes 2000 and a
            // 10-character text is unchanged.
            return description?.Substring(0, Math.Min(description.Length, MaximumDescriptionLength));
        }

        internal static void SetAttributeTypeWithStaticEntityType(ICustomObjectWithType attribute, ICustomEntity staticEntity) {
            attribute.SetType((ServiceStudio.PluginAPI.Model.IType)((IEntity)staticEntity).IdentifierType);
        }

        internal static void SetAttributeTypeWithStaticEntityListType(ICustomObjectWithType attribute, ICustomEntity staticEntity) {
            // The list type is requested from the eSpace that owns the attribute, with the
            // entity's identifier type as element type.
            IListType enumType = ((BridaNia.Model.IObjectSignature)attribute).GetESpace().GetOrCreateListType(((IEntity)staticEntity).IdentifierType);
            attribute.SetType((ServiceStudio.PluginAPI.Model.IType)enumType);
        }

        internal static ICustomEntity CreateStaticEntity(ICustomClient client, string suggestedName, string description, TypeKind convertedType, bool WasTypeConvertedToString, object[] enums, HashSet<string> itemsWithMultipleTypes) {
            string staticEntityName = StaticEntityForEnumsPrefix + suggestedName;
            ICustomEntity staticEntity = client.CreateEntity(staticEntityName, CustomObjectDescriptor<RestStaticEntityDescriptor>.Instance);

            // Captured before convertedType may be overwritten with Text below, so an Integer enum
            // that was converted to string still uses numeric record naming.
            bool haveEnumOnlyNumbers = convertedType == TypeKind.Integer;

            if (WasTypeConvertedToString) {
                convertedType = TypeKind.Text;
                string staticEntityTypeName = staticEntity.GetCustomObjectDescriptor().GetDisplayName();
                // The label is the descriptor display name, a space, then the prefixed entity
                // name.
                itemsWithMultipleTypes.Add(staticEntityTypeName + " " + staticEntity.Name);
            }

            staticEntity.Description = TruncateDescription(description);

            ICustomEntityAttribute entityValueAttribute = staticEntity.CreateEntityAttribute(StaticEntityAttributeValue, CustomObjectDescriptor<RestStaticEntityAttributeDescriptor>.Instance);
            entityValueAttribute.SetType(convertedType);
            // Provisional length; it is replaced after the loop once the longest value is known.
            entityValueAttribute.Length = DefaultTextLength;

            ICustomEntityAttribute entityOrderAttribute = staticEntity.CreateEntityAttribute(StaticEntityAttributeOrder, CustomObjectDescriptor<RestStaticEntityAttributeDescriptor>.Instance);
            entityOrderAttribute.SetType(TypeKind.Integer);

            ((IEntity)staticEntity).OrderByAttribute = (IEntityAttribute)entityOrderAttribute;

            // Value is the identifier, so the entity's IdentifierType used by the SetAttributeType
            // helpers comes from this attribute.
            staticEntity.SetIdentifier(entityValueAttribute);

            int enumsOrder = 0;
            int enumsMaxLength = 0;

            foreach (object enumOption in enums) {
                // Null options create no record and consume no order number.
                if (enumOption == null)
                    continue;

                string enumText = enumOption.ToString();

                if (enumText.Length > enumsMaxLength) enumsMaxLength = enumText.Length;

                bool recordValueIsNumeric = false;
                if (enumText != string.Empty) {
                    recordValueIsNumeric = int.TryParse(enumText, out _);
                }

                // Decided per record, so a numeric value does not change how later text values
                // are named or stored.
                bool useNumericNaming = haveEnumOnlyNumbers || recordValueIsNumeric;

                // For example, with entity Enum_Status and value 3 the record is named
                // Enum_Status_3 and stores "3"; a text value like red is named red and stores
                // red.ToSourceCode().
                string recordName = useNumericNaming ? staticEntity.Name + "_" : string.Empty;
                IStaticRecord staticRecord = staticEntity.CreateStaticRecord(recordName + enumText);

                string codedValue = useNumericNaming ? enumText : enumText.ToSourceCode();

                // Order is 1-based and counts only non-null options; Single throws unless exactly
                // one attribute value has each name.
                staticRecord.AttributeValues.Single(v => v.Attribute.Name == StaticEntityAttributeOrder).Value = (++enumsOrder).ToString();
                staticRecord.AttributeValues.Single(v => v.Attribute.Name == StaticEntityAttributeValue).Value = codedValue;
            }

            // For example, if the longest option is pending (7 characters) the length becomes 57;
            // with no non-null options it stays 50.
            entityValueAttribute.Length = enumsMaxLength + DefaultTextLength;

            return staticEntity;
        }

        internal static void AddToItemsWithMultipleTypes(HashSet<String> itemsWithMultipleTypes, ICustomObjectWithType objectWithType) {
            string objectTypeName = objectWithType.GetCustomObjectDescriptor().GetDisplayName();
            IModelObjectWithName structure = (IModelObjectWithName)((BridaNia.Model.IObjectSignature)objectWithType).Parent;
            // The label reads display name, object name, then "in" and the parent's name; the
            // parent must implement IModelObjectWithName or the cast throws.
            itemsWithMultipleTypes.Add(objectTypeName + " " + objectWithType.Name + " in " + structure.Name);
        }
    }
}
