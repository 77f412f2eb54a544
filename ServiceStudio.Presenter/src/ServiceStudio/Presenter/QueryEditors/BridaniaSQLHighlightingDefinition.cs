namespace ServiceStudio.Presenter.QueryEditors
{
    /// <summary>
    /// The words the SQL editor highlights for one database, as cached on disk (JSON) from the server's
    /// highlighting definition.
    /// </summary>
    public class BridaniaSQLHighlightingDefinition
    {
        public string[] Keywords { get; set; }

        public string[] Functions { get; set; }

        public string[] Operators { get; set; }

        public string[] DataTypes { get; set; }
    }
}
