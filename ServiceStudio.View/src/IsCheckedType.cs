/*
 * Three-state check value that adds Indeterminate beside Unchecked and Checked, with Unchecked as
 * the zero default.
 */
namespace ServiceStudio.View;

public enum IsCheckedType {
    Unchecked,
    Checked,
    Indeterminate
}
