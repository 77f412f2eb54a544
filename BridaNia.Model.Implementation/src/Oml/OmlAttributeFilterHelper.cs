namespace BridaNia.Model.Implementation.Oml
{
    public static class OmlAttributeFilterHelper
    {
        /// <summary>
        /// Defines the maximum number of characters a text attribute is allowed to have in a Filter
        /// </summary>
        public const int MaxTextFilterLength = 500;

        /// <summary>
        /// Only primary keys or entity identifiers qualify; any attribute with both flags false is
        /// excluded from event filters.
        /// </summary>
        public static bool AttributeCanBeUsedInEventFilters(bool isPrimaryKey, bool isEntityIdentifier)
        {
            return isPrimaryKey || isEntityIdentifier;
        }
    }
}
