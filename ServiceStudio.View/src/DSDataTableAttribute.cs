/*
 * Describes one column of a data set table: its names, kind, editing flags, sort direction,
 * allowed interactions and value suggestions. The struct is copied whole on assignment, so a local
 * copy filled in step by step must be written back to its array to take effect.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// An attribute (column) of a data set table as the data set editor shows it; the presenter fills it in step by step.
    /// </summary>
    public struct DSDataTableAttribute
    {
        public string key { get; set; }
        public string name { get; set; }
        public string sourceName { get; set; }
        public string fullNameInScope { get; set; }
        public DSAttributeKind attributeKind { get; set; }
        public DSCellType cellType { get; set; }
        /// <summary>
        /// Typed double rather than int, so this index can hold fractional values.
        /// </summary>
        public double dataIndex { get; set; }
        public bool alignsRight { get; set; }
        public bool isEditable { get; set; }
        public bool isGrouped { get; set; }
        public bool isIdentifierAttribute { get; set; }
        public bool hasEmptyFormula { get; set; }
        public DSSortDirection sortDirection { get; set; }
        public int precedingHiddenAttributeCount { get; set; }
        public DSAllowedInteractionGroup[] allowedInteractionGroups { get; set; }
        public AttributeValueSuggestion[] attributeValueSuggestions { get; set; }
        public bool showLoadMoreAttributeValueSuggestions { get; set; }
        public NoAttributeValueSuggestionsCause noAttributeValueSuggestionsCause { get; set; }
        public string fkOwnerEntityName { get; set; }
        public string producerModuleName { get; set; }
        public ViewDecoration[] decoration { get; set; }
        public string errorMessage { get; set; }
        public ViewErrorState errorState { get; set; }
    }
}
