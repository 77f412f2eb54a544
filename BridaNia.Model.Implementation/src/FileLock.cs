/*
 * Gives each instance a uniquely named temporary file in a per-process folder, lets callers read
 * and write it through streams, and removes the file and any folders left empty when disposed. The
 * static constructor fixes the root folders and a per-process folder name. The constructor builds
 * the chain root, optional subFolder, then that per-process folder; creates it; and picks a random
 * file name. Read needs the file to exist, so Write must run first.
 */
namespace BridaNia.Model.Implementation { 

    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using BridaNia.RuntimeCommon;

    internal sealed class FileLock : System.IDisposable
    {
        /// <summary>
        /// Guards only the file deletion; folder cleanup in Dispose runs on every call.
        /// </summary>
        private bool isDisposed = false;
        private readonly string path;
        private readonly TemporaryFileKind kind;

        internal static readonly string TempRootFolder;
        private static readonly string RootFolder;
        internal static readonly string TempSpecificHostFolder;
        internal static readonly string TempSpecificHostLegacyFolder;

        /// <summary>
        /// Either the root folder or root combined with subFolder; fullPathFolder adds AppGuid
        /// below it, so all instances in one process with the same root and subFolder share that
        /// folder.
        /// </summary>
        private string PathFolder;
        private string fullPathFolder;
        /// <summary>
        /// Built once per process as the current date in yyyy_MMdd form, an underscore, and a
        /// base64 GUID.
        /// </summary>
        private static readonly string AppGuid;

        public FileLock(string extension, TemporaryFileKind kind, string subFolder = "")
        {
            this.kind = kind;
            if (!CollectionsExtensions.IsNullOrEmpty(subFolder))
            {
                // SpecificHost uses the ApplicationData-based folder; every other kind uses the
                // system temp folder.
                PathFolder = kind == TemporaryFileKind.SpecificHost ? Path.Combine(TempSpecificHostFolder, subFolder) : Path.Combine(TempRootFolder, subFolder);
            }
            else
            {
                PathFolder = kind == TemporaryFileKind.SpecificHost ? TempSpecificHostFolder : TempRootFolder;
            }
            fullPathFolder = Path.Combine(PathFolder, AppGuid);
            if (!Directory.Exists(fullPathFolder))
            {
                Directory.CreateDirectory(fullPathFolder);
            }
            // Only the name is chosen here; no file exists until Write is called.
            path = Path.Combine(fullPathFolder, Base64.ToBase64(System.Guid.NewGuid()));
            if (!StringUtils.IsEmpty(extension))
            {
                path = Path.ChangeExtension(path, extension);
            }
        }

        public void Read(Action<Stream> reader)
        {
            // FileMode.Open throws if the file has not been written yet.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                reader(stream);
            }
        }

        public void Write(Action<Stream> writer)
        {
            // FileMode.Create truncates any earlier content, so each Write replaces the whole
            // file.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                writer(stream);
            }
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch
                    {
                    }
                }
                isDisposed = true;
            }
            DeleteEmptyFolders();
        }

        private void DeleteEmptyFolders()
        {
            // Innermost folder first, so each parent can be empty by the time it is checked.
            DeleteFolderIfEmpty(fullPathFolder);
            DeleteFolderIfEmpty(PathFolder);
            if (kind == TemporaryFileKind.SpecificHost)
            {
                // With a subFolder, this also removes the shared SpecificHost folder once nothing
                // else is left in it.
                DeleteFolderIfEmpty(TempSpecificHostFolder);
            }
        }

        private static void DeleteFolderIfEmpty(string folder)
        {
            DirectoryInfo directory = new DirectoryInfo(folder);
            // Delete(false) is not recursive, so it throws IOException if content appears after
            // this check; that exception is ignored.
            bool isEmpty = directory.Exists && !directory.EnumerateDirectories().Any() && !directory.EnumerateFiles().Any();
            if (isEmpty)
            {
                try
                {
                    directory.Delete(false);
                }
                catch (IOException)
                {
                }
            }
        }

        static FileLock()
        {
            TempRootFolder = Path.Combine(Path.GetTempPath(), "BridaNia");
            RootFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            TempSpecificHostFolder = Path.Combine(RootFolder, "BridaNia", "HubEdition71");
            TempSpecificHostLegacyFolder = "TempFiles";
            DateTime now = DateTime.Now;
            AppGuid = now.ToString("yyyy_MMdd") + "_" + Base64.ToBase64(System.Guid.NewGuid());
        }
    }
}
