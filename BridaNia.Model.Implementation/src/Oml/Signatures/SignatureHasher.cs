/*
 * Returns the Base64 text of the Guid that ToGuid produces from the signature's 'fsig' child
 * element.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using System;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    public static class SignatureHasher {
        public static String CalculateHash(XElement signature) {
            return Base64.ToBase64(signature.Element("fsig").ToGuid());
        }
    }
}
