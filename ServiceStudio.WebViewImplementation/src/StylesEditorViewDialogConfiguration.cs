/*
 * Styles editor dialog settings, taking every value from DialogConfiguration unchanged.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ServiceStudio.WebViewImplementation.Framework;

    internal class StylesEditorViewDialogConfiguration : DialogConfiguration
    {
    }

}
