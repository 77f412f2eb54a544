/*
 * Base signature of an element, holding its original key, a compatibility Guid that ToGuid derives
 * from an XML signature, and sorted external dependency keys. Subclasses build it from XML with
 * the protected constructor, write it with InnerSave, and read it back through the XElementReader
 * constructor. The short attributes oK, cSH and eD carry the three values, and default values are
 * left out on write and restored on read.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    /// <summary>
    /// This represents a signature for every element and is able to serialize only
    /// those fields common to all elements
    /// </summary>
    public class ElementSignature {

        public readonly ObjectKey OriginalKey;
        public readonly Guid CompatibilitySignatureHash;
        private readonly GlobalObjectKey[] externalDependencies;

        public IEnumerable<GlobalObjectKey> ExternalDependencies { get { return externalDependencies; } }

        protected ElementSignature() {
        }

        protected ElementSignature(ObjectKey originalKey, XElement compatibilitySignature, IEnumerable<GlobalObjectKey> externalDependencies) {
            OriginalKey = originalKey;
            CompatibilitySignatureHash = compatibilitySignature.ToGuid();
            // Sorting makes the saved eD list identical for the same dependencies, whatever the
            // input order.
            this.externalDependencies = externalDependencies.OrderBy(s => s).ToArray();
        }

        public ElementSignature(XElementReader reader) {
            OriginalKey = ObjectKey.Parse(reader.GetAttribute("oK"));
            CompatibilitySignatureHash = GetGuid(reader.GetAttribute("cSH"));
            string externalDependenciesAttr = reader.GetAttribute("eD");
            // InnerSave omits eD when there are no dependencies, and that reads back here as the
            // shared empty array rather than null.
            if (externalDependenciesAttr.IsEmpty()) {
                externalDependencies = EmptyArray<GlobalObjectKey>.Instance;
            } else {
                // Splits on single spaces, matching the separator that InnerSave joins with.
                externalDependencies = externalDependenciesAttr.Split(' ').Select(s => GlobalObjectKey.Parse(s)).ToArray();
            }
        }

        protected void InnerSave(XElement outerElement) {
            outerElement.AddAttribute("oK", OriginalKey.ToString());
            // Guid.Empty is omitted, and GetGuid turns the absent value back into Guid.Empty.
            if (!CompatibilitySignatureHash.Equals(Guid.Empty)) {
                outerElement.AddAttribute("cSH", SerializeGuid(CompatibilitySignatureHash));
            }
            var externalDependenciesString = externalDependencies.StrCat(" ");
            if (!externalDependenciesString.IsEmpty()) {
                outerElement.AddAttribute("eD",  externalDependenciesString);
            }
        }

        public override string ToString() {
            return "OriginalKey: " + OriginalKey?.ToString() + Environment.NewLine
                + "CompatibilitySignatureHash: " + SerializeGuid(CompatibilitySignatureHash) + Environment.NewLine
                + "ExternalDependencies: " + ExternalDependencies.StrCat(", ");
        }
        protected static string SerializeGuid(Guid guid) {
            return Base64.ToBase64(guid);
        }
        protected static Guid GetGuid(string attrValue) {
            if (attrValue.IsEmpty()) {
                return Guid.Empty;
            }
            return Base64.GuidFromBase64(attrValue);
        }
    }
}
