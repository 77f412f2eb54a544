/*
 * Image picker dialog that opens at 586 by 600 and cannot be resized below 404 by 336.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ImagePickerViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 586;

        public override int Height => 600;

        public override int MinWidth => 404;

        public override int MinHeight => 336;

		public ImagePickerViewDialogConfiguration()
		{
		}
    }
}
