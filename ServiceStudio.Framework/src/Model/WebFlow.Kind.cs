using System.Collections.Generic;
using BridaNia.ObjectKeys;
using C5;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        [ContextMenu(typeof(WebFlowContextMenu))]
        [TrackableObject]
        [LifecyclePipeline("Element Lifecycle")]
        [LifecyclePipeline("Screen Lifecycle")]
        [LifecyclePipeline("Web Flow Lifecycle")]
        [LifecyclePipeline("Roles Lifecycle")]
        [LifecyclePipeline("UI Interface Lifecycle")]
        [LifecyclePipeline("Broken References Lifecycle")]
        public sealed partial class WebFlow : AbstractServerScreenFlow<WebFlow.Kind>
        {
            #region Kinds

            public new sealed partial class Kind : AbstractServerScreenFlowKind<WebFlow.Kind>
            {
            }

            #endregion
        }
    }
}
