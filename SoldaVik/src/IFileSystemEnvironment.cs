/*
 * Puts the filesystem operations the updater needs behind an interface that callers receive as a
 * parameter: existence checks, building and resolving paths, reading a file's product version, and
 * creating and deleting files and folders. UpdaterFeatureToggles uses CombinePaths,
 * GetCommonApplicationDataDirectory and GetParentDirectory to find where the feature override file
 * lives.
 */
using System;
using System.Net.Mime;
using static System.String;
using OperatingSystem = System.OperatingSystem;

#nullable disable

namespace SoldaVik
{
    internal interface IFileSystemEnvironment
    {
        bool FileExists(string path);

        bool FolderExists(string path);

        bool WriteResourceToFile(string resourceName, string targetFile);

        bool AreSamePath(string path1, string path2);

        int GetFileProductMajorVersion(string file);

        int GetFileProductMinorVersion(string file);

        string CombinePaths(params string[] paths);

        string GetFullPath(string relativePathToAssembly);

        string GetParentDirectory(string path);

        string GetTempPath();

        /// <summary>
        /// When this returns null or empty, UpdaterFeatureToggles skips the common data folder and
        /// uses the parent directory of the current process location instead.
        /// </summary>
        string GetCommonApplicationDataDirectory();

        void CopyDirectoryPermissions(string sourceDir, string destinationDir);

        void CreateFolder(string path, bool markAsHidden = false);

        void DeleteEmptyFolders(string path);

        void DeleteFile(string path);

        void DeleteFileIfExists(string path);

        void DeleteFolder(string path);
    }
}
