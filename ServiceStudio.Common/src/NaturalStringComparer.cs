using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Compares digit runs numerically, so "file2" sorts before "file10". Non-alphanumeric characters
/// are ignored when comparing.
/// </summary>
public class NaturalStringComparer : IComparer<string>
{
	public static readonly NaturalStringComparer Instance = new();
	private static readonly IComparer<string> comparer = System.StringComparer.OrdinalIgnoreCase;

	private static Regex numbersRegex;
	private static Regex nonAlfaNumericCharsRegex;

	private NaturalStringComparer() {}

	public int Compare(string left, string right)
	{
		if (left == null)
		{
			// Null sorts before any string, and two nulls are equal.
			return right == null ? 0 : -1;
		}
		else if (right == null)
		{
			return 1;
		}

		InitRegExps();
		var result = Compare(Split(nonAlfaNumericCharsRegex.Replace(left, string.Empty)),
		                     Split(nonAlfaNumericCharsRegex.Replace(right, string.Empty)));
		// Strings that differ only in ignored characters, such as "a-1" and "a1", are ordered by a
		// case-insensitive ordinal comparison of the originals.
		return result == 0 ? comparer.Compare(left, right) : result;
	}

	static void InitRegExps()
	{
		if (numbersRegex != null) {
			return;
		}
		numbersRegex = new Regex(@"[0-9]+", RegexOptions.Compiled);
		nonAlfaNumericCharsRegex = new Regex(@"[^a-zA-Z0-9]", RegexOptions.Compiled);
	}

	/// <summary>
	/// Splits a string into numbers and "the rest".
	/// </summary>
	static IEnumerable<string> Split(string str)
	{
		// Parts alternate between text and digits; "ab12cd3" yields "ab", "12", "cd", "3". A
		// leading digit run is preceded by an empty text part.
		var matches = numbersRegex.Matches(str);
		if (matches.Count == 0) {
			yield return str;
			yield break;
		}

		int prev = 0;
		foreach (Match match in matches) {
			yield return str.Substring(prev, match.Index - prev);
			yield return str.Substring(match.Index, match.Length);
			prev = match.Index + match.Length;
		}
		if (prev != str.Length) {
			yield return str.Substring(matches[matches.Count-1].Index);
		}
	}

	/// <summary>
	/// Compares two sequences. We know that the left one doesn't end with
	/// numbers.
	/// <return> > 0: left > right, 0: left == right, &lt; 0: left &lt; right</return>
	/// </summary>
	static int Compare(IEnumerable<string> left, IEnumerable<string> right)
	{
		using (var rightIter = right.GetEnumerator()) {
		foreach (var leftStr in left) {
			// Left has more parts, so it sorts after right.
			if (!rightIter.MoveNext()) {
				return 1; // we know left doesn't end with numbers, it's
				          // impossible for the left[N+1] to be null. A non-null
				          // object is > null
			}

			var rightStr = rightIter.Current;

			int compare;

			int leftNum, rightNum;
			// Digit runs are compared as int, then as long if they are too big for int. Runs
			// beyond long fall back to text comparison. "007" equals "7".
			if (int.TryParse(leftStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out leftNum)
			    && int.TryParse(rightStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out rightNum)) {
				compare = leftNum.CompareTo(rightNum);
			} else {
				long leftLong, rightLong;
				if (long.TryParse(leftStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out leftLong)
				    && long.TryParse(rightStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out rightLong)) {
					compare = leftLong.CompareTo(rightLong);
				} else {
					compare = comparer.Compare(leftStr, rightStr);
				}
			}
			if (compare != 0) {
				return compare;
			}
		}
		// Right has parts left over, so left sorts first.
		return rightIter.MoveNext() ? -1 : 0; // we know the right doesn't terminate with a number, if we inverted the algorithm
		                                      // is the same as saying that null is lower than a object, otherwise if left == null
		                                      // and right != null, then left is not > right
		}
	}
}
