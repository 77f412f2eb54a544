namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Host service for the layout grid's measures (registered by the host, read through
    /// <see cref="UIProviders.GridHelper"/>).
    /// </summary>
    public interface IGridHelperProvider
    {
        double GetMeasureValue(string measure, string unit);

        string FormatSize(int size, string unit);
    }
}
