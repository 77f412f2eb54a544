/*
 * Turns a longest-common-subsequence atom stream into classified lines, and stores paired line
 * ranges for a two-sided diff. LinesReader walks LCSAtom values with one atom of lookahead and
 * cuts them into lines at newline characters or where the operation changes. It tags each line
 * Equal, Added or Deleted, and inserts empty lines around trailing newlines using positions found
 * in a first pass over the whole sequence. ClassifyLinesReader takes a LineInSequence stream, such
 * as LinesReader produces, and holds added lines back so each can pair with a later deleted line
 * as Equal or Modified. RangeDiff keeps a line span with its texts, and DiffMapping pairs a left
 * and a right span.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge.LCS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ServiceStudio.Framework.Merge.LCS
{
	/// <summary>
	/// Pairs the left and right RangeDiff of one aligned block; both ranges are held by reference
	/// and can be changed through the setters or through AddLine.
	/// </summary>
	public class DiffMapping
	{
		public DiffMapping(DiffMapping.RangeDiff leftRange, DiffMapping.RangeDiff rightRange)
		{
			LeftRange = leftRange;
			RightRange = rightRange;
		}

		public DiffMapping.RangeDiff LeftRange { get; set; }

		public DiffMapping.RangeDiff RightRange { get; set; }

		public DiffMapping.RangeDiff GetRange(bool isLeftRange)
		{
			return isLeftRange ? LeftRange : RightRange;
		}

		/// <summary>
		/// True when either side spans no lines.
		/// </summary>
		public bool HasEmptyRange
		{
			get
			{
				return LeftRange.IsEmpty || RightRange.IsEmpty;
			}
		}

		/// <summary>
		/// True when both sides are Equal, or when both carry the same diff and the same joined
		/// text. Two empty ranges with the same diff also match, since LinesAsText gives null for
		/// each. Example: both Modified with lines a and b give "a\nb" on each side, so the result
		/// is true.
		/// </summary>
		public bool HasEqualRanges
		{
			get
			{
				return (LeftRange.Diff == TextDiff.Equal && RightRange.Diff == TextDiff.Equal) ||
					   (LeftRange.Diff == RightRange.Diff && LeftRange.LinesAsText() == RightRange.LinesAsText());
			}
		}

		/// <summary>
		/// Clones each range, so lines added to the copy never reach this mapping's lists.
		/// </summary>
		public DiffMapping Clone()
		{
			return new DiffMapping(LeftRange.Clone(), RightRange.Clone());
		}

		/// <summary>
		/// Matches only when all four bounds agree exactly.
		/// </summary>
		public bool AtRange(int leftStartLine, int leftEndLine, int rightStartLine, int rightEndLine)
		{
			return LeftRange.StartsAt(leftStartLine) && LeftRange.EndsAt(leftEndLine) &&
				RightRange.StartsAt(rightStartLine) && RightRange.EndsAt(rightEndLine);
		}

		public enum LCSDiff
		{
			Equal,
			Added,
			Deleted
		}

		/// <summary>
		/// Adds Modified to the LCS kinds; ClassifyLinesReader sets it when a queued added line
		/// meets a deleted line with different text.
		/// </summary>
		public enum TextDiff
		{
			Equal,
			Added,
			Deleted,
			Modified
		}

		public class ClassifiedLineInSequence
		{
			public ClassifiedLineInSequence(DiffMapping.LineInSequence line)
			{
				Text = line.Text;
				Diff = ConvertLineDiff(line.Diff);
			}

			public string Text { get; set; }

			public TextDiff Diff { get; set; }

			/// <summary>
			/// Maps each LCSDiff to the TextDiff of the same name; any value outside the enum
			/// throws.
			/// </summary>
			private DiffMapping.TextDiff ConvertLineDiff(DiffMapping.LCSDiff diff)
			{
				switch (diff)
				{
					case LCSDiff.Added: return TextDiff.Added;
					case LCSDiff.Deleted: return TextDiff.Deleted;
					case LCSDiff.Equal: return TextDiff.Equal;
					default: throw new Exception("LCSDiff not valid.");
				}
			}
		}

		/// <summary>
		/// Yields ClassifiedLineInSequence items from a LineInSequence stream. It holds added lines
		/// in a queue until a deleted or equal line arrives, so an added line followed by a deleted
		/// one comes out as a single Equal or Modified line.
		/// </summary>
		public class ClassifyLinesReader : IEnumerator<ClassifiedLineInSequence>, IEnumerator, IDisposable
		{
			/// <summary>
			/// Set when an Equal line is queued; while it is set and the queue is not empty, each
			/// call drains one queued line before reading further, so added lines queued before
			/// that Equal line come out ahead of it.
			/// </summary>
			private bool equalLineFound = false;
			private ClassifiedLineInSequence current;
			private Queue<LineInSequence> bufferedLines;
			private IEnumerator<LineInSequence> sequenceEnumerator;

			public ClassifyLinesReader(IEnumerator<LineInSequence> sequence)
			{
				sequenceEnumerator = sequence;
				bufferedLines = new Queue<LineInSequence>();
			}

            public ClassifiedLineInSequence Current
            {
                get { return current; }
            }


            object IEnumerator.Current
            {
                get { return current; }
            }

            public bool MoveNext()
			{
				if (!bufferedLines.IsEmpty() && equalLineFound)
				{
					current = new ClassifiedLineInSequence(bufferedLines.Dequeue());
					return true;
				}

				equalLineFound = false;

				while (sequenceEnumerator.MoveNext())
				{
					switch (sequenceEnumerator.Current.Diff)
					{
						case LCSDiff.Added:
							bufferedLines.Enqueue(sequenceEnumerator.Current);
							break;
						// A deleted line pairs with the oldest queued added line. The added text
						// is kept, and the result is Equal when both texts match and Modified
						// otherwise; the deleted text itself is not emitted. Example: Added a,
						// Added b, Deleted a gives Equal a, and b stays queued. With nothing
						// queued, the deleted line is yielded as Deleted.
						case LCSDiff.Deleted:
							if (bufferedLines.IsEmpty())
							{
								current = new ClassifiedLineInSequence(sequenceEnumerator.Current);
							}
							else
							{
								current = new ClassifiedLineInSequence(bufferedLines.Dequeue());
								current.Diff = current.Text == sequenceEnumerator.Current.Text ? TextDiff.Equal : TextDiff.Modified;
							}
							return true;
						// The equal line joins the back of the queue and the head is yielded, so
						// with added lines pending the oldest of them comes first and the equal
						// line follows on later calls.
						case LCSDiff.Equal:
							equalLineFound = true;
							bufferedLines.Enqueue(sequenceEnumerator.Current);
							current = new ClassifiedLineInSequence(bufferedLines.Dequeue());
							return true;
						default:
							throw new InvalidOperationException("Unexpected line difference: " + sequenceEnumerator.Current.Diff.ToString());
					}
				}

				// Once the source is exhausted, lines still queued are yielded one per call with
				// their own diff.
				if (!bufferedLines.IsEmpty())
				{
					current = new ClassifiedLineInSequence(bufferedLines.Dequeue());
					return true;
				}

				current = null;
				return false;
			}

			public void Dispose()
			{
				sequenceEnumerator.Dispose();
			}

			public void Reset()
			{
				equalLineFound = false;
				current = null;
				sequenceEnumerator.Reset();
				bufferedLines.Clear();
			}
		}

		public class LineInSequence
		{
			/// <summary>
			/// For lines without atoms: Atoms is null, LastAtomDiff equals Diff and the index is
			/// -1.
			/// </summary>
			public LineInSequence(string text, LCSDiff diff) : this(text, diff, null, diff, -1)
            {
            }

            public LineInSequence(string text, LCSDiff diff, IEnumerable<LCSAtom> atoms, LCSDiff lastAtomDiff, int indexOfLastAtomInOriginalSequence)
			{
				Text = text;
				Diff = diff;
				Atoms = atoms;
				LastAtomDiff = lastAtomDiff;
				IndexOfLastAtomInOriginalSequence = indexOfLastAtomInOriginalSequence;
			}

			public string Text { get; }

			public LCSDiff Diff { get; }

			public IEnumerable<LCSAtom> Atoms { get; }

			public LCSDiff LastAtomDiff { get; }

			public int IndexOfLastAtomInOriginalSequence { get; }

			/// <summary>
			/// The copy shares the same Atoms reference.
			/// </summary>
			public LineInSequence Clone()
			{
				return new LineInSequence(Text, Diff, Atoms, LastAtomDiff, IndexOfLastAtomInOriginalSequence);
			}
		}

		/// <summary>
		/// Enumerates the lines of an LCSAtom sequence. The supplied enumerator must support Reset,
		/// because the constructor scans it once and rewinds it, and a null Current from it is
		/// treated as the end of the atoms.
		/// </summary>
		public class LinesReader : IEnumerator<LineInSequence>, IEnumerator, IDisposable
		{
			private const char NewLineChar = '\n';

			private IEnumerator<LCSAtom> sequenceEnumerator;
			private LinkedList<LineInSequence> bufferedLines;
			private LCSAtom lastNonDeletedAtom;
			private LCSAtom lastNonAddedAtom;
			private LCSAtom lastEqualAtom;
			private LCSAtom lastDeletedAtom;

			/// <summary>
			/// Positions are counted from 0 across the whole atom sequence, with -1 meaning no such
			/// atom. They are compared with each line's IndexOfLastAtomInOriginalSequence, which
			/// uses the same numbering.
			/// </summary>
			private int lastNonAddedAtomIndex = -1;
			private int lastNonDeletedAtomIndex = -1;
			private int lastDeletedAtomIndex = -1;
			private int currentAtomIndexInSequence = -1;

			public LinesReader(IEnumerator<LCSAtom> sequence)
			{
				sequenceEnumerator = sequence;
				bufferedLines = new LinkedList<LineInSequence>();

				int atomIndex = -1;

				// First pass: records the last atom and its index for three groups (not
				// ForeignOnly, ForeignOnly, and not LocalOnly), plus the last Equal atom. The
				// checks for generated empty lines rely on these.
				while (sequence.MoveNext())
				{
					atomIndex++;

					var currentAtom = sequence.Current;
					if (currentAtom.Operation != LCSOperation.ForeignOnly)
					{

						lastEqualAtom = currentAtom.Operation == LCSOperation.Equal ? currentAtom : lastEqualAtom;

						lastNonDeletedAtom = currentAtom;
						lastNonDeletedAtomIndex = atomIndex;

					}
					else
					{
						lastDeletedAtom = currentAtom;
						lastDeletedAtomIndex = atomIndex;
					}

					if (currentAtom.Operation != LCSOperation.LocalOnly)
					{
						lastNonAddedAtom = currentAtom;
						lastNonAddedAtomIndex = atomIndex;
					}
				}

				sequence.Reset();
			}

			public LineInSequence Current { get; private set; }

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				/*
				 * Map intermediate text into lines
				 * 
				 * Divide intermediate text into lines by iterating over atoms. Lines must be buffered and may change in nature (diff type wise)
				 * because reading an atom might discover new breaking lines which don't have to coincide in type with already buffered lines.
				 */

				bool isLastLine;
				LineInSequence currentLine = GetNextLine(out isLastLine);
				Current = currentLine;
				if (currentLine == null)
				{
					return false;
				}

				bool isNextLineLast = false;
				// Peeks one line ahead unless this is the last one; the peeked line is pushed back
				// afterwards so the next call returns it.
				LineInSequence nextLine = isLastLine ? null : GetNextLine(out isNextLineLast);

				LineInSequence irreversibleEqualLine = null;
				LineInSequence irreversibleAddedLine = null;
				LineInSequence reversibleDeletedLine = null;

				// Each check may add one empty line, with no atoms and index -1, after the current
				// line.
				if (IsToGenerateEmptyEqualLine(currentLine, isLastLine, nextLine, isNextLineLast))
				{
					irreversibleEqualLine = CreateLineInSequence(string.Empty, LCSDiff.Equal, null, -1);
				}

				if (IsToGenerateEmptyAddedLine(currentLine, isLastLine, nextLine, isNextLineLast))
				{
					irreversibleAddedLine = CreateLineInSequence(string.Empty, LCSDiff.Added, null, -1);
				}

				if (IsToGenerateEmptyDeletedLine(currentLine, isLastLine, nextLine, isNextLineLast))
				{
					reversibleDeletedLine = CreateLineInSequence(string.Empty, LCSDiff.Deleted, null, -1);
				}

				// AddFirst in reverse order leaves the buffer as empty Equal, empty Added, empty
				// Deleted, then the peeked line, all ahead of anything buffered before.
				if (nextLine != null)
				{
					bufferedLines.AddFirst(nextLine);
				}

				if (reversibleDeletedLine != null)
				{
					bufferedLines.AddFirst(reversibleDeletedLine);
				}

				if (irreversibleAddedLine != null)
				{
					bufferedLines.AddFirst(irreversibleAddedLine);
				}

				if (irreversibleEqualLine != null)
				{
					bufferedLines.AddFirst(irreversibleEqualLine);
				}

				// All trailing newline characters are trimmed from the yielded text; the checks
				// above saw the untrimmed line.
				Current = (currentLine.Text.EndsWith(NewLineChar) ? CreateLineInSequence(currentLine.Text.TrimEnd(NewLineChar), currentLine.Diff, currentLine.Atoms, currentLine.IndexOfLastAtomInOriginalSequence) : currentLine);

				return true;
			}

			public void Dispose()
			{
				sequenceEnumerator.Dispose();
			}

			public void Reset()
			{
				Current = null;
				sequenceEnumerator.Reset();
				InnerEnumeratorCurrentValue = null;
				InnerEnumeratorNextValue = null;
				lastNonDeletedAtom = null;
				lastNonAddedAtom = null;
				lastDeletedAtom = null;
				lastEqualAtom = null;
				lastNonAddedAtomIndex = -1;
				lastNonDeletedAtomIndex = -1;
				lastDeletedAtomIndex = -1;
				currentAtomIndexInSequence = -1;
			}

			/// <summary>
			/// Adds an empty Added line only after a line ending in a newline, in two groups. The
			/// first is the last line when it is Added, or when it is Equal and ends in a LocalOnly
			/// atom. The second is the line holding the last non-ForeignOnly atom when it is Added,
			/// ends in a LocalOnly atom, or is Equal. There, a later ForeignOnly atom that ends
			/// with a newline blocks the case; for the Equal variant a ForeignOnly atom must exist
			/// and must not end with a newline.
			/// </summary>
			private bool IsToGenerateEmptyAddedLine(LineInSequence line, bool isLastLine, LineInSequence nextLine, bool isNextLineLast)
			{
				bool lineBreaksWithEndline = line.Text.EndsWith(NewLineChar);
				bool emptyAddedLineCase = line.Diff == LCSDiff.Added;
				bool emptyEqualLineCase = line.Diff == LCSDiff.Equal;

				bool noTrailingNewLineInLastSeqHasPrecedence = lastDeletedAtom != null && lastDeletedAtom.DisplayValue.EndsWith(NewLineChar);

				bool case1MeetsInParameters = isLastLine && emptyAddedLineCase && lineBreaksWithEndline;

				bool case2MeetsInParameters = isLastLine && emptyEqualLineCase && line.LastAtomDiff == LCSDiff.Added && lineBreaksWithEndline;

				bool case4MeetsInParameters = line.LastAtomDiff == LCSDiff.Added && lineBreaksWithEndline && line.IndexOfLastAtomInOriginalSequence == lastNonDeletedAtomIndex && (lastDeletedAtomIndex < lastNonDeletedAtomIndex || !noTrailingNewLineInLastSeqHasPrecedence);

				bool case5MeetsInParameters = emptyAddedLineCase && lineBreaksWithEndline && line.IndexOfLastAtomInOriginalSequence == lastNonDeletedAtomIndex && (lastDeletedAtomIndex == -1 || line.IndexOfLastAtomInOriginalSequence > lastDeletedAtomIndex || !noTrailingNewLineInLastSeqHasPrecedence);

				bool case6MeetsInParameters = emptyEqualLineCase && lineBreaksWithEndline && line.IndexOfLastAtomInOriginalSequence == lastNonDeletedAtomIndex && lastNonDeletedAtomIndex >= 0 && lastDeletedAtomIndex >= 0 && !noTrailingNewLineInLastSeqHasPrecedence;

				return (case1MeetsInParameters || case2MeetsInParameters
							|| case4MeetsInParameters
							|| case5MeetsInParameters
							|| case6MeetsInParameters);
			}

			/// <summary>
			/// Adds an empty Deleted line in three cases. First, the last line ends with a newline
			/// inside a ForeignOnly atom, and either the last Equal atom lacks a trailing newline
			/// or the last non-ForeignOnly atom is LocalOnly without one. Second, an Added line
			/// ends in a ForeignOnly atom lying past every non-ForeignOnly atom. Third, the line is
			/// the first Added line after the last non-LocalOnly atom and that atom ends with a
			/// newline.
			/// </summary>
			private bool IsToGenerateEmptyDeletedLine(LineInSequence line, bool isLastLine, LineInSequence nextLine, bool isNextLineLast)
			{
				bool lineBreaksWithEndline = line.Text.EndsWith(NewLineChar);
				bool CheckNRLineIsEmptyAdded = line.Diff == LCSDiff.Added;

				bool trailingNewLineInLastSeqHasPrecedence = lastEqualAtom != null && lastEqualAtom.DisplayValue.EndsWith(NewLineChar);

				bool trailingDeletedOperationNewLineHasPrecedence = lastNonDeletedAtom != null && lastNonDeletedAtom.Operation == LCSOperation.LocalOnly && !lastNonDeletedAtom.DisplayValue.EndsWith(NewLineChar);

				bool case2MeetsInParameters = isLastLine && line.LastAtomDiff == LCSDiff.Deleted && lineBreaksWithEndline && (!trailingNewLineInLastSeqHasPrecedence || trailingDeletedOperationNewLineHasPrecedence);

				bool case3MeetsInParameters = CheckNRLineIsEmptyAdded && line.LastAtomDiff == LCSDiff.Deleted && line.IndexOfLastAtomInOriginalSequence > lastNonDeletedAtomIndex && lastDeletedAtomIndex > lastNonDeletedAtomIndex;

				// lastNonAddedAtom is not null here, since the helper requires its index to be 0
				// or more and both are set together.
				bool case4MeetsInParameters = IsFirstAddedLineAfterLastNonAddedAtom(line) && lastNonAddedAtom.DisplayValue.EndsWith(NewLineChar);

				return case2MeetsInParameters
					|| case3MeetsInParameters
					|| case4MeetsInParameters;
			}

			/// <summary>
			/// Adds an empty Equal line in three cases. First, the last line ends with a newline
			/// inside an Equal atom. Second, the last line is Deleted, ends with a newline, and
			/// both the last Equal atom and the last non-ForeignOnly atom end with one, the latter
			/// being LocalOnly. Third, a line ending with a newline in a ForeignOnly atom holds the
			/// last non-LocalOnly atom, while the last non-ForeignOnly atom is the last Equal atom
			/// and ends with a newline.
			/// </summary>
			private bool IsToGenerateEmptyEqualLine(LineInSequence line, bool isLastLine, LineInSequence nextLine, bool isNextLineLast)
			{
				bool lineBreaksWithEndline = line.Text.EndsWith(NewLineChar);
				LCSDiff diff = line.Diff;
				bool emptyDeletedLineCase = diff == LCSDiff.Deleted;

				bool trailingDeletedOperationNewLineHasPrecedence = lastNonDeletedAtom != null && lastNonDeletedAtom.DisplayValue.EndsWith(NewLineChar);

				bool case0MeetsInParameters = isLastLine && line.LastAtomDiff == LCSDiff.Equal && lineBreaksWithEndline;

				bool case1MeetsInParameters = isLastLine && emptyDeletedLineCase && lineBreaksWithEndline && 
                    lastEqualAtom != null && lastEqualAtom.DisplayValue.EndsWith(NewLineChar) && 
                    trailingDeletedOperationNewLineHasPrecedence && lastNonDeletedAtom.Operation == LCSOperation.LocalOnly;

				bool case2MeetsInParameters = line.LastAtomDiff == LCSDiff.Deleted && 
                    line.IndexOfLastAtomInOriginalSequence == lastNonAddedAtomIndex && lastNonDeletedAtom == lastEqualAtom && lastEqualAtom != null && 
                    lastEqualAtom.DisplayValue.EndsWith(NewLineChar) && lineBreaksWithEndline;

				return (case0MeetsInParameters || case1MeetsInParameters
					|| case2MeetsInParameters);
			}

			/// <summary>
			/// True for an Added line whose atoms start right after the last non-LocalOnly atom.
			/// Example: that atom at index 4 and a line of two atoms ending at 6 gives 6 - 2 = 4.
			/// Generated empty lines carry index -1, so they fail the third test before their null
			/// Atoms is read.
			/// </summary>
			private bool IsFirstAddedLineAfterLastNonAddedAtom(LineInSequence line)
			{
				return line.Diff == LCSDiff.Added &&
					lastNonAddedAtomIndex >= 0 &&
					line.IndexOfLastAtomInOriginalSequence > lastNonAddedAtomIndex &&
					line.Atoms.Any() &&
					line.IndexOfLastAtomInOriginalSequence - line.Atoms.Count() == lastNonAddedAtomIndex;
			}

			private LineInSequence GetNextLine(out bool isLastLine)
			{
				try
				{
					// Lines pushed back by MoveNext are returned before any new atom is read; null
					// means no atom was left.
					if (bufferedLines.Any())
					{
						var removedFirst = bufferedLines.First;
						bufferedLines.RemoveFirst();
						return removedFirst.Value;
					}
					List<LCSAtom> lineAtoms = new List<LCSAtom>();
					LCSAtom currentAtom = GetNextAtom();

					if (currentAtom == null) return null;

					LCSOperation lineMainOperation = currentAtom.Operation;
					StringBuilder lineText = new StringBuilder();
					int index = -1;
					for (; currentAtom != null; currentAtom = GetNextAtom())
					{
						lineAtoms.Add(currentAtom);
						index = currentAtomIndexInSequence;

						lineText.Append(currentAtom.DisplayValue);
						if (currentAtom.DisplayValue.EndsWith(new string(NewLineChar, 1), System.StringComparison.Ordinal))
						{
							break;
						}

						// A line also stops at the end of the atoms or where the operation
						// changes, but a line whose first atom is not ForeignOnly still takes a
						// following atom that is exactly a newline. Example: LocalOnly "x" then
						// Equal "\n" gives one Added line "x\n" whose LastAtomDiff is Equal.
						if (InnerEnumeratorNextValue == null ||
							InnerEnumeratorNextValue.Operation != currentAtom.Operation &&
							(lineMainOperation == LCSOperation.ForeignOnly || InnerEnumeratorNextValue.DisplayValue != new string(NewLineChar, 1)))
						{
							break;
						}
					}

					return CreateLineInSequence(lineText.ToString(), ConvertLCSOperationToLineDiff(lineMainOperation), lineAtoms, index);
				}
				finally
				{
					// Set in finally so every exit, including a buffered line or null, reports
					// whether both the stream and the buffer are exhausted.
					isLastLine = InnerEnumeratorNextValue == null && bufferedLines.IsEmpty();
				}
			}

			/// <summary>
			/// Counts every call, including the one that reaches the end, so a real atom's index
			/// matches the constructor's numbering from 0.
			/// </summary>
			private LCSAtom GetNextAtom()
			{
				InnerEnumeratorMoveNext();
				currentAtomIndexInSequence++;
				return InnerEnumeratorCurrentValue;
			}

			/// <summary>
			/// Keeps one atom of lookahead: InnerEnumeratorNextValue is the atom after the current
			/// one, and a null Current from the source marks the end. The first call, and any call
			/// after the end was reached, reads the source once more to prime the lookahead.
			/// </summary>
			private bool InnerEnumeratorMoveNext()
			{
				if (InnerEnumeratorCurrentValue == null)
				{
					sequenceEnumerator.MoveNext();
					InnerEnumeratorNextValue = sequenceEnumerator.Current;
				}

				bool moveNext = InnerEnumeratorNextValue != null;

				InnerEnumeratorCurrentValue = InnerEnumeratorNextValue;
				
				if (moveNext)
				{
					sequenceEnumerator.MoveNext();
					InnerEnumeratorNextValue = sequenceEnumerator.Current;
				}
				return moveNext;
			}

			private LCSAtom InnerEnumeratorCurrentValue { get; set; }

			private LCSAtom InnerEnumeratorNextValue { get; set; }

			private LineInSequence CreateLineInSequence(string text, LCSDiff diff, IEnumerable<LCSAtom> atoms, int indexOfLastAtomInOriginalSequence)
			{
				// LastAtomDiff differs from diff only for a line whose first and last atoms have
				// different operations; in that case it is the last atom's kind.
				LCSDiff lastAtomDiff = atoms != null && atoms.Count() > 1 && atoms.First().Operation != atoms.Last().Operation ? ConvertLCSOperationToLineDiff(atoms.Last().Operation) : diff;
				return new LineInSequence(text, diff, atoms, lastAtomDiff, indexOfLastAtomInOriginalSequence);
			}

			/// <summary>
			/// LocalOnly maps to Added and ForeignOnly to Deleted; other values throw.
			/// </summary>
			private static LCSDiff ConvertLCSOperationToLineDiff(LCSOperation atomOperation)
			{
				switch (atomOperation)
				{
					case LCSOperation.Equal: return LCSDiff.Equal;
					case LCSOperation.LocalOnly: return LCSDiff.Added;
					case LCSOperation.ForeignOnly: return LCSDiff.Deleted;
					default: throw new Exception("LCSOperation not valid.");
				}
			}
		}

		/// <summary>
		/// A line span with its texts; EndLine grows by one for each added line and equals
		/// StartLine when the span is empty.
		/// </summary>
		public class RangeDiff
		{
			public RangeDiff(int startLine, int endLine, TextDiff diff, IList<string> lines) : this(startLine, endLine, diff)
			{
				Lines = lines;
			}

			/// <summary>
			/// Leaves Lines unset; the public constructor calls it and then assigns Lines.
			/// </summary>
			private RangeDiff(int startLine, int endLine, TextDiff diff)
			{
				StartLine = startLine;
				EndLine = endLine;
				Diff = diff;
			}

			public bool IsEmpty
			{
				get { return StartLine == EndLine; }
			}

			public int StartLine { get; }

			public int EndLine { get; private set; }

			public TextDiff Diff { get; set; }

			public IList<string> Lines { get; }


			public bool StartsAt(int line)
			{
				return StartLine == line;
			}

			public bool EndsAt(int line)
			{
				return EndLine == line;
			}

			public void AddLine(string text)
			{
				EndLine++;
				Lines.Add(text);
			}

			public void AddLines(IList<string> linesText)
			{
				EndLine += linesText.Count;
				Lines.AddRange(linesText);
			}

			/// <summary>
			/// Joins lines with "\n", giving null for an empty list, which HasEqualRanges then
			/// compares.
			/// </summary>
			public string LinesAsText()
			{
				return Lines.IsEmpty() ? null : string.Join("\n", Lines);
			}

			/// <summary>
			/// Copies the list into a new List so changes to the clone stay apart; the strings
			/// themselves are shared.
			/// </summary>
			public RangeDiff Clone()
			{
				return new RangeDiff(StartLine, EndLine, Diff, new List<string>(Lines));
			}
		}
	}
}
