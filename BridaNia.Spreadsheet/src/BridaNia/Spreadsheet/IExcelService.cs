/*
 * Factory contract for spreadsheet readers and writers. Readers come from a file name or raw
 * bytes, optionally with a sheet name, field count and column metadata. Writers start blank or
 * from a template stream, with format and sanitizing options.
 */
namespace BridaNia.Spreadsheet {

    public interface IExcelService {

        IExcelReader CreateReader(string fileName, string sheetName = "", int totalFields = -1);

        IExcelReader CreateReader(byte[] fileContents, string sheetName = "", int totalFields = -1);

        IExcelReader CreateReader(byte[] fileContents, string sheetName, int totalFields, string[] dataTypes, string[] attributeNames, string[] attributeLabels, string[] entityAttributeNames, string[] entityAttributeLabels);

        IExcelWriter CreateWriter(string sheetName = "Sheet1", bool useXls = false, bool sanitizeFormulas = false, bool sanitizeNumbers = true);

        IExcelWriter CreateWriter(System.IO.Stream templateStream, bool useXls = false, bool sanitizeFormulas = false, bool sanitizeNumbers = true);

    }

}
