/*
 * Adds input-parameter metadata, through InputParameterHelper, to each input parameter right after
 * the base handler processes its creation.
 */
using BridaNia.Model.Events;
using BridaNia.Model;
using ServiceStudio.Plugins.Templates.Common;

namespace ServiceStudio.Plugin.ScreenTemplates
{
	public class InputParameterModelEventHandler : ModelEventsHandler<IInputParameter>
    {
        protected override void CreatedObject(IInputParameter obj)
        {
            base.CreatedObject(obj);
            InputParameterHelper.AddInputParameterMetadata(obj);
        }
    }
}
