using System;
using System.IO;

namespace BridaNia.RuntimeCommon {

    public static class FileSystemUtils {

        public static readonly string PathSeparator = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// The system temporary directory, ending with a directory separator.
        /// </summary>
        public static string GetTemporaryDirectory() {
            string path = Path.GetTempPath();
            return path.EndsWith(PathSeparator) ? path : path + PathSeparator;
        }

        /// <summary>
        /// A new, empty temporary file.
        /// </summary>
        public static string GetTemporaryFile() {
            return Path.GetTempFileName();
        }

        /// <summary>
        /// The path of a new, not yet existing file in the temporary directory whose name ends with
        /// the given extension (or suffix such as "Dump.txt").
        /// </summary>
        public static string GetTemporaryFile(string extension) {
            if (string.IsNullOrEmpty(extension)) {
                return GetTemporaryFile();
            }
            string path;
            do {
                path = Path.Combine(GetTemporaryDirectory(), Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.'));
            } while (File.Exists(path));
            return path;
        }

        /// <summary>
        /// The given path if no file or directory stands there; otherwise the first free name of the
        /// form "name (n).ext" in the same folder.
        /// </summary>
        public static string GetClashedFileName(string path) {
            if (!File.Exists(path) && !Directory.Exists(path)) {
                return path;
            }
            string directory = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            for (int i = 1; ; i++) {
                string candidate = Path.Combine(directory, name + " (" + i + ")" + extension);
                if (!File.Exists(candidate) && !Directory.Exists(candidate)) {
                    return candidate;
                }
            }
        }
    }
}
