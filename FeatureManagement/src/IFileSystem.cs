/*
 * File access used by sources to test for, read and write a path.
 */
using System.IO;

namespace FeatureManagement
{
    public interface IFileSystem
    {
        Stream OpenToRead(string path);
        Stream OpenToWrite(string path);

        bool FileExists(string path);
    }
}
