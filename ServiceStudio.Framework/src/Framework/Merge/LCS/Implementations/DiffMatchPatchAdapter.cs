/*
 * Diffs two sequences of LCSAtom. Each sequence is flattened to a string in which the converter
 * turns language elements into single marker characters, diff_match_patch runs on those strings in
 * word or line mode, and the result is rebuilt as two decorated atom sequences tagged Equal,
 * LocalOnly or ForeignOnly. The work runs on the first read of either decorated sequence and is
 * cached in fields, and the three-way sequence is built from those cached results. Line mode turns
 * each line into one character and then expands the diffs back to one diff per line, adjusting the
 * trailing diffs for final newlines. Word mode splits the text into tokens with a regular
 * expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System.Text.RegularExpressions;
using System.Text;
using BridaNia.FrameworkExtensions;
using diff_match_patch = DiffMatchPatch.diff_match_patch;
using Diff = DiffMatchPatch.Diff;
using Operation = DiffMatchPatch.Operation;

namespace ServiceStudio.Framework.Merge.LCS.Implementations
{
    public class DiffMatchPatchAdapter : diff_match_patch, IDiffTextService
    {
        /// <summary>
        /// Input atoms for each side, read once in the constructor.
        /// </summary>
        private IEnumerable<LCSAtom> leftSequence;
        private IEnumerable<LCSAtom> rightSequence;
        /// <summary>
        /// Cached results, null until RunLCS fills both in one pass.
        /// </summary>
        private IEnumerable<LCSAtom> diffedLeftSequence;
        private IEnumerable<LCSAtom> diffedRightSequence;
        /// <summary>
        /// Cached merged sequence, null until Get3WayDecoratedSequence first runs.
        /// </summary>
        private IEnumerable<LCSAtom> threeWayDiffedSequence;
        private LCSStringMinimumDetailLevel granularity;

        /// <summary>
        /// Both getters are always asked for Line-level atoms. The granularity argument only
        /// chooses the diff mode used later in RunLCS.
        /// </summary>
        public DiffMatchPatchAdapter(Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> leftSequenceGetter, Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> rightSequenceGetter, LCSStringMinimumDetailLevel granularity)
        {
            this.leftSequence = leftSequenceGetter(LCSStringMinimumDetailLevel.Line);
            this.rightSequence = rightSequenceGetter(LCSStringMinimumDetailLevel.Line);
            this.granularity = granularity;
        }

        /// <summary>
        /// The first read runs the whole diff, which fills both sides, so a later read of
        /// DecoratedRightSequence returns the cached list without running it again.
        /// </summary>
        public IEnumerable<LCSAtom> DecoratedLeftSequence
        {
            get
            {
                if (this.diffedLeftSequence != null)
                    return this.diffedLeftSequence;

                RunLCS();
                return this.diffedLeftSequence;
            }
        }

        public IEnumerable<LCSAtom> DecoratedRightSequence
        {
            get
            {
                if (this.diffedRightSequence != null)
                    return this.diffedRightSequence;

                RunLCS();
                return this.diffedRightSequence;
            }
        }

        /// <summary>
        /// Reading the two decorated properties here runs RunLCS if it has not run yet.
        /// </summary>
        public IEnumerable<LCSAtom> Get3WayDecoratedSequence()
        {
            if (this.threeWayDiffedSequence != null)
                return this.threeWayDiffedSequence;

            this.threeWayDiffedSequence = MergeSequences(this.DecoratedLeftSequence, this.DecoratedRightSequence);
            return this.threeWayDiffedSequence;
        }

        /// <summary>
        /// Fills both diffed fields together, which is what lets the two properties share one run.
        /// </summary>
        private void RunLCS()
        {
            // With nothing on either side, both results are empty lists and no converter or diff
            // is built.
            if (this.leftSequence.IsEmpty() && this.rightSequence.IsEmpty())
            {
                this.diffedLeftSequence = new List<LCSAtom>();
                this.diffedRightSequence = new List<LCSAtom>();
                return;
            }

            // One converter is built from both sequences and used for both strings and for
            // decoding, so the markers in the diff output can be mapped back to elements from
            // either side.
            LanguageElementToUnicodeConverter converter = new LanguageElementToUnicodeConverter(this.leftSequence, this.rightSequence);

            string leftString = converter.ConvertToStringReplacingLanguageElementsByUnicodeChars(this.leftSequence);
            string rightString = converter.ConvertToStringReplacingLanguageElementsByUnicodeChars(this.rightSequence);

            IList<Diff> diffList;
            switch (this.granularity)
            {
                case LCSStringMinimumDetailLevel.Word:
                    diffList = diff_WordsMode(leftString, rightString);
                    break;
                case LCSStringMinimumDetailLevel.Line:
                    diffList = diff_LinesMode(leftString, rightString);
                    break;
                // Only Word and Line are handled. Any other level throws, and the cached fields
                // stay null.
                default:
                    throw new System.InvalidOperationException("Unexpected granularity");
            }

            Pair<IEnumerable<LCSAtom>, IEnumerable<LCSAtom>> diffedLeftRightSequencesPair = ComputeAtomsSequencePair(diffList, converter);

            this.diffedLeftSequence = diffedLeftRightSequencesPair.First;
            this.diffedRightSequence = diffedLeftRightSequencesPair.Second;
        }

        /// <summary>
        /// Walks each diff character by character. Marker characters become element atoms, and runs
        /// of other characters become one text atom. A DELETE goes only to the left list, an INSERT
        /// only to the right, and an EQUAL to both. For example, an EQUAL diff holding "ab", a
        /// marker, then "c" gives each side the atoms "ab", the element, and "c", in that order.
        /// </summary>
        private Pair<IEnumerable<LCSAtom>, IEnumerable<LCSAtom>> ComputeAtomsSequencePair(IList<Diff> diffList, LanguageElementToUnicodeConverter languageElementToUnicodeConverter)
        {
            StringBuilder sb = new StringBuilder();
            List<LCSAtom> leftDiffedSeq = new List<LCSAtom>();
            List<LCSAtom> rightDiffedSeq = new List<LCSAtom>();

            foreach (Diff diff in diffList)
            {
                string text = diff.text;
                for (int i = 0; i < text.Length; ++i)
                {
                    char c = text[i];
                    if (languageElementToUnicodeConverter.ContainsUnicode(c))
                    {
                        // Pending plain text is flushed before the element atom so that atom order
                        // follows the text.
                        if (!sb.IsEmpty())
                        {
                            AddAtomsToSequences(diff, sb.ToString(), ref leftDiffedSeq, ref rightDiffedSeq);
                            sb.Clear();
                        }
                        var languageElementMap = languageElementToUnicodeConverter.GetLanguageElementFromUnicode(c);
                        if (diff.operation.IsOneOf(Operation.DELETE, Operation.EQUAL))
                        {
                            // The left list gets the element's left object and the right list its
                            // right object, both with the same display value.
                            leftDiffedSeq.Add(buildLCSAtom(languageElementMap.DisplayValue, languageElementMap.LeftAbstractObject, convertToLCSOperation(diff.operation)));
                        }
                        if (diff.operation.IsOneOf(Operation.INSERT, Operation.EQUAL))
                        {
                            rightDiffedSeq.Add(buildLCSAtom(languageElementMap.DisplayValue, languageElementMap.RightAbstractObject, convertToLCSOperation(diff.operation)));
                        }
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }

                // Flushes any text after the last marker. The buffer never carries over between
                // diffs, whose operations may differ.
                if (!sb.IsEmpty())
                {
                    AddAtomsToSequences(diff, sb.ToString(), ref leftDiffedSeq, ref rightDiffedSeq);
                    sb.Clear();
                }
            }

            return Pair.Create<IEnumerable<LCSAtom>, IEnumerable<LCSAtom>>(leftDiffedSeq, rightDiffedSeq);
        }

        /// <summary>
        /// For an EQUAL diff, a separate LCSAtom is built for each side instead of one shared
        /// instance.
        /// </summary>
        private void AddAtomsToSequences(Diff diff, string text, ref List<LCSAtom> leftDiffedSeq, ref List<LCSAtom> rightDiffedSeq)
        {
            LCSAtom atom;
            if (diff.operation.IsOneOf(Operation.DELETE, Operation.EQUAL))
            {
                atom = buildLCSAtom(text, convertToLCSOperation(diff.operation));
                leftDiffedSeq.Add(atom);
            }
            if (diff.operation.IsOneOf(Operation.INSERT, Operation.EQUAL))
            {
                atom = buildLCSAtom(text, convertToLCSOperation(diff.operation));
                rightDiffedSeq.Add(atom);
            }
        }

        private LCSAtom buildLCSAtom(string displayValue, AbstractObject obj, LCSOperation op)
        {
            LCSAtom atom = new LCSAtom(displayValue, obj);
            atom.Operation = op;
            return atom;
        }

        /// <summary>
        /// Plain text atoms use the same string for both constructor arguments.
        /// </summary>
        private LCSAtom buildLCSAtom(string value, LCSOperation op)
        {
            LCSAtom atom = new LCSAtom(value, value);
            atom.Operation = op;
            return atom;
        }

        /// <summary>
        /// Interleaves the two sides. When both current atoms are Equal, the left one is taken and
        /// both indices advance. Otherwise a pending LocalOnly atom from the left goes first, then
        /// ForeignOnly atoms from the right. For example, left [Equal a, LocalOnly b, Equal c] and
        /// right [Equal a, ForeignOnly x, Equal c] give a, b, x, c.
        /// </summary>
        private IEnumerable<LCSAtom> MergeSequences(IEnumerable<LCSAtom> sequenceA, IEnumerable<LCSAtom> sequenceB)
        {
            List<LCSAtom> results = new List<LCSAtom>();
            int sequenceACount = sequenceA.Count();
            int sequenceBCount = sequenceB.Count();
            int i = 0, j = 0;
            while (i < sequenceACount || j < sequenceBCount)
            {
                bool hasMoreAtomsInSequenceA = i < sequenceACount;
                bool hasMoreAtomsInSequenceB = j < sequenceBCount;
                LCSAtom atomA = hasMoreAtomsInSequenceA ? sequenceA.ElementAt(i) : null;
                LCSAtom atomB = hasMoreAtomsInSequenceB ? sequenceB.ElementAt(j) : null;

                if (hasMoreAtomsInSequenceA && hasMoreAtomsInSequenceB && atomA.Operation == LCSOperation.Equal && atomB.Operation == LCSOperation.Equal)
                {
                    results.Add(atomA);
                    i++;
                    j++;
                }
                else if (hasMoreAtomsInSequenceA && atomA.Operation == LCSOperation.LocalOnly)
                {
                    results.Add(atomA);
                    i++;
                }
                else if (hasMoreAtomsInSequenceB && atomB.Operation == LCSOperation.ForeignOnly)
                {
                    results.Add(atomB);
                    j++;
                }
            }

            return results;
        }

        /// <summary>
        /// DELETE means text only in the left string, so it maps to LocalOnly. INSERT means text
        /// only in the right string, so it maps to ForeignOnly.
        /// </summary>
        private LCSOperation convertToLCSOperation(Operation operation)
        {
            switch (operation)
            {
                case Operation.EQUAL: return LCSOperation.Equal;
                case Operation.DELETE: return LCSOperation.LocalOnly;
                case Operation.INSERT: return LCSOperation.ForeignOnly;
                default: return LCSOperation.Undefined;
            }
        }

        /// <summary>
        /// One service instance encodes both texts and later decodes the diffs. diff_main runs with
        /// its line-level speedup turned off, and the result is expanded back into line diffs.
        /// </summary>
        private IList<Diff> diff_LinesMode(String text1, String text2)
        {
            LinesToUnicodesConverterService unicodeConverterService = new LinesToUnicodesConverterService();

            String linesToUnicodesText1 = unicodeConverterService.Encode(text1);
            String linesToUnicodesText2 = unicodeConverterService.Encode(text2);

            List<Diff> diffs = diff_main(linesToUnicodesText1, linesToUnicodesText2, false);
            return ReplaceUnicodesByLines(diffs, unicodeConverterService);
        }

        protected List<Diff> diff_WordsMode(string text1, string text2)
        {
            // The returned array holds the encoded first text, the encoded second text and the
            // token list, in that order.
            object[] wordsToCharsResult = diff_WordsToChars(text1, text2);
            String wordsChars1 = (String)(wordsToCharsResult[0]);
            String wordsChars2 = (String)(wordsToCharsResult[1]);
            List<string> wordArray = (List<string>)(wordsToCharsResult[2]);
            List<Diff> diffs = diff_main(wordsChars1, wordsChars2, false);
            // The token list is indexed by character code, so the library's line expansion swaps
            // each character back to its token.
            diff_charsToWords(diffs, wordArray);
            return diffs;
        }

        /// <summary>
        /// Both texts share one token list and dictionary, so a token that appears in both texts
        /// gets the same character in both strings.
        /// </summary>
        protected object[] diff_WordsToChars(String text1, String text2)
        {
            List<String> wordArray = new List<String>();
            Dictionary<String, int> wordHash = new Dictionary<String, int>();
            // '\x00' is a valid character, but various debuggers don't like it.
            // So we'll insert a junk entry to avoid generating a null character.
            wordArray.Add(string.Empty);

            String wordsChars1 = diff_wordsToCharsMunge(text1, wordArray, wordHash);
            String wordsChars2 = diff_wordsToCharsMunge(text2, wordArray, wordHash);
            return new object[] { wordsChars1, wordsChars2, wordArray };
        }

        /// <summary>
        /// Each match is a run of whitespace that excludes newlines, a run of word characters, or
        /// one single other character, newline included. For example, "foo  bar\n" gives "foo", "
        /// ", "bar" and "\n".
        /// </summary>
        private static Regex wordRegexp = new Regex(@"[^\S\n]+|\w+|\W", RegexOptions.Compiled);

        /// <summary>
        /// A new token gets the next index in the list, and a repeated token reuses its stored
        /// index. For example, "a b a" on an empty list gives indices 1, 2, 3, 2, 1, since index 0
        /// holds the junk entry.
        /// </summary>
        private string diff_wordsToCharsMunge(String text, List<string> wordArray, Dictionary<string, int> wordHash)
        {
            StringBuilder chars = new StringBuilder();
            var matches = wordRegexp.Matches(text);
            foreach (Match match in matches)
            {
                if (wordHash.ContainsKey(match.Value))
                {
                    chars.Append((char)(wordHash[match.Value]));
                }
                else
                {
                    wordArray.Add(match.Value);
                    wordHash.Add(match.Value, wordArray.Count - 1);
                    chars.Append((char)(wordArray.Count - 1));
                }
            }
            return chars.ToString();
        }

        protected void diff_charsToWords(ICollection<Diff> diffs, List<string> wordArray)
        {
            diff_charsToLines(diffs, wordArray);
        }

        /// <summary>
        /// The trailing diffs are found and the newline flag is read before any removal. After
        /// that, each diff is expanded with one output diff per encoded character, and the trailing
        /// diffs get the special end-of-text handling. A trailing diff that has been removed is no
        /// longer in the list, so it is skipped.
        /// </summary>
        private IList<Diff> ReplaceUnicodesByLines(IList<Diff> diffs, LinesToUnicodesConverterService unicodeConverterService)
        {
            // GetLastDiffs calls Last, so the empty list must be returned before it runs.
            if (diffs.IsEmpty()) return diffs;

            List<Diff> result = new List<Diff>();
            List<Diff> lastDiffs = GetLastDiffs(diffs);
            bool lastEqualDiffEndsWithNewLine = IsLastEqualDiffEndingWithNewLine(lastDiffs);

            RemoveUnnecessaryDiffs(diffs, lastDiffs, unicodeConverterService);

            foreach (Diff diff in diffs)
            {
                if (lastDiffs.Any(d => (object)d == (object)diff))
                {
                    LastUnicodeDiffToLines(result, lastDiffs, diff, unicodeConverterService, lastEqualDiffEndsWithNewLine);
                    continue;
                }

                NonLastUnicodeDiffToLines(result, diff, unicodeConverterService);
            }

            return result;
        }

        /// <summary>
        /// Only a pair of trailing diffs is checked. The flag is set when the EQUAL one's encoded
        /// text ends with the '\0' character.
        /// </summary>
        private bool IsLastEqualDiffEndingWithNewLine(IList<Diff> lastDiffs)
        {
            if (lastDiffs.Count == 2)
            {
                var equalDiff = lastDiffs.FirstOrDefault(d => d.operation == Operation.EQUAL);
                if (equalDiff != null && equalDiff.text.EndsWith("\0", System.StringComparison.Ordinal))
                    return true;
            }

            return false;
        }

        private void RemoveUnnecessaryDiffs(IList<Diff> diffs, IList<Diff> lastDiffs, LinesToUnicodesConverterService unicodeConverterService)
        {
            // remove unnecessary diff to avoid duplicate blank lines at the diffs list's end
            if (lastDiffs.Count == 1 && lastDiffs[0].operation == Operation.EQUAL && unicodeConverterService.IsEmptyText(lastDiffs[0].text))
            {
                // in case of last unicode is blank line in equal diff
                diffs.RemoveLast();
                return;
            }
            else
            {
                // Only applies when the trailing diffs hold no EQUAL. The first of them whose text
                // the service calls empty is removed from the list.
                var emptyDiff = lastDiffs.FirstOrDefault(d => unicodeConverterService.IsEmptyText(d.text));
                if (emptyDiff != null)
                {
                    // in case of last unicode is blank line in delete or insert diff
                    if (!lastDiffs.Any(d => d.operation == Operation.EQUAL))
                    {
                        diffs.RemoveFirst(c => (object)c == (object)emptyDiff);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the final diff, preceded by the one before it when the final diff is not EQUAL.
        /// For example, [EQUAL, DELETE, INSERT] gives [DELETE, INSERT], [EQUAL, INSERT] gives
        /// [EQUAL, INSERT], and [DELETE, EQUAL] gives [EQUAL].
        /// </summary>
        private List<Diff> GetLastDiffs(IList<Diff> diffs)
        {
            List<Diff> lastDiffs = new List<Diff>();
            if (diffs.Last().operation != Operation.EQUAL && diffs.Count >= 2)
            {
                lastDiffs.Add(diffs.ElementAt(diffs.Count - 2));
            }
            lastDiffs.Add(diffs.Last());

            return lastDiffs;
        }

        /// <summary>
        /// Each encoded character becomes its own diff with the same operation. For example, a
        /// DELETE of three characters becomes three DELETE diffs, each holding one decoded line
        /// plus "\n".
        /// </summary>
        private void NonLastUnicodeDiffToLines(IList<Diff> diffs, Diff diff, LinesToUnicodesConverterService unicodeConverterService)
        {
            for (int i = 0; i < diff.text.Length; i++)
            {
                diffs.Add(new Diff(diff.operation, unicodeConverterService.Decode(diff.text[i]) + "\n"));
            }
        }

        /// <summary>
        /// Every character but the last is expanded with a newline. The last one is decoded without
        /// a newline, so the output does not add a line break the text lacked.
        /// </summary>
        private void LastUnicodeDiffToLines(IList<Diff> diffs, IList<Diff> lastDiffs, Diff diff, LinesToUnicodesConverterService unicodeConverterService, bool lastEqualDiffEndsWithNewLine)
        {
            // When the flag is set, each non-EQUAL trailing diff starts with a separate "\n" diff.
            if (lastEqualDiffEndsWithNewLine && diff.operation != Operation.EQUAL)
            {
                diffs.Add(new Diff(diff.operation, "\n"));
            }

            int i = 0;
            for (; i < diff.text.Length - 1; i++)
            {
                diffs.Add(new Diff(diff.operation, unicodeConverterService.Decode(diff.text[i]) + "\n"));
            }

            String decodedUnicode = unicodeConverterService.Decode(diff.text[i]);

            // An empty decoded last line is dropped when earlier lines were emitted or the flag is
            // set. Otherwise it is emitted as a lone "\n".
            if (decodedUnicode == System.String.Empty)
            {
                if (diff.text.Length > 1 || lastEqualDiffEndsWithNewLine)
                {
                    return;
                }

                decodedUnicode = "\n";
            }

            diffs.Add(new Diff(diff.operation, decodedUnicode));

            // When an EQUAL is followed by a DELETE or INSERT whose text is not empty, a "\n" with
            // that other operation is added after the EQUAL's last line.
            if (lastDiffs.Count == 2 && diff.operation == Operation.EQUAL)
            {
                Diff nonEqualDiff = lastDiffs.First(c => (object)c != (object)diff);
                if (!unicodeConverterService.IsEmptyText(nonEqualDiff.text))
                {
                    diffs.Add(new Diff(nonEqualDiff.operation, "\n"));
                }
            }
        }
    }
}
