#pragma warning disable IDE1006
using BridaNia.ObjectKeys;
using ServiceStudio.FileOperations;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.Builtin;
using ServiceStudio.PluginAPI.Model.Builtin.Conventions;
using ServiceStudio.PluginAPI.Model.Builtin.Folders;
using ServiceStudio.PluginAPI.Model.Builtin.UI;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.Builtin.WebWidgets.Documentation;
using ServiceStudio.PluginAPI.Model.Builtin.Diagram;
using ServiceStudio.PluginAPI.Model.Builtin.Diagram.Nodes;
using ServiceStudio.PluginAPI.Model.Builtin.Diagram.Nodes.CommonDefinitions;
using ServiceStudio.PluginAPI.Model.Builtin.WebBlocks;
using ServiceStudio.PluginAPI.Model.Builtin.Web;
using ServiceStudio.PluginAPI.Model.Builtin.WebWidgets;
using ServiceStudio.DragDrop.PresenterMoler;
using ServiceStudio.DragDrop.SplitButtons;
using ServiceStudio.DragDrop.Popup;
using Microsoft.Extensions.DependencyInjection;
using BridaNia.ServiceStudio.Services.WebPlatform.ILC;
using BridaNia.ServiceStudio.Services;
using BridaNia.ServiceStudio.Services.SourceControl;
using BridaNia.FrameworkExtensions;
using ServiceStudio.ImportExport.Exporter.ErrorDialog;
using ServiceStudio.ImportExport.Importer.EntryFilters;
using ServiceStudio.ImportLibrary.Exporter;
using BridaNia.Formatters;
using ServiceStudio.Languages.Utils;
using ServiceStudio.Menus;
using ServiceStudio.Model.Builtin;
using ServiceStudio.Model.Builtin.UI;
using ServiceStudio.Model.Builtin.Web;
using ServiceStudio.Model.Builtin.WebWidgetEvents;
using ServiceStudio.Model.Builtin.WebWidgets;
using ServiceStudio.Model.Builtin.WebWidgets.Expressions;
using ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Diagram.Nodes.DataActionNodes;
using ServiceStudio.Model.Diagram.Nodes.DataSetNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Diagram.Nodes;
using ServiceStudio.Presenter.Tree;
using ServiceStudio.RuntimeModel.Extensions;
using ServiceStudio.System;
using ServiceStudio.Telemetry.Telemetry;
using ServiceStudio.User;
using ServiceStudio.UserSettings;
using ServiceStudio.Utils;
using Location = ServiceStudio.Model.Builtin.Location;

namespace ServiceStudio.DragDrop
{
	/// <summary>
	/// Drop handling for model folders, which defers to the base behavior except for custom
	/// structures.
	/// </summary>
	public sealed class ModelFolderDropHandler : OverDropTargetAbstractDropHandler<ModelFolderDropHandler, ModelFolder>
	{
		protected override DropResult? Handle(ModelFolder folder, DropParameters dropParameters)
		{
			// Custom structures are always refused on a model folder, and the base behavior is
			// never consulted for them.
			if (dropParameters.ObjectBeingDragged is CustomStructure)
			{
				return null;
			}

			return BaseHandle(folder, dropParameters);
		}
	}
}
