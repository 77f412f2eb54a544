/*
 * Refuses any CustomStructure dropped on a model folder by returning null and leaves every other
 * drop to BaseHandle.
 */
#pragma warning disable IDE1006
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using Microsoft.Extensions.DependencyInjection;
using BridaNia.FrameworkExtensions;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;

namespace ServiceStudio.DragDrop
{
	public sealed class ModelFolderDropHandler : OverDropTargetAbstractDropHandler<ModelFolderDropHandler, ModelFolder>
	{
		protected override DropResult? Handle(ModelFolder folder, DropParameters dropParameters)
		{
			// This check runs before BaseHandle, so a custom structure is refused whatever the
			// base handling would return.
			if (dropParameters.ObjectBeingDragged is CustomStructure)
			{
				return null;
			}

			return BaseHandle(folder, dropParameters);
		}
	}
}
