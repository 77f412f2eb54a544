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
    FullyVisibleIfRecurrent = 0b_00001001,

    // The experiences the runtime's crash handling and its callers name. The notifier is the
    // discreet experience and the modal dialog the fully visible one; the others add their own bit
    // to the display flags they imply, so HasFlag tests on those flags hold for them.
    NoCrashExperience = 0,
    EXCEPTION_NOTIFIER = Discreet,
    Modal = FullyVisible,
    Feedback = 0b_00010000,
    ModalAfterAfterStackImages = Modal | 0b_00100000,
    ModalAfterAfterStackImagesAndFeedback = ModalAfterAfterStackImages | Feedback,
    EXCEPTION_VIEWER = ModalAfterAfterStackImagesAndFeedback,
    Default = EXCEPTION_VIEWER,
    ViewCrash = EXCEPTION_NOTIFIER | 0b_0001_00000000,
    FullAppCrash = ModalAfterAfterStackImagesAndFeedback | 0b_0010_00000000,
    Fatal = ModalAfterAfterStackImagesAndFeedback | 0b_0100_00000000,
    EXCEPTION_LOGGER_LOG_ONLY = Silent | 0b_1000_00000000,
    MSSilent = Silent | 0b_0001_0000_00000000,
    SSOffline = Silent | 0b_0010_0000_00000000,
    Solved = 0b_0100_0000_00000000
}
