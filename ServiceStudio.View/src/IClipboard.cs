/*
 * Clipboard contract that writes OML bytes, text and HTML in one call and reads OML or text back.
 */
namespace ServiceStudio.View
{
    public interface IClipboard
    {
		void CopyToClipboard(byte[] omlData, string textData, string htmlData);

		byte[] GetClipboardOmlData();

		string GetClipboardTextData();

		bool HasClipboardTextData();

		byte[] PeekClipboardOmlData();
    }
}
