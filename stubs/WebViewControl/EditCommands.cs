// Stand-in for the maker's WebViewControl package: the edit commands a web view offers. No page is loaded in this
// stand-in, so there is no selection or text for them to act on.
namespace WebViewControl
{
    public class EditCommands
    {
        public void Copy() { }
        public void Cut() { }
        public void Paste() { }
        public void SelectAll() { }
        public void Undo() { }
        public void Redo() { }
    }
}
