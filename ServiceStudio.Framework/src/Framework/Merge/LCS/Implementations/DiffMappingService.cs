/*
 * Builds a list of paired left and right line ranges (DiffMapping) from two LCS atom sequences,
 * each range tagged Equal, Added, Deleted or Modified. Each sequence is first turned into an
 * enumerator of classified lines. The two enumerators are then walked in step, with two running
 * line counters giving where the next range starts on each side. Each step either extends the last
 * mapping in the list or appends a new one, depending on the current pair of classifications.
 * After the walk, neighbouring mappings that both lack lines on the same side are joined, and
 * mappings whose ranges are equal are reset to Equal on both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge.LCS;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Framework.Merge.LCS.Implementations {
    /// <summary>
    /// Holds no fields: all working state lives in the locals and ref counters of each call.
    /// </summary>
    public class DiffMappingService: IDiffMappingService {
        /// <summary>
        /// Builds the whole mapping list inside the private overload and returns it as a finished
        /// list, not a deferred query.
        /// </summary>
        public IEnumerable<DiffMapping> ComputeDiffMappings(IEnumerable<LCSAtom> leftLCSSequenceToMap, IEnumerable<LCSAtom> rightLCSSequenceToMap) {
            IEnumerator<DiffMapping.ClassifiedLineInSequence> leftLines = ComputeLineDiffs(leftLCSSequenceToMap);
            IEnumerator<DiffMapping.ClassifiedLineInSequence> rightLines = ComputeLineDiffs(rightLCSSequenceToMap);
            return ComputeDiffMappings(leftLines, rightLines);
        }

        private IEnumerable<DiffMapping> ComputeDiffMappings(IEnumerator<DiffMapping.ClassifiedLineInSequence> leftLines, IEnumerator<DiffMapping.ClassifiedLineInSequence> rightLines) {
            // Next unused line number on each side. The helpers take these by ref and advance them
            // only by the lines they actually place on that side, so an empty side stays put.
            int leftLine = 0, rightLine = 0;
            List<DiffMapping> maps = new List<DiffMapping>();

            // GetNext reads Current after MoveNext, so the loop below ends only when both
            // enumerators report null as their current line.
            DiffMapping.ClassifiedLineInSequence leftClassifiedLine = GetNext(leftLines);
            DiffMapping.ClassifiedLineInSequence rightClassifiedLine = GetNext(rightLines);

            while (leftClassifiedLine != null || rightClassifiedLine != null) {
                // With null-conditional access, an exhausted side compares as null, which matches
                // no TextDiff, so a lone remaining side falls through to the Added or Deleted
                // branches.
                if (leftClassifiedLine?.Diff == DiffMapping.TextDiff.Equal && rightClassifiedLine?.Diff == DiffMapping.TextDiff.Equal) {
                    AddEqualMap(maps, leftClassifiedLine, rightClassifiedLine, ref leftLine, ref rightLine);

                    leftClassifiedLine = GetNext(leftLines);
                    rightClassifiedLine = GetNext(rightLines);
                } else if (leftClassifiedLine?.Diff == rightClassifiedLine?.Diff && leftClassifiedLine.Text == rightClassifiedLine.Text) {
                    AddMapWithSameDiff(maps, leftClassifiedLine, rightClassifiedLine, leftClassifiedLine.Diff, ref leftLine, ref rightLine);

                    leftClassifiedLine = GetNext(leftLines);
                    rightClassifiedLine = GetNext(rightLines);
                } else if (leftClassifiedLine?.Diff == DiffMapping.TextDiff.Added || rightClassifiedLine?.Diff == DiffMapping.TextDiff.Added) {
                    // Both sides are Added but with different text. The left line goes into a left
                    // range first, then the right line into a right range, and the second call may
                    // extend the map the first one just made.
                    if (leftClassifiedLine?.Diff == rightClassifiedLine?.Diff) {
                        AddUnevenRange(maps, leftClassifiedLine, ref leftLine, ref rightLine, DiffMapping.TextDiff.Added, true);
                        AddUnevenRange(maps, rightClassifiedLine, ref rightLine, ref leftLine, DiffMapping.TextDiff.Added, false);

                        leftClassifiedLine = GetNext(leftLines);
                        rightClassifiedLine = GetNext(rightLines);
                    } else if (leftClassifiedLine?.Diff == DiffMapping.TextDiff.Added) {
                        AddUnevenRange(maps, leftClassifiedLine, ref leftLine, ref rightLine, DiffMapping.TextDiff.Added, true);

                        leftClassifiedLine = GetNext(leftLines);
                    } else {
                        AddUnevenRange(maps, rightClassifiedLine, ref rightLine, ref leftLine, DiffMapping.TextDiff.Added, false);
                        rightClassifiedLine = GetNext(rightLines);
                    }
                } else if (leftClassifiedLine != null && rightClassifiedLine != null && (leftClassifiedLine.Diff == DiffMapping.TextDiff.Modified || rightClassifiedLine.Diff == DiffMapping.TextDiff.Modified)) { // in case of modification
                    int nextLeftLine = leftLine, nextRightLine = rightLine;
                    List<string> leftLines2 = new List<string>(), rightLines2 = new List<string>();

                    // Any non-Equal side, Deleted included, marks its range Modified. So a Deleted
                    // partner of a Modified line yields a Modified range with zero lines.
                    bool leftRangeIsModified = leftClassifiedLine.Diff != DiffMapping.TextDiff.Equal;
                    bool rightRangeIsModified = rightClassifiedLine.Diff != DiffMapping.TextDiff.Equal;

                    // A Deleted line adds no text and no line number on its own side. E.g. left
                    // Modified "a" at leftLine 4 with right Deleted gives left range 4..5 {"a"}
                    // and right range rightLine..rightLine, empty.
                    if (leftClassifiedLine.Diff != DiffMapping.TextDiff.Deleted) {
                        nextLeftLine++;
                        leftLines2.Add(leftClassifiedLine.Text);
                    }
                    if (rightClassifiedLine.Diff != DiffMapping.TextDiff.Deleted) {
                        nextRightLine++;
                        rightLines2.Add(rightClassifiedLine.Text);
                    }

                    DiffMapping.RangeDiff leftRange2 = new DiffMapping.RangeDiff(leftLine, nextLeftLine, leftRangeIsModified ? DiffMapping.TextDiff.Modified: DiffMapping.TextDiff.Equal, leftLines2);
                    DiffMapping.RangeDiff rightRange2 = new DiffMapping.RangeDiff(rightLine, nextRightLine, rightRangeIsModified ? DiffMapping.TextDiff.Modified : DiffMapping.TextDiff.Equal, rightLines2);

                    AddModifiedMap(maps, leftRange2, rightRange2, ref leftLine, ref rightLine);

                    leftClassifiedLine = GetNext(leftLines);
                    rightClassifiedLine = GetNext(rightLines);
                } else if(leftClassifiedLine?.Diff == DiffMapping.TextDiff.Deleted || rightClassifiedLine?.Diff == DiffMapping.TextDiff.Deleted) {
                    // The ref arguments are swapped and isLeftRange is false for the left line. A
                    // line deleted on the left is stored in the right range, the left range stays
                    // empty and tagged Deleted, and rightLine is the counter that advances.
                    if (leftClassifiedLine?.Diff == rightClassifiedLine?.Diff) {
                        AddUnevenRange(maps, leftClassifiedLine, ref rightLine, ref leftLine, DiffMapping.TextDiff.Deleted, false);
                        AddUnevenRange(maps, rightClassifiedLine, ref leftLine, ref rightLine, DiffMapping.TextDiff.Deleted, true);
                    } else if (leftClassifiedLine?.Diff == DiffMapping.TextDiff.Deleted) {
                        AddUnevenRange(maps, leftClassifiedLine, ref rightLine, ref leftLine, DiffMapping.TextDiff.Deleted, false);
                    } else {
                        AddUnevenRange(maps, rightClassifiedLine, ref leftLine, ref rightLine, DiffMapping.TextDiff.Deleted, true);
                    }
                    // Both enumerators advance in every Deleted case, including when only one side
                    // is Deleted.
                    leftClassifiedLine = GetNext(leftLines);
                    rightClassifiedLine = GetNext(rightLines);
                } else {
                    // Thrown for pairs no branch accepts, such as one side exhausted while the
                    // other is Equal or Modified.
                    throw new Exception("Inconsistent aligning between RangeDiffs.");
                }
            }

            // Joining runs before the Equal reset, so a joined map that ends with equal ranges is
            // reset too.
            maps = JoinContiguosMappings(maps);
            UpdateMapsWithEqualRangesToEqual(maps);

            return maps;
        }

        /// <summary>
        /// Places one line that exists on only one side. isLeftRange picks the range that receives
        /// the text, and line is that side's counter, the only one incremented; otherLine only
        /// gives the start of the empty opposite range. For Added, the receiving range is tagged
        /// Added and the other Equal. For Deleted, the receiving range is Equal and the empty
        /// opposite range Deleted. Example: left Added "x" with leftLine 2 and rightLine 5 gives
        /// left 2..3 {"x"} Added and right 5..5 empty Equal.
        /// </summary>
        private void AddUnevenRange(List<DiffMapping> maps, DiffMapping.ClassifiedLineInSequence range, ref int line, ref int otherLine, DiffMapping.TextDiff diff, bool isLeftRange) {
            DiffMapping lastMap = maps.LastOrDefault();

            bool addToLastMap = false;
            if (lastMap != null) {
                // An Added line extends the last map only if that map already has an Added side
                // and its ranges are not equal.
                if (diff == DiffMapping.TextDiff.Added && !lastMap.HasEqualRanges) {
                    addToLastMap = HasAddedDiff(lastMap);
                } else if (diff == DiffMapping.TextDiff.Deleted) {
                    addToLastMap = HasDeletedDiff(lastMap);
                    // A Deleted line also extends a last map that is Modified on both sides with
                    // differing text.
                    addToLastMap |= lastMap.LeftRange.Diff == DiffMapping.TextDiff.Modified && lastMap.RightRange.Diff == DiffMapping.TextDiff.Modified && lastMap.LeftRange.LinesAsText() != lastMap.RightRange.LinesAsText();
                    addToLastMap |= lastMap.LeftRange.Diff == DiffMapping.TextDiff.Modified && lastMap.RightRange.Diff == DiffMapping.TextDiff.Modified && lastMap.LeftRange.LinesAsText() != lastMap.RightRange.LinesAsText();
                }
            }

            if (addToLastMap) {
                lastMap.GetRange(isLeftRange).AddLine(range.Text);
                // For Added, the range re-tagged is the one that just got the line; for Deleted,
                // it is the opposite, empty side. A Modified tag is kept, not downgraded.
                var otherRange = lastMap.GetRange(diff == DiffMapping.TextDiff.Added ? isLeftRange : !isLeftRange);
                if (otherRange.Diff != DiffMapping.TextDiff.Modified) {
                    otherRange.Diff = diff;
                }                        
            } else {
                // The text always starts in leftLines; the ternaries below hand it to the
                // receiving side and the empty list to the other.
                List<string> leftLines = new List<string>() { range.Text }, rightLines = new List<string>();
                DiffMapping map = CreateDiffMapping(isLeftRange ? line : otherLine,
                                                    isLeftRange ? otherLine : line,
                                                    isLeftRange ? 1 : 0, !isLeftRange ? 1 : 0,
                                                    isLeftRange ? leftLines : rightLines,
                                                    isLeftRange ? rightLines : leftLines,
                                                    (diff == DiffMapping.TextDiff.Added) == isLeftRange ? diff : DiffMapping.TextDiff.Equal,
                                                    (diff == DiffMapping.TextDiff.Added) == isLeftRange ? DiffMapping.TextDiff.Equal : diff);

                maps.Add(map);
            }

            line++;
        }

        /// <summary>
        /// Merges a one-line pair from the Modified branch into the last map, or appends the pair
        /// as a new map. Each counter then advances by the lines placed on its side, which is zero
        /// for a Deleted side.
        /// </summary>
        private void AddModifiedMap(IList<DiffMapping> maps, DiffMapping.RangeDiff leftRange, DiffMapping.RangeDiff rightRange, ref int leftLine, ref int rightLine) {
            DiffMapping lastMap = maps.LastOrDefault();
            bool addToLastMap = false;
            if (lastMap != null) {
                // An uneven pair (e.g. left Modified, right Equal) joins a last map with exactly
                // the same per-side tags. An even pair (both Modified) joins a last map that has a
                // Deleted side, or that has the same tags and differing text.
                addToLastMap = (leftRange.Diff != rightRange.Diff) && leftRange.Diff == lastMap.LeftRange.Diff && rightRange.Diff == lastMap.RightRange.Diff;
                if (!addToLastMap && leftRange.Diff == rightRange.Diff) {
                    addToLastMap = HasDeletedDiff(lastMap);
                    addToLastMap |= leftRange.Diff == lastMap.LeftRange.Diff && rightRange.Diff == lastMap.RightRange.Diff && lastMap.RightRange.LinesAsText() != lastMap.LeftRange.LinesAsText();
                }
            }

            if (addToLastMap) {
                lastMap.LeftRange.AddLines(leftRange.Lines);
                lastMap.RightRange.AddLines(rightRange.Lines);                
                // A merge can only raise a tag to Modified, never lower it.
                if (leftRange.Diff == DiffMapping.TextDiff.Modified) {
                    lastMap.LeftRange.Diff = DiffMapping.TextDiff.Modified;
                }
                if (rightRange.Diff == DiffMapping.TextDiff.Modified) {
                    lastMap.RightRange.Diff = DiffMapping.TextDiff.Modified;
                }                
            } else {
                maps.Add(new DiffMapping(leftRange, rightRange));
            }

            leftLine += leftRange.Lines.Count;
            rightLine += rightRange.Lines.Count;
        }

        /// <summary>
        /// Extends a trailing Equal/Equal map, or else starts a one-line map at the current
        /// counters; both counters then advance by one. A new map copies the left text into both
        /// ranges, while extending appends each side's own text.
        /// </summary>
        private void AddEqualMap(IList<DiffMapping> maps, DiffMapping.ClassifiedLineInSequence leftClassifiedLine, DiffMapping.ClassifiedLineInSequence rightClassifiedLine, ref int leftLine, ref int rightLine) {
            DiffMapping lastMap = maps.LastOrDefault();
            if (lastMap != null && lastMap.LeftRange.Diff == DiffMapping.TextDiff.Equal && lastMap.RightRange.Diff == DiffMapping.TextDiff.Equal) {
                lastMap.LeftRange.AddLine(leftClassifiedLine.Text);
                lastMap.RightRange.AddLine(rightClassifiedLine.Text);
            } else {
                var sameText = leftClassifiedLine.Text;
                DiffMapping map = CreateDiffMapping(leftLine, rightLine, 1, 1, new List<string> { sameText }, new List<string> { sameText }, DiffMapping.TextDiff.Equal, DiffMapping.TextDiff.Equal);
                maps.Add(map);
            }
            leftLine++;
            rightLine++;
        }

        /// <summary>
        /// Handles a pair with identical tag and text. For a Deleted pair n is 0: no lines are
        /// placed, the counters do not move, and if it would merge nothing changes at all.
        /// Otherwise one line is added to each range of the last map, or a new one-line map is
        /// made.
        /// </summary>
        private void AddMapWithSameDiff(IList<DiffMapping> maps, DiffMapping.ClassifiedLineInSequence leftClassifiedLine, DiffMapping.ClassifiedLineInSequence rightClassifiedLine, DiffMapping.TextDiff diff, ref int leftLine, ref int rightLine) {
            DiffMapping lastMap = maps.LastOrDefault();

            // Merge when the last map has this same tag on both sides with equal ranges, or, for
            // Deleted, when it already has any Deleted side.
            bool addToLastMap = lastMap != null
                                && ((lastMap.LeftRange.Diff == diff && lastMap.RightRange.Diff == diff && lastMap.HasEqualRanges) || (diff == DiffMapping.TextDiff.Deleted && HasDeletedDiff(lastMap)));

            if (addToLastMap && diff == DiffMapping.TextDiff.Deleted) {
                return;
            }

            int n = diff != DiffMapping.TextDiff.Deleted ? 1 : 0;
            if (addToLastMap) {
                lastMap.LeftRange.AddLine(leftClassifiedLine.Text);
                lastMap.RightRange.AddLine(rightClassifiedLine.Text);
            } else {
                // A new Deleted map has empty ranges on both sides, each starting and ending at
                // the current counter.
                string sameText = (diff != DiffMapping.TextDiff.Deleted) ? leftClassifiedLine.Text : null;
                List<string> leftLines = sameText != null ? new List<string> { sameText } : new List<string>();
                List<string> rightLines = sameText != null ? new List<string> { sameText } : new List<string>();
                DiffMapping map = CreateDiffMapping(leftLine, rightLine, n, n, leftLines, rightLines, diff, diff);
                maps.Add(map);
            }
            leftLine += n;
            rightLine += n;
        }

        /// <summary>
        /// The result of MoveNext is ignored; the callers rely on Current being null past the end,
        /// which is what ends the main loop.
        /// </summary>
        private DiffMapping.ClassifiedLineInSequence GetNext(IEnumerator<DiffMapping.ClassifiedLineInSequence> lines) {
            lines.MoveNext();
            return lines.Current;
        }

        /// <summary>
        /// Each range ends at its start plus its count, e.g. lineNumber 3 with numberOfLines 2 runs
        /// from 3 to 5.
        /// </summary>
        private DiffMapping CreateDiffMapping(int lineNumber, int otherLineNumber, int numberOfLines, int otherNumberOfLines, IList<string> lines, IList<string> otherLines, DiffMapping.TextDiff leftDiff, DiffMapping.TextDiff rightDiff) {
            DiffMapping.RangeDiff leftRange = new DiffMapping.RangeDiff(lineNumber, lineNumber + numberOfLines, leftDiff, lines);
            DiffMapping.RangeDiff rightRange = new DiffMapping.RangeDiff(otherLineNumber, otherLineNumber + otherNumberOfLines, rightDiff, otherLines);

            return new DiffMapping(leftRange, rightRange);
        }

        /// <summary>
        /// The LCS sequence is copied to a list before wrapping, so reading works on a fixed
        /// snapshot. The classifier itself is returned as the enumerator of classified lines.
        /// </summary>
        private IEnumerator<DiffMapping.ClassifiedLineInSequence> ComputeLineDiffs(IEnumerable<LCSAtom> lcsSeq) {
            var linesReader = new DiffMapping.LinesReader(lcsSeq.ToList().GetEnumerator());
            var classifier = new DiffMapping.ClassifyLinesReader(linesReader);
            return classifier;
        }

        /// <summary>
        /// Folds each map into the last kept map when both have an empty right range, or both have
        /// an empty left range. A side of the result stays Equal only if it was Equal in both maps;
        /// otherwise it becomes Modified. Example: left-only Added {"a"} then left-only Added {"b"}
        /// becomes left {"a","b"} Modified, right empty Equal. An empty list is returned unchanged.
        /// </summary>
        private List<DiffMapping> JoinContiguosMappings(List<DiffMapping> maps) {
            if (maps.IsEmpty()) {
                return maps;
            }
            List<DiffMapping> newMaps = new List<DiffMapping> { maps.First() };

            // Each map is compared with the last kept map, not with its raw neighbour, so runs of
            // three or more also collapse into one.
            for (int i = 1; i < maps.Count(); i++) {
                DiffMapping map = maps.ElementAt(i);
                DiffMapping lastMap = newMaps.Last();

                if ((lastMap.RightRange.IsEmpty && map.RightRange.IsEmpty) || (lastMap.LeftRange.IsEmpty && map.LeftRange.IsEmpty)) {
                    lastMap.LeftRange.AddLines(map.LeftRange.Lines);
                    lastMap.RightRange.AddLines(map.RightRange.Lines);

                    var left = (DiffMapping.TextDiff.Equal) != lastMap.LeftRange.Diff || (DiffMapping.TextDiff.Equal) != map.LeftRange.Diff;
                    var right = (DiffMapping.TextDiff.Equal) != lastMap.RightRange.Diff || (DiffMapping.TextDiff.Equal) != map.RightRange.Diff;

                    lastMap.LeftRange.Diff = left ? DiffMapping.TextDiff.Modified : DiffMapping.TextDiff.Equal;
                    lastMap.RightRange.Diff = right ? DiffMapping.TextDiff.Modified : DiffMapping.TextDiff.Equal;
                } else {
                    newMaps.Add(map);
                }
            }
            return newMaps;
        }

        private bool HasAddedDiff(DiffMapping map) {
            return (map.LeftRange.Diff == DiffMapping.TextDiff.Added || map.RightRange.Diff == DiffMapping.TextDiff.Added);
        }

        private bool HasDeletedDiff(DiffMapping map) {
            return (map.LeftRange.Diff == DiffMapping.TextDiff.Deleted || map.RightRange.Diff == DiffMapping.TextDiff.Deleted);
        }

        /// <summary>
        /// Maps whose ranges pass HasEqualRanges are set to Equal on both sides. Only the left tag
        /// is checked, so a map with an Equal left and a non-Equal right is left unchanged.
        /// </summary>
        private void UpdateMapsWithEqualRangesToEqual(IEnumerable<DiffMapping> maps) {
            foreach (DiffMapping map in maps) {
                if (map.LeftRange.Diff != DiffMapping.TextDiff.Equal && map.HasEqualRanges) {
                    map.LeftRange.Diff = DiffMapping.TextDiff.Equal;
                    map.RightRange.Diff = DiffMapping.TextDiff.Equal;
                }
            }
        }
    }
}
