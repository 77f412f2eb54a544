namespace ServiceStudio.CrashAPI;

/// <summary>
/// Values are bit flags; FullyVisibleIfRecurrent is FullyVisible combined with Silent (0b1000 |
/// 0b0001 = 0b1001).
/// </summary>
public enum CrashExperience : long
{
    Silent = 0b_00000001,
    Discreet = 0b_00000010,
    FullyVisible = 0b_00001000,
    FullyVisibleIfRecurrent = 0b_00001001
}
