/*
 * Prepends an entry for the current version to a serialized version-history XML document and
 * returns the rewritten bytes.
 */
namespace BridaNia.Model.Implementation.Oml {
    using BridaNia.FrameworkExtensions;
    using BridaNia.RuntimeCommon;
    using System.IO;
    using System.Xml.Linq;
    using System;

    public static class VersionHistoryHelper {
        public static Byte[] AddVersion(byte[] versionsBinary, Hash currentVersion) {
            XElement versionsXElement = new XElementReader(Oml.CreateXmlReader(new MemoryStream(versionsBinary))).ToXElement();
            // AddFirst keeps the newest version at the top; its identifier is the base64 of the
            // hash value.
            versionsXElement.AddFirst(new XElement(Names.VersionHistory.VersionTag, new XAttribute(Names.VersionHistory.IdentifierAttribute, Base64.ToBase64(currentVersion.Value))));
            using (var ms = new MemoryStream()) {
                // The writer is disposed before ToArray so its buffered output is flushed into the
                // stream.
                using (var writer = Oml.CreateXmlWriter(ms)) {
                    versionsXElement.Save(writer);
                }
                return ms.ToArray();
            }
        }
    }
}
