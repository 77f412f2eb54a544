namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A built-in widget that shows the records of a data source (a list, a table, a form).
    /// </summary>
    public interface IWidgetWithDataSource : IWidget
    {
    }

    /// <summary>
    /// A built-in widget that repeats its content once per record of its source.
    /// </summary>
    public interface IWidgetWithIterator : IWidget
    {
    }
}
