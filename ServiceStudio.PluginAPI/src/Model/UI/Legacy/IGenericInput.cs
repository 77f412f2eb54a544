namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// What the traditional input widgets (input, check box, combo box) have in common.
    /// </summary>
    public interface IGenericInput : IWidget
    {
    }
}
