namespace ServiceStudio.View;

/// <summary>
/// A TextPosition struct is used to indicate the cartesian position of a
/// character inside a text string.
/// </summary>
public struct TextPosition {
	/// <summary>
	/// The cartesian position of the character in the string
	/// </summary>
	public double Position { get; set; }

	/// <summary>
	/// Returns if this position has a value (true) or not (false).
	/// A position without a value has a negative value 
	/// (e.g: -1, -2) .
	/// </summary>
	public bool HasValue { get { return this.Position >= 0; } }
}
