/*
 * Declares an empty DialogConfiguration subtype for the shortcut keys view.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ShortcutKeysViewDialogConfiguration : DialogConfiguration  { }

}
