/*
 * Kinds of validation messages, listed from verification through bug report.
 */
namespace BridaNia.Model {
    public enum ValidationMessageType {
        Verification,
        Warning,
        Error,
        BugReport,
    }
}
