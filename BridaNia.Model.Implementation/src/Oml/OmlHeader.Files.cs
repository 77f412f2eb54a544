using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;

namespace BridaNia.Model.Implementation.Oml
{
    /// <summary>
    /// Members of OmlHeader that its callers use and the first commit lacks.
    /// </summary>
    public partial class OmlHeader
    {
        /// <summary>
        /// The text of one header attribute, escaped so that SanitizeEncodedAttributeValue reads it
        /// back ('&amp;' and the separator are replaced). Null and an invalid hash are empty, which
        /// OmlAttrParser.GetHash reads as the invalid hash: a header reads back to the same text.
        /// </summary>
        internal static string EncodeAttributeValue(object value)
        {
            string text;
            switch (value)
            {
                case null:
                    text = string.Empty;
                    break;
                case int i:
                    text = i.ToString(Constants.IntegerFormatProvider);
                    break;
                case Hash h:
                    text = h.IsValid ? h.ToString() : string.Empty;
                    break;
                case Version v:
                    text = v.ToString();
                    break;
                default:
                    text = value.ToString();
                    break;
            }
            return text.Replace("&", EscapeReplacement).Replace(Separator.ToString(), SeparatorReplacement);
        }

        /// <summary>
        /// Records the files about to be saved (Oml.WriteTo): GeneralHash becomes the hash of their
        /// names and contents, so the signed header text stands for them.
        /// </summary>
        internal void UpdateFilesInfo(IEnumerable<Oml.Fragment> files)
        {
            var lines = files.Select(f => f.Filename + "|" + Base64.ToBase64(f.Index)).OrderBy(s => s, StringComparer.InvariantCulture);
            GeneralHash = new Hash(MD5GuidHelper.ToGuidUsingDefaultEncoding(string.Join("\r\n", lines)));
        }
    }
}
