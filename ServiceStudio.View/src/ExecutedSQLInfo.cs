namespace ServiceStudio.View
{
    /// <summary>
    /// The SQL that a query executed.
    /// </summary>
    public struct ExecutedSQLInfo
    {
        public string sql { get; set; }
    }
}
