/*
 * Loads a workbook from a path or from bytes and serves one worksheet at a time in the shape of a
 * data reader. Column names come from row 0, Read advances a shared current row, and each getter
 * converts the cell at that row and the given column. The row and cell members all act on the
 * shared fSheet and fCurrentRow, and every switch of sheet resets the row to the header. For
 * entity walking, FilterValidEntityWorksheets narrows fValidWorksheets, then
 * SetEntitiesToBootstrap picks fEntityWorksheets from it, and NextEntity moves fSheet through
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using BridaNia.Spreadsheet;
using RuntimeCommon = BridaNia.RuntimeCommon;

/// <summary>
/// Reads a workbook (.xls or .xlsx, told apart by its first bytes) sheet by sheet. Row 0 of a sheet
/// holds the column headers; Read moves through the data rows below it, SetRow jumps to any row.
/// Each valid worksheet can also be walked as an entity (NextEntity), named after the sheet.
/// </summary>
internal class SpreadsheetReader : IExcelReader
{
  private readonly ExcelFile fExcel;
  /// <summary>
  /// A negative value makes FieldCount fall back to the sheet's used column count.
  /// </summary>
  private readonly int fTotalFields;
  private readonly string[] fDataTypes;
  private readonly string[] fAttributeNames;
  private readonly string[] fAttributeLabels;
  private readonly string[] fEntityAttributeNames;
  private readonly string[] fEntityAttributeLabels;
  private List<ExcelWorksheet> fValidWorksheets;
  /// <summary>
  /// Starts empty, so NextEntity returns false until SetEntitiesToBootstrap has filled it.
  /// </summary>
  private List<ExcelWorksheet> fEntityWorksheets = new List<ExcelWorksheet>();
  /// <summary>
  /// -1 means no entity has been entered yet; NextEntity increments before use.
  /// </summary>
  private int fEntityIndex = -1;
  private ExcelWorksheet fSheet;
  private int fCurrentRow;
  private bool fClosed;

  /// <summary>
  /// The license is applied once, before any ExcelFile is loaded.
  /// </summary>
  static SpreadsheetReader()
  {
    SpreadsheetLicense.ApplyLicense();
  }

  /// <summary>
  /// Reads the whole file into memory before parsing.
  /// </summary>
  public SpreadsheetReader(string fileName, string sheetName, int totalFields)
    : this(File.ReadAllBytes(fileName), sheetName, totalFields)
  {
  }

  /// <summary>
  /// With no data types or attribute arrays, DataTypesValid checks nothing and GetOrdinal matches
  /// headers only.
  /// </summary>
  public SpreadsheetReader(byte[] fileContents, string sheetName, int totalFields)
    : this(fileContents, sheetName, totalFields, null, null, null, null, null)
  {
  }

  /// <summary>
  /// Input shorter than four bytes fails the signature check and is loaded as .xlsx.
  /// </summary>
  public SpreadsheetReader(byte[] fileContents, string sheetName, int totalFields, string[] dataTypes, string[] attributeNames, string[] attributeLabels, string[] entityAttributeNames, string[] entityAttributeLabels)
  {
    // Legacy .xls files are OLE compound documents; anything else is read as .xlsx.
    bool isXls = fileContents.Length >= 4 && fileContents[0] == 0xD0 && fileContents[1] == 0xCF && fileContents[2] == 0x11 && fileContents[3] == 0xE0;
    using (var stream = new MemoryStream(fileContents, false))
    {
      fExcel = ExcelFile.Load(stream, isXls ? LoadOptions.XlsDefault : LoadOptions.XlsxDefault);
    }
    fTotalFields = totalFields;
    // Null arrays become empty ones, so the later loops and Array.FindIndex, which throws on a
    // null array, need no null checks.
    fDataTypes = dataTypes ?? new string[0];
    fAttributeNames = attributeNames ?? new string[0];
    fAttributeLabels = attributeLabels ?? new string[0];
    fEntityAttributeNames = entityAttributeNames ?? new string[0];
    fEntityAttributeLabels = entityAttributeLabels ?? new string[0];
    // Until FilterValidEntityWorksheets runs, every worksheet counts as valid.
    fValidWorksheets = fExcel.Worksheets.ToList();
    if (String.IsNullOrEmpty(sheetName))
    {
      SetWorksheet(0);
    }
    else
    {
      // The name is matched ignoring case. An unknown name throws instead of falling back to the
      // first sheet.
      fSheet = fExcel.Worksheets.FirstOrDefault(w => RuntimeCommon.StringUtils.EqualsIgnoreCase(w.Name, sheetName))
        ?? throw new ArgumentException("The workbook has no worksheet named '" + sheetName + "'.", nameof(sheetName));
      fCurrentRow = 0;
    }
  }

  #region Worksheets and entities

  /// <summary>
  /// The index is into all worksheets, not the filtered list, so after filtering it need not match
  /// the order of GetWorksheetNames.
  /// </summary>
  public void SetWorksheet(int index)
  {
    fSheet = fExcel.Worksheets[index];
    fCurrentRow = 0;
  }

  public int GetWorksheetCount()
  {
    return fValidWorksheets.Count;
  }

  public IEnumerable<string> GetWorksheetNames()
  {
    return fValidWorksheets.Select(w => w.Name).ToList();
  }

  /// <summary>
  /// Keeps only the worksheets that have a header row with at least one header and at least one data
  /// row below it. False, with a message, when none is left.
  /// </summary>
  public bool FilterValidEntityWorksheets(ref string errorMessage)
  {
    // For example, a sheet with only a header row is dropped, and so is a sheet whose row 0 holds
    // only blank or whitespace cells.
    fValidWorksheets = fExcel.Worksheets.Where(w => w.Rows.Count > 1 && Enumerable.Range(0, w.CalculateMaxUsedColumns()).Any(c => !IsEmptyValue(w.Cells[0, c].Value))).ToList();
    if (fValidWorksheets.Count == 0)
    {
      errorMessage = "The Excel file has no worksheet with a header row and data below it.";
      return false;
    }
    return true;
  }

  /// <summary>
  /// An empty name walks every valid worksheet; otherwise only the worksheet named after that
  /// entity, or the first valid worksheet when none is.
  /// </summary>
  public void SetEntitiesToBootstrap(string bootstrapEntity)
  {
    if (String.IsNullOrEmpty(bootstrapEntity))
    {
      fEntityWorksheets = fValidWorksheets.ToList();
    }
    else
    {
      // An unknown entity name falls back to the first valid worksheet. With no valid worksheets
      // the list stays empty, and NextEntity returns false at once.
      ExcelWorksheet sheet = fValidWorksheets.FirstOrDefault(w => RuntimeCommon.StringUtils.EqualsIgnoreCase(w.Name, bootstrapEntity)) ?? fValidWorksheets.FirstOrDefault();
      fEntityWorksheets = sheet == null ? new List<ExcelWorksheet>() : new List<ExcelWorksheet> { sheet };
    }
    fEntityIndex = -1;
  }

  public bool NextEntity()
  {
    // With two entity sheets the index goes from -1 to 0 and then to 1. The third call returns
    // false and leaves the index at 1.
    if (fEntityIndex + 1 >= fEntityWorksheets.Count)
    {
      return false;
    }
    fEntityIndex++;
    fSheet = fEntityWorksheets[fEntityIndex];
    // Resetting to the header row makes the first Read afterwards land on row 1.
    fCurrentRow = 0;
    return true;
  }

  public string GetEntityName()
  {
    return fSheet.Name;
  }

  #endregion

  #region Rows and cells

  public int GetRowCount()
  {
    return fSheet.Rows.Count;
  }

  public int GetColCount()
  {
    return fSheet.CalculateMaxUsedColumns();
  }

  /// <summary>
  /// False when the row is past the last used row; the current row is then left unchanged.
  /// </summary>
  public bool SetRow(int index)
  {
    // With Rows.Count 5, SetRow(4) succeeds and SetRow(5) fails.
    if (index < 0 || index >= fSheet.Rows.Count)
    {
      return false;
    }
    fCurrentRow = index;
    return true;
  }

  /// <summary>
  /// One past the right-most cell of the current row that holds a value.
  /// </summary>
  public int GetCellCount()
  {
    int count = 0;
    // The bound is the sheet-wide used width, not the width of this row.
    for (int column = 0; column < fSheet.CalculateMaxUsedColumns(); column++)
    {
      if (!IsEmptyValue(fSheet.Cells[fCurrentRow, column].Value))
      {
        // For example, values in columns 0 and 3 with blanks in 1 and 2 give 4. Whitespace-only
        // strings count as empty.
        count = column + 1;
      }
    }
    return count;
  }

  public void GetCellPosition(string content, int row, out int column)
  {
    for (column = 0; column < fSheet.CalculateMaxUsedColumns(); column++)
    {
      // Cells are compared as invariant-culture text, ignoring case, so a numeric cell matches its
      // printed form.
      if (Matches(fSheet.Cells[row, column].Value, content))
      {
        return;
      }
    }
    throw new ArgumentException("No cell of row " + row + " holds '" + content + "'.", nameof(content));
  }

  public void GetCellPosition(string content, out int row, out int column)
  {
    // The scan goes row by row, so the match returned is in the top-most row, and within that row
    // the left-most column.
    for (row = 0; row < fSheet.Rows.Count; row++)
    {
      for (column = 0; column < fSheet.CalculateMaxUsedColumns(); column++)
      {
        if (Matches(fSheet.Cells[row, column].Value, content))
        {
          return;
        }
      }
    }
    throw new ArgumentException("No cell of the worksheet holds '" + content + "'.", nameof(content));
  }

  private static bool Matches(object value, string content)
  {
    // An empty cell never matches, whatever the content.
    return value != null && RuntimeCommon.StringUtils.EqualsIgnoreCase(Convert.ToString(value, CultureInfo.InvariantCulture), content);
  }

  private static bool IsEmptyValue(object value)
  {
    // Only null and whitespace-only strings are empty; a numeric 0 or false is a value.
    return value == null || (value is string text && text.Trim().Length == 0);
  }

  public object GetValueAsObject(int i)
  {
    return fSheet.Cells[fCurrentRow, i].Value;
  }

  /// <summary>
  /// Checks, for each column given a data type, that every data row holds a value of that type (or
  /// nothing). The first mismatch is reported.
  /// </summary>
  public bool DataTypesValid(out string errorMsg)
  {
    // Columns beyond the length of fDataTypes are not checked. Rows start at 1 to skip the header.
    for (int column = 0; column < fDataTypes.Length; column++)
    {
      for (int row = 1; row < fSheet.Rows.Count; row++)
      {
        object value = fSheet.Cells[row, column].Value;
        if (!IsEmptyValue(value) && !FitsDataType(value, fDataTypes[column]))
        {
          // The row is reported 1-based, as in the spreadsheet: index 2 appears as row 3.
          errorMsg = "The value '" + Convert.ToString(value, CultureInfo.InvariantCulture) + "' in row " + (row + 1) + " of column '" + GetName(column) + "' is not a valid " + fDataTypes[column] + ".";
          return false;
        }
      }
    }
    errorMsg = "";
    return true;
  }

  private static bool FitsDataType(object value, string dataType)
  {
    string text = Convert.ToString(value, CultureInfo.InvariantCulture);
    // Type names match ignoring case; a null or unknown type accepts any value.
    switch ((dataType ?? "").ToLowerInvariant())
    {
      case "integer":
        // A double must be whole and within int range: 3.0 passes, while 3.5 and 3e10 fail. Other
        // values are parsed as text.
        return value is double d ? d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue : int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
      case "longinteger":
        // For a double only wholeness is checked, with no range test.
        return value is double l ? l == Math.Floor(l) : long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
      case "decimal":
      case "currency":
        return value is double || decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out _);
      case "boolean":
        // bool.TryParse accepts "true" or "false" in any case.
        return value is bool || bool.TryParse(text, out _);
      case "date":
      case "time":
      case "datetime":
        // Date, time and datetime are checked alike, by value type or by invariant-culture
        // parsing.
        return value is DateTime || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
      default:
        return true;
    }
  }

  #endregion

  #region IDataReader

  public int FieldCount => fTotalFields >= 0 ? fTotalFields : fSheet.CalculateMaxUsedColumns();

  public object this[int i] => GetValue(i);

  public object this[string name] => GetValue(GetOrdinal(name));

  public int Depth => 0;

  public bool IsClosed => fClosed;

  public int RecordsAffected => -1;

  /// <summary>
  /// Moves to the next data row; the first call moves from the header row to row 1.
  /// </summary>
  public bool Read()
  {
    // Relies on fCurrentRow starting at the header. At the end SetRow leaves the row unchanged, so
    // further calls keep returning false.
    return SetRow(fCurrentRow + 1);
  }

  public bool NextResult()
  {
    return false;
  }

  public void Close()
  {
    fClosed = true;
  }

  public void Dispose()
  {
    Close();
  }

  public string GetName(int i)
  {
    return Convert.ToString(fSheet.Cells[0, i].Value, CultureInfo.InvariantCulture) ?? "";
  }

  /// <summary>
  /// Finds a column by its header, or by an attribute name whose label is the header.
  /// </summary>
  public int GetOrdinal(string name)
  {
    int columns = fSheet.CalculateMaxUsedColumns();
    // Tries the name itself, then its label from the attribute arrays, then from the entity
    // arrays. For example, with attribute names ["CustId"] and labels ["Customer"], "CustId" finds
    // the column headed "Customer".
    foreach (string header in new[] { name, LabelOf(name, fAttributeNames, fAttributeLabels), LabelOf(name, fEntityAttributeNames, fEntityAttributeLabels) })
    {
      // A null candidate, from a name without a label, is skipped.
      for (int column = 0; header != null && column < columns; column++)
      {
        if (RuntimeCommon.StringUtils.EqualsIgnoreCase(GetName(column), header))
        {
          return column;
        }
      }
    }
    throw new IndexOutOfRangeException("No column named '" + name + "'.");
  }

  private static string LabelOf(string name, string[] names, string[] labels)
  {
    int index = Array.FindIndex(names, n => RuntimeCommon.StringUtils.EqualsIgnoreCase(n, name));
    // A name whose index is past the end of the labels array gets no label.
    return index >= 0 && index < labels.Length ? labels[index] : null;
  }

  public object GetValue(int i)
  {
    // An empty cell is returned as DBNull.Value, as data readers expect.
    return GetValueAsObject(i) ?? DBNull.Value;
  }

  public int GetValues(object[] values)
  {
    // Copies at most FieldCount values and returns how many were set; the rest of the array is
    // left untouched.
    int count = Math.Min(values.Length, FieldCount);
    for (int i = 0; i < count; i++)
    {
      values[i] = GetValue(i);
    }
    return count;
  }

  public bool IsDBNull(int i)
  {
    // Only a missing value counts; a whitespace-only string is not treated as null here.
    return GetValueAsObject(i) == null;
  }

  public string GetString(int i)
  {
    return Convert.ToString(GetValueAsObject(i), CultureInfo.InvariantCulture) ?? "";
  }

  /// <summary>
  /// An empty cell yields the type's default (false, 0, DateTime.MinValue) through Convert rather
  /// than an error. A value that can't be converted throws.
  /// </summary>
  public bool GetBoolean(int i) => Convert.ToBoolean(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public byte GetByte(int i) => Convert.ToByte(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public char GetChar(int i) => Convert.ToChar(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public DateTime GetDateTime(int i) => Convert.ToDateTime(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public decimal GetDecimal(int i) => Convert.ToDecimal(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public double GetDouble(int i) => Convert.ToDouble(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public float GetFloat(int i) => Convert.ToSingle(GetValueAsObject(i), CultureInfo.InvariantCulture);
  /// <summary>
  /// An empty cell gives an empty string, which Guid.Parse rejects with a FormatException.
  /// </summary>
  public Guid GetGuid(int i) => Guid.Parse(GetString(i));
  public short GetInt16(int i) => Convert.ToInt16(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public int GetInt32(int i) => Convert.ToInt32(GetValueAsObject(i), CultureInfo.InvariantCulture);
  public long GetInt64(int i) => Convert.ToInt64(GetValueAsObject(i), CultureInfo.InvariantCulture);

  public Type GetFieldType(int i)
  {
    // The type comes from the current row's value, so it can differ from row to row; an empty cell
    // reports string.
    return GetValueAsObject(i)?.GetType() ?? typeof(string);
  }

  public string GetDataTypeName(int i)
  {
    return GetFieldType(i).Name;
  }

  public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
  {
    throw new NotSupportedException("Spreadsheet cells hold no binary data.");
  }

  public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
  {
    string text = GetString(i);
    if (buffer == null)
    {
      // A null buffer asks only for the length of the text.
      return text.Length;
    }
    // For example, "abcdef" with fieldoffset 2 and length 10 gives count 4 and copies "cdef".
    int count = (int)Math.Max(0, Math.Min(length, text.Length - fieldoffset));
    text.CopyTo((int)fieldoffset, buffer, bufferoffset, count);
    return count;
  }

  public IDataReader GetData(int i)
  {
    throw new NotSupportedException("Spreadsheet cells hold no nested data.");
  }

  public DataTable GetSchemaTable()
  {
    // Only the name and ordinal columns are filled, one row per field, with names taken from the
    // header row.
    var table = new DataTable("SchemaTable");
    table.Columns.Add("ColumnName", typeof(string));
    table.Columns.Add("ColumnOrdinal", typeof(int));
    for (int i = 0; i < FieldCount; i++)
    {
      table.Rows.Add(GetName(i), i);
    }
    return table;
  }

  #endregion
}
