/*
 * Supplies a persistent installer id from an Installation.xml file in a given folder, creating it
 * when needed. It tries the file in sourceDir first. On macOS it then tries a copy under ".config"
 * and copies that id back to the main file. After that it reads the machine registry value and,
 * failing that, makes a new GUID. Whatever the registry or GUID step settles on is written to the
 * main file, so later calls stop at the first step.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ServiceStudio.Common {
    public class FileSystemBasedInstallationDataProvider : IInstallationDataProvider {
        public class InstallationData {
            public string InstallerId { get; set; }
        }

        private const string Filename = "Installation.xml";
        /// <summary>
        /// One serializer instance is shared by all providers for both reading and writing.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(InstallationData));

        private readonly string sourceDir;

        public FileSystemBasedInstallationDataProvider(string sourceDir) {
            this.sourceDir = sourceDir;
        }

        public string GetInstallerId() {
            // 1. Reads InstallerId from file system
            string installationDataPath = Path.Combine(sourceDir, Filename);
            if (File.Exists(installationDataPath)) {
                // A file that fails to parse gives null and falls through to the later sources. A
                // file that parses without an InstallerId still returns null here.
                if (Read(installationDataPath) is InstallationData fileSystemData) {
                    return fileSystemData.InstallerId;
                }
            }

            // 1.5 - Check for installation on Macintosh environment
            var net6InstallationPath = GetNet6InstallationFolderPath(installationDataPath);
            if (installationDataPath != net6InstallationPath) {
                if (File.Exists(net6InstallationPath)) {
                    if (Read(net6InstallationPath) is InstallationData mac6Data) {
                        var newInstallationDataPath = Path.Combine(sourceDir, Filename);
                        // Copying the id to the main location means the next call finds it in the
                        // first step.
                        Save(newInstallationDataPath,
                            new InstallationData {
                                InstallerId = mac6Data.InstallerId
                            });
                        return mac6Data.InstallerId;
                    }
                }
            }

            // 2. Try reading InstallerId from registry
            string installerId;
            try {
                using RegistryKey installer = Registry.LocalMachine.OpenSubKey("Software\\BridaNia\\Installer");
                if (installer is not null) {
                    // A value that is not a string makes the cast throw, and the catch below then
                    // creates a new GUID.
                    installerId = (string)installer.GetValue("InstallerId");
                    if (installerId is null) {
                        installerId = Guid.NewGuid().ToString();
                    }
                } else {
                    installerId = Guid.NewGuid().ToString();
                }
            } catch {
                // Any registry failure, including on a platform without a registry, ends in a
                // fresh GUID. Because it is saved, the id stays the same on later calls.
                installerId = Guid.NewGuid().ToString();
            }

            Save(installationDataPath,
                new InstallationData {
                    InstallerId = installerId
                });

            return installerId;
        }

        private static void Save(string filePath, object dataToSerialize) {
            // FileMode.Create replaces any existing file. The stream is opened outside the try, so
            // a failure to open the file reaches the caller, while serialization errors are
            // dropped.
            using var stream = new FileStream(filePath, FileMode.Create);
            try {
                serializer.Serialize(stream, dataToSerialize);
            } catch {
                // We ignore errors here.           
            }
        }

        private static object Read(string filePath) {
            // Failures to open the file reach the caller. A file that fails to deserialize gives
            // null.
            using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try {
                return serializer.Deserialize(stream);
            } catch {
                // We ignore errors here.
            }

            return null;
        }

        private static string GetNet6InstallationFolderPath(string currentPath) {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
                return currentPath;
            }

            // For example, "/Users/u/Library/Application Support/App/Installation.xml" becomes
            // "/Users/u/.config/App/Installation.xml".
            return currentPath?.Replace("Library/Application Support", ".config");
        }
    }
}
