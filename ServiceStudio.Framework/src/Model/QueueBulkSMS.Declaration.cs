using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using ServiceStudio.Import;
using ServiceStudioLangRes = ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Empty sealed node type: all content, parameters and settings come from
        /// AbstractQueueSMSContentNode, so the class exists for its identity and attributes. The
        /// SDK name and description keys are looked up in different localization scopes, so moving
        /// either key means changing its scope too.
        /// </summary>
        [SDKName("FlowBuilder.SmsContentQueueBulkNode.TextEN", LocalizationScope = "FlowBuilderTexts", SkipPhraseExtraction = true)]
        [SDKDescription("SmsContentQueueNode.QueueBulkSMSNodeDescription", LocalizationScope = LocalizationScope.Variable)]
        public sealed partial class QueueBulkSMS : AbstractQueueSMSContentNode
        {
        }
    }
}
