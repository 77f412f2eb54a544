// Stand-in for GemBox.Spreadsheet (commercial, not served): the workbook model that BridaNia.Spreadsheet calls
// (ExcelFile, worksheets, cells, styles, columns). Cells live in memory; Load and Save hand the
// file work on to NPOI, as .xls (HSSF) or .xlsx (XSSF) as the options ask.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GemBox.Spreadsheet
{
    public sealed class ExcelFile
    {
        private const string DefaultDateFormat = "yyyy-mm-dd hh:mm:ss";

        public ExcelWorksheetCollection Worksheets { get; } = new ExcelWorksheetCollection();

        public ExcelFile()
        {
            SpreadsheetInfo.EnsureLicensed();
        }

        public static ExcelFile Load(Stream stream, LoadOptions options)
        {
            var file = new ExcelFile();
            IWorkbook workbook = options.IsXls ? new HSSFWorkbook(stream) : new XSSFWorkbook(stream);
            for (int s = 0; s < workbook.NumberOfSheets; s++)
            {
                ISheet sheet = workbook.GetSheetAt(s);
                ExcelWorksheet worksheet = file.Worksheets.Add(sheet.SheetName);
                worksheet.DefaultColumnWidth = (int)(sheet.DefaultColumnWidth * 256);
                int lastColumn = -1;
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    foreach (ICell cell in row.Cells)
                    {
                        ExcelCell target = worksheet.Cells[r, cell.ColumnIndex];
                        // A formula cell keeps only its cached result and loses the formula
                        // itself, unlike GemBox, which keeps the formula in the cell.
                        target.Value = ReadValue(cell, cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType);
                        string format = cell.CellStyle?.GetDataFormatString();
                        if (!string.IsNullOrEmpty(format) && format != "General")
                        {
                            // Only the number format is read from the cell style. Fonts, fills,
                            // borders, alignment and merged regions, which GemBox loads, are
                            // dropped.
                            target.Style.NumberFormat = format;
                        }
                        lastColumn = Math.Max(lastColumn, cell.ColumnIndex);
                    }
                }
                for (int c = 0; c <= lastColumn; c++)
                {
                    worksheet.Columns[c].Width = (int)sheet.GetColumnWidth(c);
                }
            }
            return file;
        }

        private static object ReadValue(ICell cell, CellType type)
        {
            switch (type)
            {
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                case CellType.Numeric:
                    return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                default: return null;
            }
        }

        public void Save(string fileName, SaveOptions options)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Save(stream, options);
            }
        }

        public void Save(Stream stream, SaveOptions options)
        {
            IWorkbook workbook = options.IsXls ? new HSSFWorkbook() : new XSSFWorkbook();
            var styles = new Dictionary<string, ICellStyle>();
            foreach (ExcelWorksheet worksheet in Worksheets)
            {
                ISheet sheet = workbook.CreateSheet(worksheet.Name);
                sheet.DefaultColumnWidth = Math.Max(1, worksheet.DefaultColumnWidth / 256);
                foreach (KeyValuePair<int, int> width in worksheet.Columns.Widths)
                {
                    sheet.SetColumnWidth(width.Key, Math.Min(width.Value, 255 * 256));
                }
                foreach (KeyValuePair<(int Row, int Column), ExcelCell> entry in worksheet.Cells.Used.OrderBy(e => e.Key))
                {
                    IRow row = sheet.GetRow(entry.Key.Row) ?? sheet.CreateRow(entry.Key.Row);
                    ICell cell = row.CreateCell(entry.Key.Column);
                    object value = entry.Value.Value;
                    string format = entry.Value.Style.NumberFormat;
                    switch (value)
                    {
                        case string text: cell.SetCellValue(text); break;
                        case bool flag: cell.SetCellValue(flag); break;
                        case DateTime date:
                            cell.SetCellValue(date);
                            format = string.IsNullOrEmpty(format) ? DefaultDateFormat : format;
                            break;
                        case TimeSpan time: cell.SetCellValue(time.TotalDays); break;
                        case IConvertible number when IsNumber(number):
                            cell.SetCellValue(Convert.ToDouble(number, System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        default: cell.SetCellValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)); break;
                    }
                    // Only values, number formats and column widths reach the saved file. GemBox
                    // also writes formulas, fonts, borders, merged cells and the rest of a
                    // workbook's formatting.
                    if (!string.IsNullOrEmpty(format))
                    {
                        if (!styles.TryGetValue(format, out ICellStyle style))
                        {
                            style = workbook.CreateCellStyle();
                            style.DataFormat = workbook.CreateDataFormat().GetFormat(format);
                            styles.Add(format, style);
                        }
                        cell.CellStyle = style;
                    }
                }
            }
            workbook.Write(stream, true);
        }

        private static bool IsNumber(IConvertible value)
        {
            TypeCode code = value.GetTypeCode();
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }
    }

    public sealed class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly List<ExcelWorksheet> worksheets = new List<ExcelWorksheet>();

        public int Count => worksheets.Count;

        public ExcelWorksheet this[int index] => worksheets[index];

        public ExcelWorksheet Add(string name)
        {
            if (worksheets.Any(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException($"A worksheet named '{name}' already exists.", nameof(name));
            }
            var worksheet = new ExcelWorksheet(name);
            worksheets.Add(worksheet);
            return worksheet;
        }

        public IEnumerator<ExcelWorksheet> GetEnumerator() => worksheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => worksheets.GetEnumerator();
    }

    public sealed class ExcelWorksheet
    {
        public string Name { get; }

        /// <summary>Column width used where a column has none of its own, in 1/256 of a character.</summary>
        public int DefaultColumnWidth { get; set; } = 9 * 256;

        public CellRange Cells { get; } = new CellRange();

        public ExcelColumnCollection Columns { get; }

        public ExcelRowCollection Rows { get; }

        internal ExcelWorksheet(string name)
        {
            Name = name;
            Columns = new ExcelColumnCollection(this);
            Rows = new ExcelRowCollection(this);
        }

        /// <summary>One past the right-most column that holds a value.</summary>
        public int CalculateMaxUsedColumns()
        {
            return Cells.Used.Select(e => e.Key.Column + 1).DefaultIfEmpty(0).Max();
        }
    }

    public sealed class ExcelRowCollection
    {
        private readonly ExcelWorksheet worksheet;

        internal ExcelRowCollection(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>One past the lowest row that holds a value.</summary>
        public int Count => worksheet.Cells.Used.Select(e => e.Key.Row + 1).DefaultIfEmpty(0).Max();
    }

    public sealed class CellRange
    {
        private readonly Dictionary<(int Row, int Column), ExcelCell> cells = new Dictionary<(int Row, int Column), ExcelCell>();

        public ExcelCell this[int row, int column]
        {
            get
            {
                if (row < 0 || column < 0)
                {
                    throw new ArgumentOutOfRangeException(row < 0 ? nameof(row) : nameof(column));
                }
                if (!cells.TryGetValue((row, column), out ExcelCell cell))
                {
                    cell = new ExcelCell();
                    cells.Add((row, column), cell);
                }
                return cell;
            }
        }

        internal IEnumerable<KeyValuePair<(int Row, int Column), ExcelCell>> Used => cells.Where(e => e.Value.Value != null || e.Value.HasStyle);

        /// <summary>Drops a column and moves the cells right of it one column to the left.</summary>
        internal void RemoveColumn(int column)
        {
            var moved = cells.Where(e => e.Key.Column >= column).ToList();
            foreach (var entry in moved)
            {
                cells.Remove(entry.Key);
            }
            foreach (var entry in moved.Where(e => e.Key.Column > column))
            {
                cells[(entry.Key.Row, entry.Key.Column - 1)] = entry.Value;
            }
        }
    }

    public sealed class ExcelCell
    {
        private CellStyle style;

        public object Value { get; set; }

        /// <summary>Setting a style copies it, so the two cells can then be changed apart.</summary>
        public CellStyle Style
        {
            get => style ?? (style = new CellStyle());
            set => style = value == null ? null : new CellStyle { NumberFormat = value.NumberFormat };
        }

        internal bool HasStyle => !string.IsNullOrEmpty(style?.NumberFormat);
    }

    public sealed class CellStyle
    {
        public string NumberFormat { get; set; }
    }

    public sealed class ExcelColumnCollection
    {
        private readonly ExcelWorksheet worksheet;
        private readonly SortedDictionary<int, int> widths = new SortedDictionary<int, int>();

        internal ExcelColumnCollection(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        public ExcelColumn this[int index] => new ExcelColumn(this, index);

        internal IEnumerable<KeyValuePair<int, int>> Widths => widths;

        internal int GetWidth(int index) => widths.TryGetValue(index, out int width) ? width : worksheet.DefaultColumnWidth;

        internal void SetWidth(int index, int width) => widths[index] = width;

        public void Remove(int index)
        {
            worksheet.Cells.RemoveColumn(index);
            var moved = widths.Where(w => w.Key >= index).ToList();
            foreach (var width in moved)
            {
                widths.Remove(width.Key);
            }
            foreach (var width in moved.Where(w => w.Key > index))
            {
                widths[width.Key - 1] = width.Value;
            }
        }
    }

    public sealed class ExcelColumn
    {
        private readonly ExcelColumnCollection columns;
        private readonly int index;

        internal ExcelColumn(ExcelColumnCollection columns, int index)
        {
            this.columns = columns;
            this.index = index;
        }

        /// <summary>Width in 1/256 of a character.</summary>
        public int Width
        {
            get => columns.GetWidth(index);
            set => columns.SetWidth(index, value);
        }
    }
}
