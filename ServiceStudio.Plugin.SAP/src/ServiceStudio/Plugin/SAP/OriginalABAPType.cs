namespace ServiceStudio.Plugin.SAP;

/// <summary>
/// Unknown is 17, not zero, so a default-initialized value is Integer.
/// </summary>
public enum OriginalABAPType
{
    Integer = 0,
    Int1 = 1,
    Int2 = 2,
    Float = 3,
    DecFloat16 = 4,
    DecFloat34 = 5,
    BCD = 6,
    Char = 7,
    Date = 8,
    Numeric = 9,
    Time = 10,
    String = 11,
    XString = 12,
    Byte = 13,
    Table = 14,
    Structure = 15,
    Class = 16,
    Unknown = 17 // chosen: the tree holds no value for this (the structure attribute default, without a label)
}
