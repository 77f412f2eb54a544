/*
 * Wraps file, folder, path, version and permission operations behind IFileSystemEnvironment,
 * mostly as thin calls to System.IO. The only collaborator is the injected IProcessEnvironment,
 * which resolves relative paths against the running executable. Version lookups return 0 for a
 * missing file instead of throwing. CreateFolder replaces any existing folder. WriteResourceToFile
 * logs any failure and returns false rather than throwing.
 */
using Microsoft.Win32.TaskScheduler;
using SoldaVik.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Environment = System.Environment;

namespace SoldaVik
{
    internal class FileSystemEnvironment : IFileSystemEnvironment
    {
        private readonly IProcessEnvironment processEnvironment;

        public FileSystemEnvironment(IProcessEnvironment processEnvironment)
        {
            this.processEnvironment = processEnvironment;
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool FolderExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Compares normalized absolute paths ordinally, so case and trailing separators still
        /// matter: "C:\a\b\..\c" equals "C:\a\c", but "C:\A" and "c:\a" do not.
        /// </summary>
        public bool AreSamePath(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2)) return false;
            return Path.GetFullPath(path1) == Path.GetFullPath(path2);
        }

        /// <summary>
        /// A result of 0 can mean either a missing file or a file whose product major part is
        /// itself 0.
        /// </summary>
        public int GetFileProductMajorVersion(string file)
        {
            if (FileExists(file))
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(file);
                return versionInfo.ProductMajorPart;
            }

            return 0;
        }

        public int GetFileProductMinorVersion(string file)
        {
            if (FileExists(file))
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(file);
                return versionInfo.ProductMinorPart;
            }

            return 0;
        }

        /// <summary>
        /// Path.Join only concatenates with separators; unlike Path.Combine, a rooted later part
        /// does not discard the earlier ones.
        /// </summary>
        public string CombinePaths(params string[] paths)
        {
            return Path.Join(paths);
        }

        /// <summary>
        /// The base is the executable's file path, not its folder, so a leading ".." is what steps
        /// past the file name: "C:\app\x.exe" with "..\lib" becomes "C:\app\x.exe\..\lib",
        /// normalized to "C:\app\lib".
        /// </summary>
        public string GetFullPath(string relativePathToAssembly)
        {
            return Path.GetFullPath(Path.Combine(processEnvironment.GetCurrentProcessLocation(), relativePathToAssembly));
        }

        public string GetParentDirectory(string path)
        {
            return Directory.GetParent(path).FullName;
        }

        public string GetTempPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Windows gets the machine-wide data folder and other systems the per-user one;
        /// DoNotVerify returns the path even when the folder does not exist yet.
        /// </summary>
        public string GetCommonApplicationDataDirectory()
        {
            return Environment.GetFolderPath(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                ? Environment.SpecialFolder.CommonApplicationData
                : Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
        }

        public void CopyDirectoryPermissions(string sourceDir, string destinationDir)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) // ACLs are specific to Windows NTFS on Windows.
            {
                var source = new DirectoryInfo(sourceDir);
                var destination = new DirectoryInfo(destinationDir);

                var acl = source.GetAccessControl();
                // Marking the copied ACL as protected stops the destination from inheriting from
                // its own parent, while preserveInheritance keeps the source's inherited rules as
                // explicit ones.
                acl.SetAccessRuleProtection(isProtected: true, preserveInheritance: true);
                destination.SetAccessControl(acl);
            }
        }

        public void CreateFolder(string path, bool markAsHidden = false)
        {
            var folder = new DirectoryInfo(path);

            // Make sure the folder doesn't exist
            if (folder.Exists)
            {
                // Clear any pre-existent files
                foreach (var file in folder.GetFiles()) file.Delete();
                folder.Delete(true);
            }

            folder.Create();

            if (markAsHidden) folder.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
        }

        /// <summary>
        /// Post-order recursion prunes children first, so a chain of folders holding only empty
        /// folders collapses from the bottom up; the folder passed in is never deleted itself.
        /// </summary>
        public void DeleteEmptyFolders(string path)
        {
            var dirs = Directory.GetDirectories(path);
            foreach (var dir in dirs)
            {
                DeleteEmptyFolders(dir);
                if (!Directory.GetFileSystemEntries(dir).Any())
                {
                    Directory.Delete(dir, false);
                }
            }
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void DeleteFileIfExists(string path)
        {
            if (FileExists(path))
            {
                DeleteFile(path);
            }
        }

        public void DeleteFolder(string path)
        {
            Directory.Delete(path, true);
        }

        /// <summary>
        /// FileMode.Create truncates an existing target and FileShare.None keeps other openers out
        /// while writing; any failure, including a resource that cannot be opened, is logged and
        /// returned as false.
        /// </summary>
        public bool WriteResourceToFile(string resourceName, string targetFile)
        {
            try
            {
                using var resource = Assembly.GetEntryAssembly().GetManifestResourceStream(resourceName);
                using var file = new FileStream(targetFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                resource.CopyTo(file);
                return true;
            }
            catch (Exception exception)
            {
                Logger.Instance.LogException(exception);
                return false;
            }
        }
    }
}
