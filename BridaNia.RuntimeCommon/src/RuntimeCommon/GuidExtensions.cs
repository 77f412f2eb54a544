using System;
using System.Xml.Linq;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

namespace BridaNia.RuntimeCommon {

    public static class GuidExtensions {

        /// <summary>
        /// The MD5 digest of the bytes as a Guid.
        /// </summary>
        public static Guid ToGuid(this byte[] bytes) {
            return MD5GuidHelper.ToGuid(bytes);
        }

        /// <summary>
        /// The MD5 digest of the element's unformatted XML text as a Guid, so equal elements give
        /// equal Guids.
        /// </summary>
        public static Guid ToGuid(this XElement element) {
            return element.ToString(SaveOptions.DisableFormatting).ToGuidUsingDefaultEncoding();
        }
    }
}
