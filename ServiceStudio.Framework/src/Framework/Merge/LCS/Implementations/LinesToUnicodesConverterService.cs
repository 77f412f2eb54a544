using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Framework.Merge.LCS.Implementations {
    //Enconding: we replace each distinct line of a text with its corresponding unicode char.
    //Decoding: we replace each unicode char with its corresponding line text
    internal class LinesToUnicodesConverterService {

        public const char NewLineChar = '\n';
        internal const string NullCharacterString = "\0";

        private readonly List<string> lineArray;
        private readonly IList<string> convertedTexts;
        private readonly Dictionary<String, int> lineHash;

        public LinesToUnicodesConverterService() {
            lineArray = new List<string>();
            convertedTexts = new List<string>();
            lineHash = new Dictionary<string, int>();

            //So that unicode 1 = \x00001.
            lineArray.Add(string.Empty);
            lineHash.Add(string.Empty, 0);
        }

        public string Encode(string text) {
            return this.LinesToUnicodes(text, this.lineHash);
        }

        public string Decode(char unicode) {
            // Characters beyond the lines seen so far decode to null rather than throwing.
            if (unicode >= lineArray.Count) {
                return null;
            }

            return lineArray[unicode];
        }

        public string Decode(string encodedText) {
            // Lines are rejoined with '\n' only, so any '\r' stays inside the line text it was
            // split with.
            return string.Join(NewLineChar.ToString(), this.DecodeAsLines(encodedText));
        }

        private IList<string> DecodeAsLines(string text) {
            IList<string> chars = new List<string>();
            for (int i = 0; i < text.Length; i++) {
                chars.Add(this.Decode(text[i]));
            }

            return chars;
        }

        /// <summary>
        /// Identical lines across every text encoded by this instance share one character, which
        /// lets LCS compare texts line by line. Null or empty input is returned unchanged.
        /// </summary>
        private string LinesToUnicodes(string text, Dictionary<string, int> lineHash) {
            if (StringUtils.IsEmpty(text)) {
                return text;
            }

            int lineStart = 0;
            int lineEnd = -1;
            StringBuilder unicodes = new StringBuilder();
            // The loop runs once more after the last '\n': "a\n" yields "a" then an empty line,
            // two characters, so a trailing newline survives decoding.
            while (lineEnd < text.Length) {
                lineEnd = text.IndexOf(NewLineChar, lineStart);
                if (lineEnd == -1) {
                    lineEnd = text.Length;
                }

                // JavaSubstring takes a start and an end index here, not a length; lineEnd itself
                // is excluded, dropping the '\n'.
                string line = text.JavaSubstring(lineStart, lineEnd);
                // Near the end of the char range the rest of the text is kept as one line; one
                // char is left for each of the up to three texts an instance encodes, so no index
                // wraps past char.MaxValue.
                if (!lineHash.ContainsKey(line) && lineArray.Count >= char.MaxValue - 2) {
                    line = text.Substring(lineStart);
                    lineEnd = text.Length;
                }
                lineStart = lineEnd + 1;

                int unicodelChar = -1;
                if (lineHash.ContainsKey(line)) {
                    unicodelChar = lineHash[line];
                } else {
                    lineArray.Add(line);
                    unicodelChar = lineArray.Count - 1;
                    lineHash.Add(line, unicodelChar);
                }
                // The index is cast to char; the rest-of-text line above keeps it within range.
                unicodes.Append((char)unicodelChar);
            }

            string result = unicodes.ToString();
            convertedTexts.Add(result);

            return result;
        }

        public Boolean IsEmptyText(string text) {
            return String.Equals(text, NullCharacterString);
        }
    }
}
