namespace ServiceStudio.View;

/// <summary>
/// Rows and columns are kept exactly as given; no ordering between start and end is enforced.
/// </summary>
public class TextSelection {
	public int RowStart { get; } // Line number of the first char of the selection
	public int RowEnd { get; } // Line number of the last char of the selection 
	public int ColumnStart { get; } // Column number of the first char of the selection
	public int ColumnEnd { get; } // Column number of the last char of the selection

	public TextSelection(int rowStart, int rowEnd, int columnStart, int columnEnd) {
		RowStart = rowStart;
		RowEnd = rowEnd;
		ColumnStart = columnStart;
		ColumnEnd = columnEnd;
	}

	public override bool Equals(object obj) {
		if (obj != null) {
			if (obj == this) {
				return true;
			}
			var other = obj as TextSelection;
			return other != null
			&& other.RowStart == this.RowStart
			&& other.RowEnd == this.RowEnd
			&& other.ColumnStart == this.ColumnStart
			&& other.ColumnEnd == this.ColumnEnd;
		}

		return false;
	}

	public override int GetHashCode() {
		// Hashes the four values joined with separators, so values equal under Equals give the
		// same text and the same hash.
		string key = $"{RowStart}|{RowEnd}|{ColumnStart}|{ColumnEnd}";

		return key.GetHashCode();
	}

	public override string ToString() {
		return $"RowStart: {RowStart}| RowEnd: {RowEnd}| ColStart: {ColumnStart} | ColEnd: {ColumnEnd}";
	}
}
