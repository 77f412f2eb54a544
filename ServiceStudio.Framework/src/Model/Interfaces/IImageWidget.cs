/*
 * Describes an image widget with a style string, and with width and height given as expressions.
 */
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model.Interfaces
{
    public interface IImageWidget : IHtmlElementWidget
    {
        string Style { get; }
        ServiceStudio.Expressions.AbstractExpression Width { get; }
        ServiceStudio.Expressions.AbstractExpression Height { get; }
    }
}
