/*
 * Extends the base signature with a full XML signature, a Guid derived from it, a hidden flag and
 * an optional parent key, and serializes all of it to and from an 'obj' element. Save writes the
 * base attributes through InnerSave, then fSH, h and pOK, and appends the full signature as the
 * only child. The reader constructor reads the same attributes and takes the first child element
 * back as FullSignature.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    /// <summary>
    /// This represents a signature for every element, but allows all the details needed to
    /// export/import the objects 
    /// </summary>
    public sealed class FullElementSignature : ElementSignature {

        public readonly Guid FullSignatureHash;
        public readonly XElement FullSignature;
        public readonly Boolean Hidden;
        public readonly ObjectKey ParentOriginalKey;

        private FullElementSignature() { }

        public FullElementSignature(ObjectKey originalKey, XElement compatibilitySignature, IEnumerable<GlobalObjectKey> externalDependencies, XElement fullSignature, bool hidden, ObjectKey parentOriginalKey)
            : base(originalKey, compatibilitySignature, externalDependencies) {
            // The Guid is computed from the element here, while the reader constructor takes it
            // from fSH instead of recomputing it.
            FullSignatureHash = fullSignature.ToGuid();
            FullSignature = fullSignature;
            Hidden = hidden;
            ParentOriginalKey = parentOriginalKey;
        }

        public FullElementSignature(XElementReader reader) : base(reader) {
            FullSignatureHash = GetGuid(reader.GetAttribute("fSH"));
            // Any value other than 'y', including a missing attribute, leaves Hidden false, which
            // matches Save writing h only when it is true.
            if (reader.GetAttribute("h") == "y") {
                Hidden = true;
            }
            var parentOriginalKeyAttr = reader.GetAttribute("pOK");
            // An absent pOK leaves ParentOriginalKey null.
            if (!parentOriginalKeyAttr.IsEmpty()) {
                ParentOriginalKey = ObjectKey.Parse(parentOriginalKeyAttr);
            }
            FullSignature = GetFullSignature(reader).ToXElement();
        }

        public static XElementReader GetFullSignature(XElementReader reader) {
            return reader.FirstElement();
        }
        public XElement Save() {
            XElement result = new XElement("obj");
            var outerElement = result;
            InnerSave(outerElement);
            if (!FullSignatureHash.Equals(Guid.Empty)) {
                result.AddAttribute("fSH", SerializeGuid(FullSignatureHash));
            }
            if (Hidden) {
                result.AddAttribute("h", "y");
            }
            if (ParentOriginalKey != null) {
                result.AddAttribute("pOK", ParentOriginalKey.ToString());
            }
            // LINQ to XML attaches the FullSignature element itself the first time. Once it has a
            // parent, later calls add a copy instead.
            result.Add(FullSignature);
            return result;
        }
        public override string ToString() {
            return base.ToString() + Environment.NewLine
                + "FullSignatureHash: " + SerializeGuid(FullSignatureHash) + Environment.NewLine
                + "FullSignature:" + Environment.NewLine + FullSignature?.ToString() + Environment.NewLine
                + "Hidden: " + Hidden.ToString() + Environment.NewLine
                + "ParentOriginalKey: " + (ParentOriginalKey == null ? "<null>" : ParentOriginalKey.ToString()); 
        }
    }
}
