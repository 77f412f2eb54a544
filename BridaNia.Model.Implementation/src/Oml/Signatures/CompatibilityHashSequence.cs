/*
 * Holds object key and Guid pairs and turns them to and from text, one 'key:base64guid' row per
 * line. IsCompatibleWith requires every pair of this sequence to also appear in the producer
 * sequence.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Model.Implementation.Oml.Signatures {
    public class CompatibilityHashSequence {

        const Char SequenceElementSeparator = '\n';
        const Char KeyHashSeparator = ':';

        IList<Pair<ObjectKey, Guid>> sequence = new List<Pair<ObjectKey, Guid>>();

        public CompatibilityHashSequence() {}
        public void Add(ObjectKey originalKey, Guid compatibilityHash) {
            sequence.Add(Pair.Create(originalKey, compatibilityHash));
        }
        public bool IsCompatibleWith(CompatibilityHashSequence producer) {
            // An empty sequence is compatible with any producer, and duplicates in either list
            // make no difference.
            return sequence.All(s => producer.sequence.Contains(s));
        }
        public static CompatibilityHashSequence Deserialize(string stream) {
            var result = new CompatibilityHashSequence();
            // The empty string yields an empty sequence instead of one malformed row.
            if (stream == "") {
                return result;
            }
            string[] rows = stream.Split(SequenceElementSeparator);
            foreach (string row in rows) {
                // Splits at the first ':', so a row without one makes Substring throw.
                var separatorIndex = row.IndexOf(KeyHashSeparator);
                ObjectKey objectKey = ObjectKey.Parse(row.Substring(0, separatorIndex));
                Guid hash = Base64.GuidFromBase64(row.Substring(separatorIndex + 1));
                result.Add(objectKey, hash);
            }
            return result;
        }
        public String Serialize() {
            // Sorting by key makes the text independent of the order of Add calls.
            return sequence.OrderBy(s => s.First).Select(s => s.First + KeyHashSeparator.ToString() + Base64.ToBase64(s.Second)).StrCat(SequenceElementSeparator.ToString());
        }
    }
}
