/*
 * Describes a grid of values addressed by row and column, with writable dimensions and events for
 * moves and size changes. Blocks of cells can be shifted down or right by an offset.
 */
namespace ServiceStudio.Model.Interfaces
{

	public interface ITable<TValue>
	{
		int RowCount { get; set; }

		int ColumnCount { get; set; }

		TValue this[int row, int column] { get; set; }

		event TablePositionChanged<TValue> PositionChanged;
		event TableSizeChanged<TValue> SizeChanged;

		void Move(int fromRow, int fromColumn, int toRow, int toColumn);

		void SlideDown(int rowStart, int columnStart, int rowSpan, int columnSpan, int rowOffset);

		void SlideRight(int rowStart, int columnStart, int rowSpan, int columnSpan, int columnOffset);
	}
}
