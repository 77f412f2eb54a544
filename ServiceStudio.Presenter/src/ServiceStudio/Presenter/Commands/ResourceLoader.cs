using System;
using System.Resources;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Reads a text by its resource name from the resources of a library named in LibraryNames.
    /// </summary>
    internal static class ResourceLoader
    {
        public static string GetString(string name, string libraryName)
        {
            ResourceManager resources = libraryName == LibraryNames.Presenter
                ? PresenterStrings.ResourceManager
                : throw new ArgumentException("No resources are known for the library '" + libraryName + "'.", nameof(libraryName));
            return resources.GetString(name) ?? throw new MissingManifestResourceException("The resource '" + name + "' is missing from the library '" + libraryName + "'.");
        }
    }
}
