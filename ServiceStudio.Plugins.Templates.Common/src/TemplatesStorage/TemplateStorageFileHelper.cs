#pragma warning disable

namespace ServiceStudio.Plugins.Templates.Common.TemplatesStorage
{
    using PluginAPI;

    using System;
    using System.IO;

    /// <summary>
    /// Helper class for file operations in template storage.
    /// </summary>
    internal static class TemplateStorageFileHelper
    {
        public static string GetTemplatesDirectory() => WorkspaceProvider.Resources.GetResourcesDirectory();

        /// <summary>
        /// Creates a directory if it doesn't exist.
        /// </summary>
        /// <param name="path">Path to the directory</param>
        public static void CreateDirectoryIfNotExists(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Attempts to delete a file and returns the exception if it fails.
        /// </summary>
        public static bool TryDeleteFile(string filePath, out Exception exception)
        {
            exception = null;
            // An empty path or an already-missing file counts as successfully deleted.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) {
                return true;
            }

            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Deletes a module file from disk with logging.
        /// </summary>
        /// <param name="filePath">Path to the file</param>
        /// <param name="logger">Logger for logging deletion</param>
        public static void DeleteModuleFile(string filePath, TemplateStorageLogger logger)
        {
            logger.Log($"Deleting file '{filePath}'");
            // Failures are logged and not thrown, so cleanup continues with the remaining files.
            if (!TryDeleteFile(filePath, out var exception)) {
                logger.Log(exception, "Exception deleting file");
            }
        }
    }
}
