using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;

using BridaNia.Model.Applications;
using BridaNia.Model.Extensions;
using BridaNia.Model.Enumerations;
using BridaNia.Zip;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.Model.Implementation.Oml;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {
    class FileServicesImplementation : Service, IFileServices {

        private static readonly FileServicesImplementation Instance = new FileServicesImplementation();

        /// <summary>
        /// Never throws: null, empty or unreadable input, or any failure while probing, is reported
        /// as Unknown.
        /// </summary>
        public FileType GetFileType(byte[] fileByteArray) {

            FileType type = FileType.Unknown;
            try {
                if (fileByteArray == null || fileByteArray.Length == 0) {
                    throw new ArgumentOutOfRangeException("fileByteArray");
                }
                // Checks run from the most to the least specific format, and the first match wins.
                type = GetSolutionOrApplicationFileType(fileByteArray);
                if (type == FileType.Unknown) {
                    type = GetESpaceFileType(fileByteArray);
                }
                if (type == FileType.Unknown) {
                    type = this.GetExtensionFileType(fileByteArray);
                }
            } catch {
                type = FileType.Unknown;
            }
            return type;
        }

        /// <summary>
        /// Get the extension file type
        /// </summary>
        /// <param name="fileByteArray">The extension byte[] array</param>
        /// <returns>FileType.ExtensionArtifact if the byte array is a compressed XML whose root is an extension artifact</returns>
        private FileType GetExtensionFileType(byte[] fileByteArray) {

            FileType type = FileType.Unknown;
            var xMLDocument = ZipUtils.ReadCompressedXml(fileByteArray);
            if (xMLDocument != null) {
                // The root element must be the one an extension file has (see XifUtils.ReadXif).
                if (xMLDocument.Root.Name == "Extension") {
                    type = FileType.ExtensionArtifact;
                }
            }
            return type;
        }

        /// <summary>
        /// Get the eSpace file type
        /// </summary>
        /// <param name="fileByteArray">The eSpace byte[] array</param>
        /// <returns>FileType.BridaNiaModuleFile if the byte array is a valid OML</returns>
        private FileType GetESpaceFileType(byte[] fileByteArray) {

            FileType type = FileType.Unknown;
            // Disposing the stream is harmless here because it only wraps the caller's array.
            using (var stream = new MemoryStream(fileByteArray)) {
                if (Oml.Oml.IsValidOml(stream)) {
                    type = FileType.BridaNiaModuleFile;
                }
            }
            return type;
        }

        /// <summary>
        /// Get the Solution or Application file type
        /// </summary>
        /// <param name="fileByteArray">The solution or application byte[] array</param>
        private FileType GetSolutionOrApplicationFileType(byte[] fileByteArray) {

            FileType type = FileType.Unknown;

            try {
                // Upgrade Solution if needed
                fileByteArray = Solution.UpgradeSolutionIfNeeded(fileByteArray);
                XDocument osp_manifest = SolutionUtils.GetManifestFromFile(fileByteArray);

                if (osp_manifest != null) {
                    OSP_Schema3 osp_schema = SolutionUtils.GetSolutionPackFromManifest(osp_manifest);

                    // if it's a Solution
                    if (osp_schema != null && !osp_schema.IsApplicationPack && osp_schema.Solutions.IsSingle()) {
                        type = FileType.BridaNiaSolutionFile;
                    }

                    // The type == Unknown test keeps a pack already recognized as a solution from
                    // being reclassified.
                    if (osp_schema != null && type == FileType.Unknown && osp_schema.IsApplicationPack && osp_schema.Solutions.IsSingle() && osp_schema.Solutions.Single().Applications.IsSingle()) {
                        type = FileType.BridaNiaApplicationFile;
                    }
                }
            } catch {
            }

            return type;
        }

        /// <summary>
        /// Check if an operation is allowed on an OML
        /// </summary>
        /// <param name="eSpace">The eSpace to be checked</param>
        /// <param name="operations">The eSpace operation</param>
        /// <param name="secretKey">The eSpace secret key (if needed)</param>
        public bool IsModuleOperationAllowed(byte[] eSpace, ModuleOperations operations, string secretKey = null) {

            // The type check runs before the header is read, so non-OML input gets a clear error.
            if (GetFileType(eSpace) != FileType.BridaNiaModuleFile) {
                throw new InvalidOperationException(@"This operation is only allowed for files of eSpace type");
            }
            using (var stream = new MemoryStream(eSpace)) {
                return Oml.Oml.GetOmlHeader(stream).IsAllowed(operations, secretKey);
            }
        }
    }
}
