namespace ServiceStudio.Presenter.QueryEditors
{
    /// <summary>
    /// The brackets an advanced query's SQL puts around the names it refers to: a table, as in {Customer}, and a
    /// record attribute, as in [Name].
    /// </summary>
    internal static class AdvancedQueryOutputVariable
    {
        public const string TableReferenceStart = "{";
        public const string TableReferenceEnd = "}";
        public const string RecordReferenceStart = "[";
        public const string RecordReferenceEnd = "]";
    }
}
