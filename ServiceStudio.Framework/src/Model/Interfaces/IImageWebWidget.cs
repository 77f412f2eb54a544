using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Web image widget whose Type gives the kind of image source.
    /// </summary>
    public interface IImageWebWidget : IImageWidget, IHtmlElementWidget
    {
        public ImageType Type { get; }

        /// <summary>
        /// The address of an external image, as an expression.
        /// </summary>
        ServiceStudio.Expressions.AbstractExpression URL { get; }
    }
}
