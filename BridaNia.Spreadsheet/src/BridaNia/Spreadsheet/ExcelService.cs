/*
 * Creates spreadsheet readers and writers and returns them through the IExcelReader and
 * IExcelWriter interfaces. Each method passes its arguments unchanged to a SpreadsheetReader or
 * ExcelSheetWriter constructor, and the service keeps no state between calls.
 */
using System.IO;
namespace BridaNia.Spreadsheet {
    public class ExcelService : IExcelService {
        public IExcelReader CreateReader(string fileName, string sheetName = "", int totalFields = -1) {
            return new SpreadsheetReader(fileName, sheetName, totalFields);
        }
        public IExcelReader CreateReader(byte[] fileContents, string sheetName = "", int totalFields = -1) {
            return new SpreadsheetReader(fileContents, sheetName, totalFields);
        }
        /// <summary>
        /// This is the only reader overload with no defaults, and it also passes five string arrays
        /// on to the reader.
        /// </summary>
        public IExcelReader CreateReader(byte[] fileContents, string sheetName, int totalFields, string[] dataTypes, string[] attributeNames, string[] attributeLabels, string[] entityAttributeNames, string[] entityAttributeLabels) {
            return new SpreadsheetReader(fileContents, sheetName, totalFields, dataTypes, attributeNames, attributeLabels, entityAttributeNames, entityAttributeLabels);
        }
        /// <summary>
        /// When omitted, the sheet is named Sheet1, useXls is false, formula sanitizing is off and
        /// number sanitizing is on.
        /// </summary>
        public IExcelWriter CreateWriter(string sheetName = "Sheet1", bool useXls = false, bool sanitizeFormulas = false, bool sanitizeNumbers = true) {
            return new ExcelSheetWriter(sheetName, useXls, sanitizeFormulas, sanitizeNumbers);
        }
        public IExcelWriter CreateWriter(Stream templateStream, bool useXls = false, bool sanitizeFormulas = false, bool sanitizeNumbers = true) {
            return new ExcelSheetWriter(templateStream, useXls, sanitizeFormulas, sanitizeNumbers);
        }
    }
}
