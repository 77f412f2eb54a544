/*
 * Sizes the structure-from-JSON editor dialog at 590 by 400 and lets it shrink to 360 in each
 * direction.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ServiceStudio.WebViewImplementation.Framework;

    internal class StructureFromJsonEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 590;
        public override int Height => 400;
        public override int MinWidth => 360;
        public override int MinHeight => 360;
    }

}
