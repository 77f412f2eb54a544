/*
 * Holds thirty-two text values that the static constructor fills once, before any of them is first
 * read. Most come from StringLookup.GetString by numeric key, and the rest are set to an empty
 * string. Several fields share a key, so they carry the same text.
 */
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Code coverage tools skip this class because of this attribute.
/// </summary>
[ExcludeFromCodeCoverage]
internal static class LocalizedStrings {
    /// <summary>
    /// The fields are public and not readonly, so any code in the assembly can reassign them after
    /// the constructor has run.
    /// </summary>
    public static string LocalizedText01;
    public static string LocalizedText02;
    public static string LocalizedText03;
    public static string LocalizedText04;
    public static string LocalizedText05;
    public static string LocalizedText06;
    public static string LocalizedText07;
    public static string LocalizedText08;
    public static string LocalizedText09;
    public static string LocalizedText10;
    public static string LocalizedText11;
    public static string LocalizedText12;
    public static string LocalizedText13;
    public static string LocalizedText14;
    public static string LocalizedText15;
    public static string LocalizedText16;
    public static string LocalizedText17;
    public static string LocalizedText18;
    public static string LocalizedText19;
    public static string LocalizedText20;
    public static string LocalizedText21;
    public static string LocalizedText22;
    public static string LocalizedText23;
    public static string LocalizedText24;
    public static string LocalizedText25;
    public static string LocalizedText26;
    public static string LocalizedText27;
    public static string LocalizedText28;
    public static string LocalizedText29;
    public static string LocalizedText30;
    public static string LocalizedText31;
    public static string LocalizedText32;
    /// <summary>
    /// The runtime runs this once, before the first access to any field, so every lookup happens up
    /// front even if only one field is ever used.
    /// </summary>
    static LocalizedStrings() {
        LocalizedText01 = StringLookup.GetString(12162);
        LocalizedText02 = StringLookup.GetString(12165);
        LocalizedText03 = StringLookup.GetString(12184);
        LocalizedText04 = "";
        LocalizedText05 = "";
        LocalizedText06 = "";
        LocalizedText07 = "";
        LocalizedText08 = StringLookup.GetString(12186);
        LocalizedText09 = "";
        LocalizedText10 = "";
        LocalizedText11 = StringLookup.GetString(12176);
        LocalizedText12 = StringLookup.GetString(12242);
        // Fields 12 through 15, 18, 24 and 25 all use key 12242 and so hold the same string, yet
        // each one is looked up separately.
        LocalizedText13 = StringLookup.GetString(12242);
        LocalizedText14 = StringLookup.GetString(12242);
        LocalizedText15 = StringLookup.GetString(12242);
        LocalizedText16 = StringLookup.GetString(12074);
        LocalizedText17 = StringLookup.GetString(12067);
        LocalizedText18 = StringLookup.GetString(12242);
        LocalizedText19 = StringLookup.GetString(12082);
        LocalizedText20 = StringLookup.GetString(12108);
        LocalizedText21 = StringLookup.GetString(12122);
        LocalizedText22 = StringLookup.GetString(11944);
        LocalizedText23 = StringLookup.GetString(11905);
        LocalizedText24 = StringLookup.GetString(12242);
        LocalizedText25 = StringLookup.GetString(12242);
        LocalizedText26 = "";
        LocalizedText27 = "";
        // This field uses the same key as field 22 (11944), and field 31 below reuses field 03's
        // key 12184.
        LocalizedText28 = StringLookup.GetString(11944);
        LocalizedText29 = StringLookup.GetString(11929);
        LocalizedText30 = StringLookup.GetString(11931);
        LocalizedText31 = StringLookup.GetString(12184);
        LocalizedText32 = StringLookup.GetString(11920);
    }
}
