/*
 * Whenever an IBlock is created in the model, runs the base handling and then adds sample-block
 * metadata to it.
 */
using BridaNia.Model.Events;
using BridaNia.Model.UI;
using ServiceStudio.Plugins.Templates.Common;

namespace ServiceStudio.Plugin.SampleBlocks
{
    public class SampleBlockModelEventHandler : ModelEventsHandler<IBlock>
    {
        protected override void CreatedObject(IBlock obj)
        {
            base.CreatedObject(obj);
            BlockTemplateHelper.AddSampleBlockMetadata(obj);
        }
    }
}
