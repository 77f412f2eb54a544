/*
 * Maps IFileSystem onto System.IO.File. Reads let others read and write the file meanwhile, and
 * writes create or truncate it.
 */
using System.IO;

namespace FeatureManagement
{
    internal class FileSystem : IFileSystem
    {
        public Stream OpenToRead(string path) => File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        public Stream OpenToWrite(string path) => File.Open(path, FileMode.Create);
        public bool FileExists(string path) => File.Exists(path);
    }
}
