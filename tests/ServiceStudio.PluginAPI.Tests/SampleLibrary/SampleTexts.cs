/*
 * Holds the folder name reported by the sample plugin's client descriptor, kept in a separate
 * library.
 */
namespace Sample.Library;

public static class SampleTexts
{
    public static readonly string ParentFolder = "Sample";
}
