/*
 * Immutable marking of a text range with a decoration and a lazily evaluated tooltip; equality and
 * hashing use only the two positions and the decoration, never the tooltip.
 */
namespace ServiceStudio.View;

using System;

public sealed class TextDecoration {
	public readonly int StartPosition;
	public readonly int EndPosition;
	public readonly Decoration Decoration;
	public readonly Func<string> ToolTip;

	public TextDecoration(int startPosition, int endPosition, Decoration decoration, Func<string> toolTip) {
		this.StartPosition = startPosition;
		this.EndPosition = endPosition;
		this.Decoration = decoration;
		this.ToolTip = toolTip;
	}

	public override int GetHashCode() {
		// XOR of the two positions, mixed with the decoration hash; for example, positions 2 and 5
		// contribute 2 ^ 5 = 7.
		return this.StartPosition ^ this.EndPosition ^ this.Decoration.GetHashCode();
	}

	public override bool Equals(object obj) {
		var other = obj as TextDecoration;
		return other != null && this.StartPosition == other.StartPosition && this.EndPosition == other.EndPosition && this.Decoration == other.Decoration;
	}

	public override string ToString() {
		return this.StartPosition + "|" + this.EndPosition + "|" + this.Decoration;
	}
}
