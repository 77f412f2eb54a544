/// <summary>
/// Sets the GemBox.Spreadsheet license; the flag is set only after SetLicense returns, so later
/// calls skip it.
/// </summary>
internal static class SpreadsheetLicense {
    private static bool isLicenseApplied;
    public static void ApplyLicense() {
        if (isLicenseApplied) {
            return;
        }
        GemBox.Spreadsheet.SpreadsheetInfo.SetLicense(StringLookup.GetString(12011));
        isLicenseApplied = true;
    }
}
