using BridaNia.Spreadsheet;

namespace BridaNia.Spreadsheet.Tests;

/// <summary>
/// Every workbook goes through the spreadsheet licence, whose key is string 12011 of the hidden
/// string table. That resource is not in the sources, so the licence gate stays shut: writing a sheet
/// and reading it back cannot be reached, and both jobs must refuse with an error naming the missing
/// resource rather than run unlicensed.
/// </summary>
public class ExcelServiceTests
{
    [Fact]
    public void WriterAndReaderRefuseWithoutTheLicenceKeyResource()
    {
        var service = new ExcelService();

        var writerError = Assert.Throws<TypeInitializationException>(() => service.CreateWriter("Results"));
        var readerError = Assert.Throws<TypeInitializationException>(() => service.CreateReader(new byte[] { 0x50, 0x4B, 0x03, 0x04 }));

        foreach (var error in new[] { writerError, readerError })
        {
            var cause = Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.Contains("BridaNia.Spreadsheet.StringLookup", cause.Message);
            Assert.Contains("licence key", cause.Message);
        }
    }
}
