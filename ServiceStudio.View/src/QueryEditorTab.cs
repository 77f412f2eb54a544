namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the tabs available in the Query Editor view.
    /// </summary>
    public enum QueryEditorTab
    {
        /// <summary>
        /// The tabs of the query editor, from advanced SQL to the executed SQL.
        /// </summary>
        AdvancedSQL,
        TestInput,
        TestOutput,
        ExecutedSQL
    }
}
