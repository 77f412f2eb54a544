/*
 * Declares the operations for writing a spreadsheet: rows are created and then filled cell by
 * cell, and there are operations to find cells by content, adjust column widths and styles, delete
 * columns, and save as bytes or to a file.
 */
namespace BridaNia.Spreadsheet {

    public interface IExcelWriter {

        void CreateRow(int index);
        void CreateRow(int index, int colOffset);
        void SkipCell();
        void CreateCell(object data);
        void CreateCellTime(object data);
        void CreateCellDate(object data);
        void CreateCellDateTime(object data);
        /// <summary>
        /// One overload searches a given row and returns the column. The other searches the whole
        /// sheet and returns both row and column.
        /// </summary>
        void GetCellPosition(string content, int row, out int column);
        void GetCellPosition(string content, out int row, out int column);
        void DoubleDefaultColumnWidth();
        void CopyColumnWidth(int targetCol, int sourceCol);
        void CopyStyle(int targetRow, int targetCol, int sourceRow, int sourceCol);
        void DeleteColumn(int index);
        byte[] Save();
        void Write(string filename);

    }

}
