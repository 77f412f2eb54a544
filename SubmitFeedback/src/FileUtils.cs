using BridaNia.RuntimeCommon;

namespace SubmitFeedback;

/// <summary>
/// Every check here compares full paths against the system temporary directory by plain string
/// prefix.
/// </summary>
public static class FileUtils
{
    /// <summary>
    /// Safety check. Will return true if the directory given as argument is within the system's temporary directory
    /// </summary>
    /// <param name="directory"></param>
    /// <returns></returns>
    public static bool IsSafeTempDirectory(string directory)
    {
        var safeDir = new DirectoryInfo(FileSystemUtils.GetTemporaryDirectory());
        var dirFullPath = Path.GetFullPath(directory);
        // StartsWith uses culture-sensitive, case-sensitive comparison; a sibling folder whose
        // name merely begins with the temp path also passes.
        return dirFullPath.StartsWith(safeDir.FullName);
    }

    /// <summary>
    /// Given a directory, returns a DirectoryInfo object of the directory if it is within the system's temporary directory, else returns null
    /// </summary>
    /// <param name="directory"></param>
    /// <returns></returns>
    public static DirectoryInfo? GetDirectoryInfo(string directory)
    {
        // Returns null rather than throwing, so callers must check before using the result.
        if (!IsSafeTempDirectory(directory))
        {
            return null; // Not safe to delete
        }

        return new DirectoryInfo(directory);
    }

    /// <summary>
    /// Returns the file content only if the file is within the system's temporary directory, else returns null
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static byte[]? SafeReadAllBytes(FileSystemInfo fileInfo)
    {
        string fullname = fileInfo.FullName;
        string tempDir = FileSystemUtils.GetTemporaryDirectory();
        // Resolves relative segments so a name containing ".." is judged by where it actually
        // points.
        string filePath = Path.GetFullPath(fullname);

        if (filePath.StartsWith(tempDir))
        {
            // File is within the temporary directory
            return File.ReadAllBytes(filePath);
        }

        // Null here means "outside temp", which callers treat the same as an empty file: nothing
        // is sent.
        return null;
    }
}
