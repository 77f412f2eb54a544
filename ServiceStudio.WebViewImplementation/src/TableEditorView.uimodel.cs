/*
 * Fixes the table editor dialog's size at 250 wide by 176 high, using DialogConfiguration
 * overrides.
 */
namespace ServiceStudio.WebViewImplementation
{
	internal class TableEditorViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
	{
		public override int Width { get { return 250; } }
		public override int Height { get { return 176; } }
	}
}
