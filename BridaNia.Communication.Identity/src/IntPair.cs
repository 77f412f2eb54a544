/// <summary>
/// Mutable struct holding an integer range's start and end values.
/// </summary>
internal struct IntPair {
	public int RangeStart;
	public int RangeEnd;
}
