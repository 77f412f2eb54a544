/*
 * Declares what drag-and-drop event data carries: an element id and three kinds of position:
 * absolute, relative and text.
 */
namespace ServiceStudio.View
{
    public interface IDragDropEventArgs
    {
        string ElementId { get; }
        AbsolutePosition AbsolutePosition { get; }
        RelativePosition RelativePosition { get; }
        TextPosition TextPosition { get; }
    }
}
