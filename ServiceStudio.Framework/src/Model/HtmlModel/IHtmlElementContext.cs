namespace ServiceStudio.Model.HtmlModel
{
    /// <summary>
    /// An element context carries its HTML id and the provider used to resolve its CSS.
    /// </summary>
    public interface IHtmlElementContext : global::ServiceStudio.PluginAPI.Model.IContext
    {
        string HtmlId { get; }
        IHtmlContextProvider Provider { get; }
        /// <summary>
        /// The widget this element stands for.
        /// </summary>
        AbstractWidget Widget { get; }
    }
}
