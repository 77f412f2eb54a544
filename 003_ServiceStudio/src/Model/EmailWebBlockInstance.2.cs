#nullable disable
namespace ServiceStudio.Model
{
    using Communication.Identity;
    using Environments;
    using HtmlModel;
    using IM;
    using Import;
    using Interfaces;
    using MetaModel;
    using Serialization;
    using Services;
    using UI;
    using Validations;
    using BridaNia.Model.UI.UIExtensionPoint.WebBlock;
    using Interfaces.WebWidgetInterfaces;
    public static partial class WebWidgets
    {
        
        /// <summary>
        /// A sealed marker type that adds no members; all behavior comes from
        /// AbstractWebBlockInstance, and the type distinguishes email blocks through
        /// IEmailWebBlockInstance.
        /// </summary>
        public sealed class EmailWebBlockInstance : AbstractWebBlockInstance, IEmailWebBlockInstance
        {
        }
    }
}
