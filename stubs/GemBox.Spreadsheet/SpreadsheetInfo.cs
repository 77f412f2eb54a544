// Stand-in for GemBox.Spreadsheet (commercial, not served): the licence entry point that BridaNia.Spreadsheet calls.
// A workbook can only be created or loaded after SetLicense has been given a key; the stand-in
// cannot check a real key, so it takes any non-empty one and refuses the rest.
using System;

namespace GemBox.Spreadsheet
{
    public static class SpreadsheetInfo
    {
        private static string licenseKey;

        public static void SetLicense(string serialKey)
        {
            if (string.IsNullOrWhiteSpace(serialKey))
            {
                throw new ArgumentException("A spreadsheet licence key is required.", nameof(serialKey));
            }
            licenseKey = serialKey;
        }

        internal static void EnsureLicensed()
        {
            if (licenseKey == null)
            {
                throw new InvalidOperationException("SpreadsheetInfo.SetLicense must be called with a licence key before a workbook is created or loaded.");
            }
        }
    }

    /// <summary>Which file format a workbook is read from.</summary>
    public sealed class LoadOptions
    {
        public static LoadOptions XlsDefault { get; } = new LoadOptions(true);
        public static LoadOptions XlsxDefault { get; } = new LoadOptions(false);

        internal bool IsXls { get; }

        private LoadOptions(bool isXls)
        {
            IsXls = isXls;
        }
    }

    /// <summary>Which file format a workbook is written in.</summary>
    public sealed class SaveOptions
    {
        public static SaveOptions XlsDefault { get; } = new SaveOptions(true);
        public static SaveOptions XlsxDefault { get; } = new SaveOptions(false);

        internal bool IsXls { get; }

        private SaveOptions(bool isXls)
        {
            IsXls = isXls;
        }
    }
}
