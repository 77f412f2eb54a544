/*
 * Encodes the abstract-object atoms of two or three LCS sequences as single characters from U+E000
 * upward, the start of the Unicode Private Use Area, so the sequences can be compared as strings
 * and then decoded. The constructor builds both maps once. It pairs each left abstract-object atom
 * with the first equal right atom, and with an equal base atom if there is one. Each pair gets one
 * new character, registered under every distinct key in the pair. The conversion methods and
 * lookups only read these maps afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Merge.LCS.Implementations {
    public partial class LanguageElementToUnicodeConverter {
        /// <summary>
        /// Each key of a pair (left, plus right or base when they differ) points to the same entry,
        /// so an atom from any side encodes to the same character.
        /// </summary>
        Dictionary<ObjectKey, LanguageElementMap> keyToAbstractObjectsUnicodeCharMap;
        /// <summary>
        /// Holds one entry per assigned character; only matched pairs are added, so unmatched left
        /// atoms have no character here.
        /// </summary>
        Dictionary<char, LanguageElementMap> charToAbstractObjectsUnicodeCharMap;

        private IEnumerable<LCSAtom> leftSequence;
        private IEnumerable<LCSAtom> rightSequence;
        private IEnumerable<LCSAtom> baseSequence;

        /// <summary>
        /// Next character to hand out; it advances by one for each pair created.
        /// </summary>
        private int unicodeChar = 0xE000;

        /// <summary>
        /// With no base sequence, baseSequence stays null and the fill step uses an empty base
        /// list.
        /// </summary>
        public LanguageElementToUnicodeConverter(IEnumerable<LCSAtom> leftSequence, IEnumerable<LCSAtom> rightSequence) {
            this.leftSequence = leftSequence;
            this.rightSequence = rightSequence;
            FillAbstractObjectsUnicodeCharMaps();
        }

        public LanguageElementToUnicodeConverter(IEnumerable<LCSAtom> leftSequence, IEnumerable<LCSAtom> rightSequence, IEnumerable<LCSAtom> baseSequence) {
            this.leftSequence = leftSequence;
            this.rightSequence = rightSequence;
            this.baseSequence = baseSequence;
            FillAbstractObjectsUnicodeCharMaps();
        }

        public string ConvertToStringReplacingLanguageElementsByUnicodeChars(IEnumerable<LCSAtom> seq) {
            StringBuilder seqStringBuilder = new StringBuilder();
            foreach (LCSAtom seqElement in seq) {
                AbstractObject seqElementValue = seqElement.Value as AbstractObject;
                if (seqElementValue != null && keyToAbstractObjectsUnicodeCharMap.ContainsKey(seqElementValue.Key)) {
                    seqStringBuilder.Append(keyToAbstractObjectsUnicodeCharMap[seqElementValue.Key].UnicodeChar);
                } else {
                    seqStringBuilder.Append(seqElement.DisplayValue);
                }
            }
            return seqStringBuilder.ToString();
        }

        public string ReplaceUnicodeCharsToLanguageElements(string text) {
            // With no pairs, nothing could be decoded, so the input comes back unchanged.
            if (text == null || charToAbstractObjectsUnicodeCharMap.IsEmpty()) {
                return text;
            }

            StringBuilder result = new StringBuilder();
            foreach (char c in text) {
                if (charToAbstractObjectsUnicodeCharMap.ContainsKey(c)) {
                    LanguageElementMap languageElement = charToAbstractObjectsUnicodeCharMap[c];
                    // DisplayValue comes from the left atom when the pair was made, so a renamed
                    // right object decodes to its left text.
                    result.Append(languageElement.DisplayValue);
                } else {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public bool ContainsUnicode(char character) {
            return charToAbstractObjectsUnicodeCharMap.ContainsKey(character);
        }

        /// <summary>
        /// Returns null for any character that was never assigned to a pair.
        /// </summary>
        public LanguageElementMap GetLanguageElementFromUnicode(char character) {
            if (charToAbstractObjectsUnicodeCharMap.ContainsKey(character)) {
                return charToAbstractObjectsUnicodeCharMap[character];
            }
            return null;
        }

        private void FillAbstractObjectsUnicodeCharMaps() {
            keyToAbstractObjectsUnicodeCharMap = new Dictionary<ObjectKey, LanguageElementMap>();
            charToAbstractObjectsUnicodeCharMap = new Dictionary<char, LanguageElementMap>();

            // The right and base filters are copied to lists because matched atoms are removed
            // from them. This lets each right or base atom pair with at most one left atom.
            IEnumerable<LCSAtom> leftSequenceOfAbstractObjects = leftSequence.Where(s => s.Value != null && s.Value is AbstractObject);
            List<LCSAtom> rightSequenceOfAbstractObjects = rightSequence.Where(s => s.Value != null && s.Value is AbstractObject).ToList();
            List<LCSAtom> baseSequenceOfAbstractObjects = (baseSequence != null) ? baseSequence.Where(s => s.Value != null && s.Value is AbstractObject).ToList() : new List<LCSAtom>();

            // If either side has no abstract objects, both maps stay empty and every conversion
            // falls back to display values.
            if (leftSequenceOfAbstractObjects.IsEmpty() || rightSequenceOfAbstractObjects.IsEmpty()) {
                return;
            }

            AbstractObject leftAbstractObject = null, rightAbstractObject = null;
            foreach (LCSAtom element in leftSequenceOfAbstractObjects) {
                LCSAtom rightElement = null;

                leftAbstractObject = (AbstractObject)element.Value;

                //If the element has not been processed yet, (should not be, but these are just safety checks) process it.
                if (!keyToAbstractObjectsUnicodeCharMap.ContainsKey(leftAbstractObject.Key)) {
                    //Search the right sequence for its correspondent entry. If found, remove it from the right sequence collection of abstract objects
                    rightElement = rightSequenceOfAbstractObjects.FirstOrDefault(r => r.Equals(element));
                    // Matching uses LCSAtom.Equals. A left atom with no equal right atom gets no
                    // character.
                    if (rightElement != null) {
                        rightSequenceOfAbstractObjects.Remove(rightElement);
                        rightAbstractObject = (AbstractObject)rightElement.Value;

                        //Create a new langage element map and fill it with both the left and right corresponding unicode chars. 
                        LanguageElementMap languageElementMap = new LanguageElementMap(GetNewUnicodeChar(), element.DisplayValue, leftAbstractObject, rightAbstractObject);
                        keyToAbstractObjectsUnicodeCharMap.Add(leftAbstractObject.Key, languageElementMap);
                        // Dictionary.Add throws on a duplicate key, so the right key is added only
                        // when it differs from the left one.
                        if (!rightAbstractObject.Key.Equals(leftAbstractObject.Key)) {
                            keyToAbstractObjectsUnicodeCharMap.Add(rightAbstractObject.Key, languageElementMap);
                        }

                        //Search the base sequence for a correspondent entry (in order to support renames and such). Ignore null base elements.
                        LCSAtom baseElement = baseSequenceOfAbstractObjects.FirstOrDefault(r => r.Equals(element));
                        // A base match only adds its key when it differs from both the left and
                        // right keys. This lets base atoms with another key still encode to the
                        // pair's character.
                        if (baseElement != null && baseElement.Value != null) {
                            baseSequenceOfAbstractObjects.Remove(baseElement);
                            ObjectKey baseKey = ((AbstractObject)baseElement.Value).Key;
                            if (!baseKey.Equals(leftAbstractObject.Key) && !baseKey.Equals(rightAbstractObject.Key)) {
                                keyToAbstractObjectsUnicodeCharMap.Add(baseKey, languageElementMap);
                            }
                        }

                        // The character is registered last, once per pair, after all keys have
                        // been mapped.
                        charToAbstractObjectsUnicodeCharMap.Add(languageElementMap.UnicodeChar, languageElementMap);
                    }
                }
            }
        }

        private char GetNewUnicodeChar() {
            // Post-increment: the first call returns U+E000 and the next returns U+E001.
            return (char)(this.unicodeChar++);
        }

        public partial class LanguageElementMap {
            /// <summary>
            /// Pairs one assigned character with its display text and the left and right objects it
            /// stands for.
            /// </summary>
            public LanguageElementMap(char unicodeChar, string displayValue, AbstractObject leftAbstractObject, AbstractObject rightAbstractObject) {
                this.UnicodeChar = unicodeChar;
                this.DisplayValue = displayValue;
                this.LeftAbstractObject = leftAbstractObject;
                this.RightAbstractObject = rightAbstractObject;
            }

            public char UnicodeChar { get; }
            public string DisplayValue { get; }
            public AbstractObject LeftAbstractObject { get; }
            public AbstractObject RightAbstractObject { get; }
        }
    }
}
