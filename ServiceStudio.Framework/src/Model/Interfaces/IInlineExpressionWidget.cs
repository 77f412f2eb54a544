/*
 * Adds a settable Example string to the HTML element widget contract.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IInlineExpressionWidget : IHtmlElementWidget
    {
        string Example { get; set; }
    }
}
