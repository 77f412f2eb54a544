/*
 * Holds the fixed English texts for the SAP structure and structure attribute properties: property
 * names, their help descriptions, labels for the original ABAP types, placeholders for empty
 * values and help links. Every member is a compile-time constant of an internal class, so only
 * this assembly reads them, and a change takes effect once it is rebuilt.
 */
namespace ServiceStudio.Plugin.SAP
{
    /// <summary>
    /// Texts of the SAP structure descriptors (written for the build: the first commit reads them from a
    /// Messages resource it does not hold; here in their plainest form, the property names being the
    /// names of the members they describe).
    /// </summary>
    internal static class Messages
    {
        /// <summary>
        /// A full and a short form of one warning text; the two should keep saying the same thing
        /// if either is reworded.
        /// </summary>
        public const string SapStructureAttributeMetaInfoBadTypeRegex = "Possible loss of precision in SAP structure attribute";
        public const string SapStructureAttributeMetaInfoBadTypeRegexShort = "Possible loss of precision";
        /// <summary>
        /// This name and description pair belongs to the original ABAP type property, and the
        /// labels that follow give one display text per type value.
        /// </summary>
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeName = "OriginalABAPType";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeDescription = "Original SAP Type";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeInteger = "Integer";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeInt1 = "Int1";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeInt2 = "Int2";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeFloat = "Float";
        /// <summary>
        /// The two decimal float labels differ only in their digit count, 16 or 34.
        /// </summary>
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeDecFloat16 = "Decimal Float 16 digits";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeDecFloat34 = "Decimal Float 34 digits";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeBCD = "BCD";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeChar = "Char";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeDate = "Date";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeNumeric = "Numeric";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeTime = "Time";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeString = "String";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeXString = "XString";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeByte = "Byte";
        /// <summary>
        /// Table, Structure and Class appear again under the structure group with the same texts,
        /// but as separate constants, so rewording one set leaves the other unchanged.
        /// </summary>
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeTable = "Table";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeStructure = "Structure";
        public const string SapStructureAttributeMetaInfoOriginalABAPTypeClass = "Class";
        /// <summary>
        /// These property names equal the strings in Resource.Keys, yet they are separate
        /// constants, so the two can drift apart if only one is edited.
        /// </summary>
        public const string SapStructureAttributeMetaInfoPropertyIsMandatoryName = "IsMandatory";
        public const string SapStructureAttributeMetaInfoPropertyDefaultValueName = "DefaultValue";
        /// <summary>
        /// Each ...Name constant is a property's name and the ...Description after it is that
        /// property's help text.
        /// </summary>
        public const string SapStructureAttributeMetaInfoPropertyOriginalNameName = "OriginalName";
        public const string SapStructureAttributeMetaInfoPropertyOriginalNameDescription = "Original name on the SAP side";
        public const string SapStructureAttributeMetaInfoPropertyOriginalDescriptionName = "OriginalDescription";
        public const string SapStructureAttributeMetaInfoPropertyOriginalDescriptionDescription = "Original description on the SAP side";
        public const string SapStructureAttributeMetaInfoPropertyOriginalTypeName = "OriginalType";
        public const string SapStructureAttributeMetaInfoPropertyOriginalTypeDescription = "Original type on the SAP side";
        public const string SapStructureAttributeMetaInfoPropertyOriginalTypeLengthName = "OriginalTypeLength";
        public const string SapStructureAttributeMetaInfoPropertyOriginalTypeLengthDescription = "Original type length on the SAP side";
        public const string SapStructureAttributeMetaInfoPropertyOriginalTypeDecimalsName = "OriginalTypeDecimals";
        public const string SapStructureAttributeMetaInfoPropertyOriginalTypeDecimalsDescription = "Original type decimals on the SAP side";
        /// <summary>
        /// The text shown when an attribute property holds no value; the structure group keeps its
        /// own copy with the same wording.
        /// </summary>
        public const string SapStructureAttributeMetaInfoPropertyWhenEmpty = "(Not set)";
        /// <summary>
        /// This has the same text as the attribute's original name property, so the structure and
        /// its attributes show the same label for their SAP-side names.
        /// </summary>
        public const string SapStructureMetaInfoPropertyName = "OriginalName";
        public const string SapStructureMetaInfoPropertyDescription = "Original structure name on the SAP side";
        public const string SapStructureMetaInfoPropertyWhenEmpty = "(Not set)";
        public const string SapStructureMetaInfoPropertyOriginalABAPStructureTypeName = "OriginalABAPStructureType";
        public const string SapStructureMetaInfoPropertyOriginalABAPStructureTypeDescription = "Original SAP Structure Type";
        public const string SapStructureMetaInfoPropertyOriginalABAPStructureTypeTable = "Table";
        public const string SapStructureMetaInfoPropertyOriginalABAPStructureTypeStructure = "Structure";
        public const string SapStructureMetaInfoPropertyOriginalABAPStructureTypeClass = "Class";
        /// <summary>
        /// Both help links point to the same page but are kept as separate constants, so each can
        /// be changed alone.
        /// </summary>
        public const string UrlSapStructure = "https://success.bridania.com//Documentation/Integration/SAP/";
        public const string UrlSapStructureAttribute = "https://success.bridania.com//Documentation/Integration/SAP/";
    }
}
