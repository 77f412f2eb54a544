using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptors of the integration objects shown at the top of the module tree, grouped in a
    /// folder of their own.
    /// </summary>
    public interface ITopLevelIntegrationDescriptor
    {
        string GetParentFolder();

        string GetParentFolderIcon();

        bool IconSupportsHighContrast();

        void OnBeforeEspaceNameChanged(ICustomObject obj, string oldName, string newName);
    }
}
