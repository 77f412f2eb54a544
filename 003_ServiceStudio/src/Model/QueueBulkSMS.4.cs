using ExpressionModel = ServiceStudio.ExpressionParser.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Tools;
using ServiceStudio.Tools.Extensions;
using ServiceStudio.Commands;
using BridaNia.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CustomXMLSerializers;
using ServiceStudio.Flows;
using ServiceStudio.Props;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using ServiceStudio.Import;
using ServiceStudio.Model.XMLPersistency;
using ServiceStudioLangRes = ServiceStudio.Properties.Resources;
using BridaNia.ExternalLibraries.SdkTranslations;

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
        public sealed class QueueBulkSMS : AbstractQueueSMSContentNode
        {
        }
    }
}
