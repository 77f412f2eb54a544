/*
 * Builds one worksheet in memory, fills it cell by cell through a row and column cursor, then
 * saves it as bytes or to a file. One constructor creates a blank workbook with one named sheet;
 * the other loads a workbook from a stream and works on its first sheet. Callers call CreateRow
 * before writing cells. Each SkipCell, CreateCell and typed date or time writer then advances the
 * column by one. The old-format flag picks both the load and save options, so a loaded workbook is
 * saved in the format it was read with.
 */
using System;
using System.IO;
using GemBox.Spreadsheet;
using BridaNia.Spreadsheet;
using RuntimeCommon = BridaNia.RuntimeCommon;

internal class ExcelSheetWriter : IExcelWriter
{
  private ExcelFile fExcel;
  private ExcelWorksheet fSheet;

  private const int MAX_STRING_CELL_SIZE_EXCEL = 32767;

  /// <summary>
  /// The cursor holds the last column used, and -1 means none yet. Every cell call increments it
  /// before writing, so the first cell lands in column 0 or at the offset given to CreateRow.
  /// </summary>
  private int fCurrentRow;
  private int fCurrentCol;
  private readonly bool fUseOldFormat;
  private readonly bool fForceStringOutput;
  private readonly bool fNeverWriteAsString;
  private LoadOptions  FLoadOptions
  {
    get 
    {
      return fUseOldFormat? LoadOptions.XlsDefault : LoadOptions.XlsxDefault;
    }
  }
  private SaveOptions  FSaveOptions
  {
    get 
    {
      return fUseOldFormat? SaveOptions.XlsDefault : SaveOptions.XlsxDefault;
    }
  }

  /// <summary>
  /// Runs once before any instance is built, so the license is applied before any workbook is
  /// created or loaded.
  /// </summary>
  static ExcelSheetWriter()
  {
    SpreadsheetLicense.ApplyLicense();
  }

  public ExcelSheetWriter(string worksheetName = "Sheet1", bool useOldFormat = false, bool forceStringOutput = false, bool neverWriteAsString = true)
  {
    this.fExcel = new ExcelFile();
    this.fSheet = fExcel.Worksheets.Add(worksheetName);
    fCurrentRow = -1;
    fCurrentCol = -1;
    this.fUseOldFormat = useOldFormat;
    this.fForceStringOutput = forceStringOutput;
    this.fNeverWriteAsString = neverWriteAsString;
  }

  public ExcelSheetWriter(Stream inputStream,  bool useOldFormat = false, bool forceStringOutput = false, bool neverWriteAsString = true)
  {
    fCurrentRow = -1;
    fCurrentCol = -1;
    this.fUseOldFormat = useOldFormat;
    this.fForceStringOutput = forceStringOutput;
    this.fNeverWriteAsString = neverWriteAsString;
    // The flag fields are assigned before this line because FLoadOptions reads fUseOldFormat.
    this.fExcel = ExcelFile.Load(inputStream, FLoadOptions);
    this.fSheet = fExcel.Worksheets[0];
  }

  public void CreateRow(int index)
  {
    fCurrentRow = index;
    fCurrentCol = -1;
  }

  public void CreateRow(int index, int colOffset)
  {
    fCurrentRow = index;
    // Stored one less than the offset because each cell call increments first. With colOffset 3
    // the cursor holds 2, and the next CreateCell writes column 3.
    fCurrentCol = colOffset - 1;
  }

  public void SkipCell()
  {
    fCurrentCol++;
  }

  public void CreateCell(object data)
  {
    fCurrentCol++;
    fSheet.Cells[fCurrentRow, fCurrentCol].Value = GetCellAprippriateDataType(data);
  }

  private object GetCellAprippriateDataType(object argData)
  {
    string str = argData as string;
    if (str != null)
    {
      string cellValue = str;
      // Only when string output is forced, a value starting with =, +, - or @ that the number
      // check rejects gets a fixed character prepended. With neverWriteAsString true (the default)
      // the check always returns false, so "-5" is prefixed too. Other strings go through Left
      // with the 32767 limit, and non-strings are returned unchanged.
      if (fForceStringOutput
          && (cellValue.StartsWith("=")
           || cellValue.StartsWith("+")
            || cellValue.StartsWith("-")
             || cellValue.StartsWith("@"))
              && !CheckIfIntOrDouble(cellValue))
        return "À" + cellValue;
      else
        return RuntimeCommon.StringUtils.Left(cellValue, MAX_STRING_CELL_SIZE_EXCEL);
    }
    else
      return argData;
  }

  private bool CheckIfIntOrDouble(string value)
  {
    // The current culture is tried first, then the invariant one, so "1.5" is still accepted where
    // the comma is the decimal separator.
    if (!fNeverWriteAsString)
    {
      double doubleNum;
      if (Double.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out doubleNum))
        return true;
      else
      {
        return Double.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out doubleNum);
      }
    }
    return false;
  }
  public void CreateCellTime(Object data)
  {
    fCurrentCol++;
    // The column advances even when data is not a DateTime, and that cell is then left as it was.
    if(data is System.DateTime)
    {
      fSheet.Cells[fCurrentRow, fCurrentCol].Value = data;
      fSheet.Cells[fCurrentRow, fCurrentCol].Style.NumberFormat = RuntimeCommon.FormatInfoLogic.GetOutputTimeFormatString().ToLower();
    }
  }

  public void CreateCellDate(Object data)
  {
    fCurrentCol++;
    if(data is System.DateTime)
    {
      fSheet.Cells[fCurrentRow, fCurrentCol].Value = data;
      fSheet.Cells[fCurrentRow, fCurrentCol].Style.NumberFormat = RuntimeCommon.FormatInfoLogic.GetOutputDateFormatString().ToLower();
    }
  }

  public void CreateCellDateTime(Object data)
  {
    fCurrentCol++;
    if(data is System.DateTime)
    {
      fSheet.Cells[fCurrentRow, fCurrentCol].Value = data;
      fSheet.Cells[fCurrentRow, fCurrentCol].Style.NumberFormat = RuntimeCommon.FormatInfoLogic.GetOutputDateTimeFormatString().ToLower();
    }
  }

  public void GetCellPosition(String content, int row, out int column)
  {
    // Only columns 0 to 9 of the given row are checked, comparing each value's text without regard
    // to case. If nothing matches, column comes back as 10.
    column = 0;
    while(column < 10){
      Object cellValue = fSheet.Cells[row, column].Value;
      if(cellValue != null && RuntimeCommon.StringUtils.EqualsIgnoreCase(cellValue.ToString(), content))
      {
        return;
      }
      column++;
    }
  }

  public void GetCellPosition(String content, out int row, out int column)
  {
    row = 0;
    column = 0;
    // Searches the 10 by 10 block at the top left, column by column. If nothing matches, both row
    // and column come back as 10.
    while(column < 10)
    {
      row = 0;
      while(row < 10){
        Object cellValue = fSheet.Cells[row, column].Value;
        if(cellValue != null && RuntimeCommon.StringUtils.EqualsIgnoreCase(cellValue.ToString(), content))
        {
          return;
        }
        row++;
      }
      column++;
    }
  }

  public void DoubleDefaultColumnWidth()
  {
    fSheet.DefaultColumnWidth = 2 * fSheet.DefaultColumnWidth;
  }

  public void CopyColumnWidth(int targetCol, int sourceCol)
  {
    fSheet.Columns[targetCol].Width = fSheet.Columns[sourceCol].Width;
  }

  public void CopyStyle(int targetRow, int targetCol, int sourceRow, int sourceCol)
  {
    fSheet.Cells[targetRow, targetCol].Style = fSheet.Cells[sourceRow, sourceCol].Style;
  }

  public void DeleteColumn(int index)
  {
    fSheet.Columns.Remove(index);
  }

  public byte[] Save()
  {
    // The same old-format flag used for loading selects the save format, and the stream's contents
    // are returned as a new array.
    using(MemoryStream stream = new MemoryStream()){
      fExcel.Save(stream, FSaveOptions);
      return stream.ToArray();
    }
  }

  public void Write(string filename)
  {
    fExcel.Save(filename, FSaveOptions);
  }
  
}
