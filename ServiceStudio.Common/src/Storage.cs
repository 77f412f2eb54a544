using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServiceStudio.Common
{
    /// <summary>
    /// A tracked temporary file inside a per-process folder; files are grouped by owner so one
    /// owner's files can be removed together.
    /// </summary>
    public class Storage : IDisposable, IStorage
    {
        /// <summary>
        /// Timestamp plus a random Guid gives each process its own folder, so concurrent instances
        /// never share or delete each other's files.
        /// </summary>
        private static readonly string tempDir = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BridaNiaTemp"), DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " " + Base64.ToBase64(Guid.NewGuid()));

        public static string TempDir { get { return tempDir; } }
        

        /// <summary>
        /// Runs once before first use; the exit handlers delete the whole folder even when
        /// instances were never disposed.
        /// </summary>
        static Storage()
        {
            Directory.CreateDirectory(tempDir);
            AppDomain.CurrentDomain.DomainUnload += (o, e) => Storage.Cleanup();
            AppDomain.CurrentDomain.ProcessExit += (o, e) => Storage.Cleanup();
        }

        public virtual T Read<T>(Func<Stream, T> reader)
        {
            using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read))
            {
                return reader(stream);
            }
        }

        public void Read(Action<Stream> reader)
        {
            using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read))
            {
                reader(stream);
            }
        }

        public void Write(Action<Stream> writer)
        {
            // FileMode.Create truncates an existing file, so every write replaces the whole
            // content.
            using (FileStream stream = new FileStream(Path, FileMode.Create))
            {
                writer(stream);
            }
        }

        /// <summary>
        /// The setter ignores the value; the path is fixed at construction.
        /// </summary>
        public string StoragePath { get { return Path; } set { } } 

        /// <summary>
        /// Guid.Empty is the owner used by overloads that take none.
        /// </summary>
        private static Dictionary<Guid, HashSet<Storage>> tempFilesByOwner = new Dictionary<Guid, HashSet<Storage>>();
        private bool alreadyDisposed = false;
        private static bool alreadyCleanedUp = false;

        public readonly string Path;
        public readonly Guid OwnerGuid;


        private Storage(string path, Guid ownerGuid)
        {
            this.Path = path;
            this.OwnerGuid = ownerGuid;
        }

        /// <summary>
        /// Deletes the file and removes it from the tracked lists causing the disposal of the current class
        /// </summary>
        public void Dispose()
        {
            // Dispose is idempotent; the flag is only set after the entry is removed from the
            // tracking set.
            if (!alreadyDisposed)
            {
                if (File.Exists(Path))
                {
                    try
                    {
                        File.Delete(Path);
                    }
                    catch
                    {
                        // Failure to delete the file is not considered important enough to throw an exception. The exception can be ignored. // NOSONAR
                    }
                }

                lock (tempFilesByOwner)
                {
                    // The set may already be gone after Cleanup, so null is tolerated.
                    HashSet<Storage> tempFilesOfSameOwner = CollectionsExtensions.GetValueOrDefault<Guid, HashSet<Storage>>(tempFilesByOwner, OwnerGuid);
                    if (tempFilesOfSameOwner != null)
                    {
                        tempFilesOfSameOwner.Remove(this);
                    }
                    alreadyDisposed = true;
                }
            }
        }

        /// <summary>
        /// Creates a temporary filename (random name in the temporary storage folder) with the specified extension
        /// </summary>
        /// <param name="extension"> optional extension to use for the file, can be String.Empty </param>
        public static Storage NewStorageWithExtension(string extension)
        {
            return NewStorageWithExtension(Guid.Empty, extension);
        }

        public static Storage NewStorageWithExtension(Guid ownerGuid, string extension)
        {
            // Recreated on demand because Cleanup may have deleted the folder while the process
            // keeps running.
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            // A random Guid name avoids collisions without checking the disk.
            string path = System.IO.Path.Combine(tempDir, Base64.ToBase64(Guid.NewGuid()));
            if (!StringUtils.IsEmpty(extension))
            {
                // ChangeExtension accepts the extension with or without a leading dot.
                path = System.IO.Path.ChangeExtension(path, extension);
            }

            return NewStorage(ownerGuid, path);
        }

        /// <summary>
        /// Creates and returns a new temporary directory path.
        /// </summary>
        public static string NewTempDirectory()
        {
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            string path = System.IO.Path.Combine(tempDir, Base64.ToBase64(Guid.NewGuid()));
            Directory.CreateDirectory(path);

            return path;
        }

        /// <summary>
        /// Checks whether the directory of the {@code filename} is in the storage directory.
        /// </summary>
        public static bool IsStorageFile(string filename)
        {
            // Only direct children match; files in subfolders made by NewTempDirectory return
            // false.
            return System.IO.Path.GetDirectoryName(filename) == tempDir;
        }

        public static Storage NewStorageWithFilename(string filename)
        {
            return Storage.NewStorageWithFilename(Guid.Empty, filename);
        }

        public static Storage NewStorageFromExistingFile(string fullpath)
        {
            var storage = NewStorageWithFilename(Guid.Empty, System.IO.Path.GetFileName(fullpath));
            // File.Copy throws if the source is missing; the storage stays tracked and is removed
            // only by cleanup.
            File.Copy(fullpath, storage.Path);
            return storage;
        }

        public static Storage NewStorageWithFilename(Guid ownerGuid, string filename)
        {
            // The name must have a base part, since suffixes are appended to it on collision.
            DebugExtensions.MustNotBeEmpty(System.IO.Path.GetFileNameWithoutExtension(filename));
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            string path;
            lock (tempFilesByOwner)
            {
                while (true)
                {
                    path = System.IO.Path.Combine(tempDir, filename);
                    if (!File.Exists(path) && !tempFilesByOwner.Values.Any(set => set.Any(s => s.Path == path)))
                    {
                        break;
                    }
                    // Appends an underscore before the extension until free, e.g. a.txt then a_.txt
                    // then a__.txt.
                    filename = $"{System.IO.Path.GetFileNameWithoutExtension(filename)}_{System.IO.Path.GetExtension(filename)}";
                }

                return NewStorage(ownerGuid, path);
            }
        }

        private static Storage NewStorage(Guid ownerGuid, string filename)
        {
            var storage = new Storage(filename, ownerGuid);

            lock (tempFilesByOwner)
            {
                var tempFilesOfSameOwner = CollectionsExtensions.GetValueOrDefault<Guid, HashSet<Storage>>(tempFilesByOwner, ownerGuid);
                if (tempFilesOfSameOwner == null)
                {
                    tempFilesOfSameOwner = new HashSet<Storage>();
                    tempFilesByOwner.Add(ownerGuid, tempFilesOfSameOwner);
                }

                tempFilesOfSameOwner.Add(storage);
            }

            return storage;
        }

        /// <summary>
        /// Deletes temp files associated with specified owner guid
        /// </summary>
        public static void Cleanup(Guid ownerGuid)
        {
            lock (tempFilesByOwner)
            {
                var tempFilesSameOwner = CollectionsExtensions.GetValueOrDefault<Guid, HashSet<Storage>>(tempFilesByOwner, ownerGuid);
                if (tempFilesSameOwner != null)
                {
                    // Copied to an array because Dispose removes items from the set while
                    // iterating.
                    foreach (var tempfile in tempFilesSameOwner.ToArray())
                    {
                        tempfile.Dispose();
                    }
                }

                // The owner entry is removed even when empty so the map does not grow.
                tempFilesByOwner.Remove(ownerGuid);
            }
        }

        /// <summary>
        /// Deletes all files and folders created by this class.
        /// </summary>
        public static void Cleanup()
        {
			// Runs from both DomainUnload and ProcessExit; the flag makes the second call a no-op.
			try
			{
				lock (tempFilesByOwner)
				{
					if (alreadyCleanedUp)
					{
						return;
					}

					alreadyCleanedUp = true;

					// Instances are only forgotten, not disposed; deleting the folder removes
					// their files.
					tempFilesByOwner.Clear();

					DirectoryInfo tempdir = new DirectoryInfo(tempDir);
					if (tempdir.Exists)
					{
						tempdir.Delete(true);
					}
				}
			}
			catch (IOException)
			{
				// Failure to delete the files is not considered important enough to throw an exception. The exception can be ignored. // NOSONAR
			}
        }

        
        /// <summary>
        /// Returns the length of a Storage using a string that shows its value and unit.
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string GetFormatedBinaryLength(decimal length)
        {
            string[] sizes = {" Bytes", " KB", " MB", " GB", " TB"};
            int order = 0;
            // Divides while at least 1024 remains, capped at TB; e.g. 1536 gives 1.5 KB and 2048
            // TB stays 2048 TB.
            while (length / 1024 >= 1 && order < sizes.Length - 1) {
               length /= 1024;
               order++;
            }
            // Uses the current culture's decimal separator.
            return Math.Round(length, 1) + sizes[order];
        }

        /// <summary>
        /// Returns true if the storage file exists
        /// </summary>
        public bool FilePathExists()
        {
            return File.Exists(Path);
        }
    }
}
