/*
 * Gives plugins the runtime's resources directory and creates it first. Directory.CreateDirectory
 * does nothing when the directory already exists, so repeated calls return the same path.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0436
#pragma warning disable 1570
using ServiceStudio.PluginAPI;

namespace ServiceStudio.BuiltInBehaviors.Providers
{
    public sealed class ResourcesProvider : IResourcesProvider
    {
        string ServiceStudio.PluginAPI.IResourcesProvider.GetResourcesDirectory()
        {
            string directory = Runtime.Instance.GetResourcesDirectory();
            System.IO.Directory.CreateDirectory(directory);
            return directory;
        }
    }
}
