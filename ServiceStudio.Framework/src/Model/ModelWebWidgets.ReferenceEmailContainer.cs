using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// Declares nothing of its own, so all behavior comes from the reference container base,
        /// and implementing IEmailContainer marks it for email use.
        /// </summary>
        public sealed partial class ReferenceEmailContainer : AbstractReferenceContainer, WebWidgetInterfaces.IEmailContainer
        {
        }
    }
}
