using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge.LCS;
using diff_match_patch = DiffMatchPatch.diff_match_patch;
using Diff = DiffMatchPatch.Diff;
using Patch = DiffMatchPatch.Patch;

namespace ServiceStudio.Framework.Merge.LCS.Implementations
{
    /// <summary>
    /// Service that merges three strings: the original (base), the left, and the right strings, by
    /// comparing them, line by line, and using the longest common subsequence algorithm to
    /// automatically identify normal changes and conflicts.
    /// This service relies on the LCS algorithm to check if there are conflicts, otherwise relies
    /// on a custom merge version we created to resolve conflicts
    /// </summary>
    public class MergeTextService : diff_match_patch, IMergeTextService
    {
        /// <summary>
        /// Every sequence getter call in this class passes Line directly, so this constant is never
        /// read by the shown code.
        /// </summary>
        private const LCSStringMinimumDetailLevel LCSSLevel = LCSStringMinimumDetailLevel.Line;

        /// <summary>
        /// Each getter is called again on every use rather than cached, so the sequences are
        /// rebuilt each time they are read.
        /// </summary>
        private Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> leftSequenceGetter;
        private Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> rightSequenceGetter;
        private Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> baseSequenceGetter;
        private LCSMergeResult mergeResult;
        private string mergedBase;
        private IDiffMappingService diffMappingService;

        internal MergeTextService(
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> leftSequenceGetter,
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> rightSequenceGetter,
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> baseSequenceGetter,
            IDiffMappingService diffMappingService)
        {
            this.leftSequenceGetter = leftSequenceGetter;
            this.rightSequenceGetter = rightSequenceGetter;
            this.baseSequenceGetter = baseSequenceGetter;
            this.diffMappingService = diffMappingService;
        }

        /// <summary>
        /// All public queries call RunMerge first, so any of them may be the one that triggers the
        /// merge; later calls reuse the cached result.
        /// </summary>
        public bool HasConflictingDifferences()
        {
            RunMerge();
            return !mergeResult.Success;
        }

        public string GetMergedText()
        {
            RunMerge();
            return mergeResult.Text;
        }

        public string GetBaseTextMergedWithNonConflictingDifferences()
        {
            RunMerge();

            // The merged base is computed once and cached, on top of the cached merge result.
            if (mergedBase == null)
            {
                // With no conflicts the right text is returned as is, not a merge of base with the
                // non-conflicting changes.
                if (mergeResult.Success)
                {
                    IEnumerable<LCSAtom> rightSequence = rightSequenceGetter(LCSStringMinimumDetailLevel.Line);
                    mergedBase = rightSequence.ConvertToString();
                }
                else
                {
                    // This path reads mergeResult.Conflicts, so it depends on RunMerge having run
                    // above.
                    mergedBase = RunOSCustomMergeOnBase();
                }
            }

            return mergedBase;
        }

        public IEnumerable<IMappedLines> GetLinesInConflict()
        {
            RunMerge();
            return mergeResult.Conflicts;
        }

        /// <summary>
        /// The merge runs at most once per instance. If the diff-match-patch pass fails, its result
        /// is replaced by the line-mapping merge, which also computes the conflict list.
        /// </summary>
        private void RunMerge()
        {
            if (mergeResult != null)
            {
                return;
            }

            // A failed result from RunLCSMerge has no conflicts, so the custom merge must follow
            // for GetLinesInConflict to report any.
            mergeResult = RunLCSMerge();

            if (!mergeResult.Success)
            {
                mergeResult = RunOSCustomMerge();
            }
        }

        private LCSMergeResult RunLCSMerge()
        {
            IEnumerable<LCSAtom> leftSequence = leftSequenceGetter(LCSStringMinimumDetailLevel.Line);
            IEnumerable<LCSAtom> rightSequence = rightSequenceGetter(LCSStringMinimumDetailLevel.Line);
            IEnumerable<LCSAtom> baseSequence = baseSequenceGetter(LCSStringMinimumDetailLevel.Line);

            // The converter is built from all three sequences so that the same language element
            // gets the same character in every string; that keeps the equality checks and patches
            // below consistent.
            var converter = new LanguageElementToUnicodeConverter(leftSequence, rightSequence, baseSequence);
            string leftString = converter.ConvertToStringReplacingLanguageElementsByUnicodeChars(leftSequence);
            string rightString = converter.ConvertToStringReplacingLanguageElementsByUnicodeChars(rightSequence);
            string baseString = converter.ConvertToStringReplacingLanguageElementsByUnicodeChars(baseSequence);

            // Identical sides need no merge, whatever the base holds.
            if (leftString == rightString)
            {
                return new LCSMergeResult(leftSequence.ConvertToString(), success: true);
            }

            // merging when base is empty and there are changes in left and right
            if (StringUtils.IsEmpty(baseString) && leftString != rightString && leftString != baseString && rightString != baseString)
            {
                // consider it as a conflict because it is impossible to identify a common ancestor
                return new LCSMergeResult(leftSequence.ConvertToString(), success: false);
            }

            // One encoder instance encodes all three strings so identical lines share one code.
            // Diffing these codes then makes each line an atomic unit for the diff.
            var encoder = new LinesToUnicodesConverterService();
            string leftStringEncoded = encoder.Encode(leftString);
            string rightStringEncoded = encoder.Encode(rightString);
            string baseStringEncoded = encoder.Encode(baseString);

            // Make patches from base into right
            List<Patch> toRight = PatchMakeWithoutSemanticCleanup(baseStringEncoded, rightStringEncoded);

            // Apply patches from right into the left sequence
            object[] patchResultLeft = patch_apply(toRight, leftStringEncoded);
            // If patching left fails, the right-side check below is skipped. The failed result is
            // still decoded and returned, and RunMerge then falls back to the custom merge.
            LCSMergeResult resultLeft = BuildLCSMergeResult(patchResultLeft);

            if (resultLeft.Success)
            {
                // Apply patches from left into right sequence
                List<Patch> toLeft = PatchMakeWithoutSemanticCleanup(baseStringEncoded, leftStringEncoded);
                // This is the reverse direction: changes from base to left applied onto right. A
                // clean merge must give the same text both ways.
                object[] patchResultRight = patch_apply(toLeft, rightStringEncoded);
                LCSMergeResult resultRight = BuildLCSMergeResult(patchResultRight);

                // If the merge successfully but in both directions we get different results
                // it means there is a conflict
                if (!resultRight.Success || resultLeft.Text != resultRight.Text)
                {
                    // return a failed merge
                    return new LCSMergeResult(leftSequence.ConvertToString(), success: false);
                }
            }

            // Decoding goes in the reverse order of encoding: first codes back to lines, then
            // characters back to language elements.
            string resultText = UnicodesToLines(resultLeft.Text, encoder);
            resultLeft.Text = converter.ReplaceUnicodeCharsToLanguageElements(resultText);
            return resultLeft;
        }

        private List<Patch> PatchMakeWithoutSemanticCleanup(string text1, string text2)
        {
            // Running the diff in line mode leaves the diff uncleaned, so patch_make builds
            // patches straight from the raw line-level diff.
            List<Diff> diffs = diff_main(text1, text2, checklines: true);
            return patch_make(text1, diffs);
        }

        /// <summary>
        /// Builds a LCS Merge result given inputs returned by DiffMatchPatch merge functions
        /// </summary>
        /// <param name="patchResult">Result returned by the DiffMatchPatch patch function
        /// Is a object[] containing as first element the resulting text and as second element
        /// an bool[] containing the success flag for each patch applied</param>
        /// <returns></returns>
        private LCSMergeResult BuildLCSMergeResult(object[] patchResult)
        {
            if (patchResult == null)
            {
                return null;
            }

            // The first element is the patched text and the second is the per-patch success array,
            // as returned by patch_apply.
            string text = patchResult.First() as string;
            bool[] success = patchResult.Second() as bool[];

            // Success requires a non-null success array with every patch applied. An empty array
            // counts as success.
            return new LCSMergeResult(text, success != null && !success.Any(b => !b));
        }

        private string UnicodesToLines(string text, LinesToUnicodesConverterService service)
        {
            return service.Decode(text);
        }

        private LCSMergeResult RunOSCustomMerge()
        {
            IDiffTextService leftDiffText = DiffTextServiceProvider.CreateDiffTextService(leftSequenceGetter, baseSequenceGetter, LCSStringMinimumDetailLevel.Line);
            IDiffTextService rightDiffText = DiffTextServiceProvider.CreateDiffTextService(rightSequenceGetter, baseSequenceGetter, LCSStringMinimumDetailLevel.Line);

            IEnumerable<DiffMapping> maps = diffMappingService.ComputeDiffMappings(leftDiffText.Get3WayDecoratedSequence(), rightDiffText.Get3WayDecoratedSequence());
            // A region counts as conflicting when both left and right differ from base in the same
            // mapping.
            bool areLinesWithConflict = maps.Any(map => map.LeftRange.Diff != DiffMapping.TextDiff.Equal && map.RightRange.Diff != DiffMapping.TextDiff.Equal);

            // The left lines of all mappings, concatenated, form the text that right-only patches
            // are applied onto.
            var leftLines = maps.SelectMany(m => m.LeftRange.Lines).ToList();
            IEnumerable<MergePatch> nonConflictingRightPatches = GetNonConflictingRightPatches(maps);
            string text = GeneratePatchedText(leftLines, nonConflictingRightPatches);

            IEnumerable<MergePatch> conflictingPatches = GetConflictingRightPatches(maps);

            // The text keeps left's version of conflicting regions and carries the conflicting
            // right patches for reporting.
            return new LCSMergeResult(text, !areLinesWithConflict, conflictingPatches);
        }

        private string RunOSCustomMergeOnBase()
        {
            // The roles are swapped here. The right-to-base diff acts as the incoming change, and
            // the base-to-base diff supplies the base lines as the text to patch.
            IDiffTextService leftDiffText = DiffTextServiceProvider.CreateDiffTextService(rightSequenceGetter, baseSequenceGetter, LCSStringMinimumDetailLevel.Line);
            IDiffTextService rightDiffText = DiffTextServiceProvider.CreateDiffTextService(baseSequenceGetter, baseSequenceGetter, LCSStringMinimumDetailLevel.Line);

            IEnumerable<DiffMapping> maps = diffMappingService.ComputeDiffMappings(rightDiffText.Get3WayDecoratedSequence(), leftDiffText.Get3WayDecoratedSequence());

            var leftLines = maps.SelectMany(m => m.LeftRange.Lines).ToList();
            IEnumerable<MergePatch> rightPatches = GetRightPatches(maps);
            // Right changes overlapping a conflict found in the left/right merge are cut back, so
            // only the non-conflicting parts reach the base.
            rightPatches = TrimConflictingPatches(rightPatches, mergeResult.Conflicts);
            string text = GeneratePatchedText(leftLines, rightPatches);

            return text;
        }

        /// <summary>
        /// Creates right patches from all the diff mappings that meet the given condition
        /// </summary>
        /// <param name="maps"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private IEnumerable<MergePatch> CreateRightPatchesByCondition(IEnumerable<DiffMapping> maps, Func<DiffMapping, bool> condition)
        {
            // The patch is anchored at the left line range it replaces and carries the right lines
            // that replace it, plus the right range for overlap checks.
            return maps.Where(condition).Select(map =>
            {
                int leftStartLine = map.LeftRange.StartLine;
                int leftEndLine = map.LeftRange.EndLine;
                IEnumerable<string> lines = map.RightRange.Lines;
                return new MergePatch(leftStartLine, leftEndLine, map.RightRange.StartLine, map.RightRange.EndLine, lines);
            })
            .ToList();
        }

        /// <summary>
        /// Gets all the right patches derived from the given diff mappings
        /// Its diff must not be none
        /// </summary>
        /// <param name="maps"></param>
        /// <returns></returns>
        private IEnumerable<MergePatch> GetRightPatches(IEnumerable<DiffMapping> maps)
        {
            return CreateRightPatchesByCondition(maps, m => m.RightRange.Diff != DiffMapping.TextDiff.Equal);
        }

        /// <summary>
        /// Gets all the non conflicting right patches derived from the given diff mappings
        /// Its diff must not be none and the left diff must be none
        /// </summary>
        /// <param name="maps"></param>
        /// <returns></returns>
        private IEnumerable<MergePatch> GetNonConflictingRightPatches(IEnumerable<DiffMapping> maps)
        {
            return CreateRightPatchesByCondition(maps, m => m.LeftRange.Diff == DiffMapping.TextDiff.Equal && m.RightRange.Diff != DiffMapping.TextDiff.Equal);
        }

        /// <summary>
        /// Gets all the conflicting right patches derived from the given diff mappings
        /// Its diff must not be none and the left diff must not be none either
        /// </summary>
        /// <param name="maps"></param>
        /// <returns></returns>
        private IEnumerable<MergePatch> GetConflictingRightPatches(IEnumerable<DiffMapping> maps)
        {
            return CreateRightPatchesByCondition(maps, m => m.LeftRange.Diff != DiffMapping.TextDiff.Equal && m.RightRange.Diff != DiffMapping.TextDiff.Equal);
        }

        /// <summary>
        /// Applies all the changes described by the patch list to the given lines and generates a string with the resulting text
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="patches"></param>
        /// <returns></returns>
        private string GeneratePatchedText(IList<string> lines, IEnumerable<MergePatch> patches)
        {
            // Patches must be ordered by LeftStartLine and must not overlap. Otherwise the copy
            // loop would skip or repeat lines.
            var text = new List<string>();
            int i = 0;
            foreach (MergePatch patch in patches)
            {
                while (i < patch.LeftStartLine)
                {
                    text.Add(lines[i++]);
                }

                text.AddRange(patch.Lines);

                // Ranges are end-exclusive. For example, a patch with left 3..5 replaces lines 3
                // and 4, so i advances by 2 whatever the number of new lines.
                i += (patch.LeftEndLine - patch.LeftStartLine);
            }

            while (i < lines.Count())
            {
                text.Add(lines[i++]);
            }

            // The output is always joined with "\n", whatever the source line endings were.
            return String.Join("\n", text);
        }

        /// <summary>
        /// Removes the portion of all the patches that is inside a conflicting patch
        /// The only parts of a patch that can be outside a conflicting patch are the in the start of the conflicting patch and/or at the end of it
        /// </summary>
        /// <param name="patches"></param>
        /// <param name="conflicts"></param>
        /// <returns></returns>
        private IEnumerable<MergePatch> TrimConflictingPatches(IEnumerable<MergePatch> patches, IEnumerable<MergePatch> conflicts)
        {
            // Removals and additions go to this copy, while the loop still filters the original
            // sequence. That way patches added during trimming are not re-examined against later
            // conflicts.
            List<MergePatch> patchList = patches.ToList();
            // This carries the part of a patch left after one conflict into the next conflict's
            // trimming, so a patch that spans several conflicts is cut at each one.
            MergePatch lastTrimmedPatch = null;

            foreach (MergePatch conflict in conflicts)
            {
                foreach (MergePatch patchWithConflict in patches.Where(p => IsPatchWithinConflict(p, conflict)))
                {
                    patchList.Remove(patchWithConflict);
                    patchList.AddRange(ExtractNonConflictingPatches(patchWithConflict, conflict, ref lastTrimmedPatch));
                }
            }

            // A tail still pending after the last conflict has to be added here, or it would be
            // lost.
            if (lastTrimmedPatch != null)
            {
                patchList.Add(lastTrimmedPatch);
            }

            // Sorting restores the order GeneratePatchedText relies on, since trimmed pieces were
            // appended at the end.
            return patchList.OrderBy(e => e.LeftStartLine).ThenBy(e => e.LeftEndLine);
        }

        private bool IsPatchWithinConflict(MergePatch patch, MergePatch conflict)
        {
            // An empty right range (a pure deletion) uses inclusive bounds, so it still overlaps a
            // conflict that starts or ends at the same line. Non-empty ranges use strict overlap.
            if (patch.RightStartLine == patch.RightEndLine)
            {
                return patch.RightStartLine <= conflict.RightEndLine && patch.RightEndLine >= conflict.RightStartLine;
            }
            return patch.RightStartLine < conflict.RightEndLine && patch.RightEndLine > conflict.RightStartLine;
        }

        /// <summary>
        /// Get MergePatch that does not conflict with the given conflict form
        /// the given patch that starts before and/or ends after the conflict
        /// </summary>
        /// <param name="patchWithConflict"></param>
        /// <param name="conflict"></param>
        /// <returns></returns>
        private IEnumerable<MergePatch> ExtractNonConflictingPatches(MergePatch patchWithConflict, MergePatch conflict, ref MergePatch lastTrimmedPatch)
        {
            var patches = new List<MergePatch>();

            // A pending tail from the previous conflict takes the place of the original patch as
            // the part to trim before this conflict.
            MergePatch trimmingBasePatch = lastTrimmedPatch ?? patchWithConflict;
            if (trimmingBasePatch.RightStartLine < conflict.RightStartLine)
            {
                MergePatch trimmedPatch = TrimPrecedingPatch(trimmingBasePatch, conflict);
                patches.Add(trimmedPatch);

                // since we just removed it, stop considering it
                lastTrimmedPatch = null;
            }

            // A pending tail that lies entirely before this conflict is kept whole.
            if (lastTrimmedPatch != null)
            {
                patches.Add(lastTrimmedPatch);
                lastTrimmedPatch = null;
            }

            if (patchWithConflict.RightEndLine > conflict.RightEndLine)
            {
                lastTrimmedPatch = TrimSuccedingPatch(patchWithConflict, conflict);
            }

            return patches;
        }

        private MergePatch TrimPrecedingPatch(MergePatch patchWithConflict, MergePatch conflict)
        {
            // For example, with the patch right range 4..9 and a conflict starting at 6, the first
            // 2 lines are kept, covering left start to start+2.
            int lineNumberOfTrimmedPatch = conflict.RightStartLine - patchWithConflict.RightStartLine;
            IEnumerable<string> lines = patchWithConflict.Lines.Take(lineNumberOfTrimmedPatch);
            return CreateMergePatch(patchWithConflict.LeftStartLine, patchWithConflict.LeftStartLine + lineNumberOfTrimmedPatch, patchWithConflict.RightStartLine, conflict.RightStartLine, lines);
        }

        private MergePatch TrimSuccedingPatch(MergePatch patchWithConflict, MergePatch conflict)
        {
            int lineNumberOfTrimmedPatch = patchWithConflict.RightEndLine - conflict.RightEndLine;
            // The kept tail is the last (patch right end - conflict right end) lines. With right
            // end 9 and a conflict ending at 7, that is the last 2 lines.
            int splitIndex = patchWithConflict.Lines.Count() - lineNumberOfTrimmedPatch;
            IEnumerable<string> lines = patchWithConflict.Lines.Skip(splitIndex);

            int left = patchWithConflict.LeftEndLine - lineNumberOfTrimmedPatch;
            // The left start is clamped so the tail never starts before the original patch, which
            // matters when the left range is shorter than the kept line count.
            if (left < patchWithConflict.LeftStartLine)
            {
                left = patchWithConflict.LeftStartLine;
            }
            return CreateMergePatch(left, patchWithConflict.LeftEndLine, conflict.RightEndLine, patchWithConflict.RightEndLine, lines);
        }

        private MergePatch CreateMergePatch(int leftStartLine, int leftEndLine, int rightStartLine, int rightEndLine, IEnumerable<string> lines)
        {
            return new MergePatch(leftStartLine, leftEndLine, rightStartLine, rightEndLine, lines);
        }

        /// <summary>
        /// Holds the result and the success state of a merge operation
        /// </summary>
        private class LCSMergeResult
        {
            public LCSMergeResult(string text, bool success)
                : this(text, success, Enumerable.Empty<MergePatch>())
            { }

            public LCSMergeResult(string text, bool success, IEnumerable<MergePatch> conflicts)
            {
                this.Text = text;
                this.Success = success;
                this.Conflicts = conflicts;
            }

            /// <summary>
            /// Text is settable so the decoded text can replace the encoded text in place.
            /// </summary>
            public string Text { get; set; }
            public bool Success { get; }
            public IEnumerable<MergePatch> Conflicts { get; }
        }

        private class MergePatch : IMappedLines
        {
            public MergePatch(int leftStartLine, int leftEndLine, int rightStartLine, int rightEndLine, IEnumerable<string> lines)
            {
                LeftStartLine = leftStartLine;
                LeftEndLine = leftEndLine;
                RightStartLine = rightStartLine;
                RightEndLine = rightEndLine;
                Lines = lines;
            }

            public int LeftStartLine { get; }
            public int LeftEndLine { get; }
            public int RightStartLine { get; }
            public int RightEndLine { get; }
            public IEnumerable<string> Lines { get; }
        }
    }
}
