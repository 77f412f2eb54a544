#nullable disable
namespace ServiceStudio.Model
{
    using HtmlModel;
    using Import;
    using Interfaces;
    using Serialization;
    using static Interfaces.WebWidgetInterfaces;
    public static partial class WebWidgets
    {
        
        /// <summary>
        /// A sealed marker type that adds no members; all behavior comes from
        /// AbstractWebBlockInstance, and the type distinguishes email blocks through
        /// IEmailWebBlockInstance.
        /// </summary>
        public sealed partial class EmailWebBlockInstance : AbstractWebBlockInstance, IEmailWebBlockInstance
        {
        }
    }
}
