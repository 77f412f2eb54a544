/*
 * Sets the entity editor dialog's width to 602 and keeps the rest of DialogConfiguration as it is.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class EntityEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 602;
    }
}
