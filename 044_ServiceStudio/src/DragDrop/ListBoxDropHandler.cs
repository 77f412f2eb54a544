#pragma warning disable IDE1006
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.DragDrop.ErrorDialog;
using ServiceStudio.Extensions;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Editors.UI.Diagram.Nodes;
using ServiceStudio.PluginAPI.Editors.UI.Diagram.Nodes.CommonDefinitions;
using ServiceStudio.PluginAPI.Expressions.Internal;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Builtin;
using ServiceStudio.PluginAPI.Model.Builtin.Diagram;
using ServiceStudio.PluginAPI.Model.Builtin.Diagram.Nodes;
using ServiceStudio.PluginAPI.Model.Builtin.Diagram.Nodes.CommonDefinitions;
using ServiceStudio.PluginAPI.Model.Builtin.WebBlocks;
using ServiceStudio.PluginAPI.Model.Builtin.Web;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.PluginAPI.Model.Builtin.WebWidgets;
using ServiceStudio.PluginAPI.Model.Builtin.WebWidgets.Documentation;
using ServiceStudio.Composition;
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
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model.Extensions;
using ServiceStudio.Model.Builtin;
using ServiceStudio.PluginAPI.Model.Builtin.Folders;
using ServiceStudio.Model.Builtin.UI;
using ServiceStudio.Model.Builtin.Web;
using ServiceStudio.Model.Builtin.WebWidgetEvents;
using ServiceStudio.Model.Builtin.WebWidgets;
using ServiceStudio.Model.Builtin.WebWidgets.Expressions;
using ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Diagram.Nodes.DataActionNodes;
using ServiceStudio.Model.Diagram.Nodes.DataSetNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.PropertyDescriptors.Legacy;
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
using ServiceStudio.Web.Icons;
using ServiceStudio;
using ServiceStudio.Import;
using ServiceStudio.Diff;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.DragDrop.TreeOps;
using ServiceStudio.DragDrop.OverDropTargetDropBehaviors;
using BridaNia.RuntimeCommon.Google.Guava;
using ServiceStudio.Importers.FromOS10.ESpace;
using ServiceStudio.ExpressionRefactoring.Detectors;
using ServiceStudio.Preferences;
using ServiceStudio.Model.Builtin.UI.Styles;
using ServiceStudio.PluginAPI.Model.Builtin.WebBlocks.WebBlockInstances;
using ServiceStudio.PluginAPI.Editors.UI.Files;
using ServiceStudio.PluginAPI.Model.Builtin.Conventions;
using ServiceStudio.Presenter.Files;
using ServiceStudio.Presenter.UI.Web.Theme;
using ServiceStudio.Telemetry;
using ServiceStudio.Theme;


namespace ServiceStudio.DragDrop
{
	/// <summary>
	/// Lets an entity dropped on a list box replace its data source. Every other case is handled by
	/// the base behavior.
	/// </summary>
	public sealed class ListBoxDropHandler : OverDropTargetAbstractDropHandler<ListBoxDropHandler, ListBox>
	{
		protected override DropResult? Handle(ListBox listBox, DropParameters dropParameters)
		{
			if (AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.Table, dropParameters.AllowedDropTypes))
			{
				if (listBox is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableData && dropParameters.ObjectBeingDragged is AbstractNamedRecord record)
				{
					// A list box without a data source has nothing to replace, so the drop is
					// refused instead of falling back to the base behavior.
					if(widgetWithReplaceableData.DataSource == null)
					{
						return null;
					}

					// On a test-only drop this only checks whether the replacement is possible. A
					// dragged record that is not an entity reaches this call as null.
					var replaced = DataSourceOperations.TryReplaceOnDataSource(widgetWithReplaceableData, listBox.FindParent<ServiceStudio.Model.Interfaces.IContentNode>() as ServiceStudio.PluginAPI.Model.UI.IContentNode, widgetWithReplaceableData.DataSource, (record as AbstractEntity), dropParameters.TestOnly, true);
					if (!replaced)
					{
						return null;
					}

					// The stars overlay on the record icon marks this as a replace drop rather
					// than an add.
					var dropFeedback = new DropFeedback(DropType.Replace, record.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), "Replace data with " + record.Name);
					return new DropResult(dropFeedback,
						listBox.AbstractObjectKind,
						listBox, false, null, ListBox.SourceAttributeParentPropertyDescriptor);
				}
			}

			// Reached for non-table drops, for drops where the target or dragged object has the
			// wrong shape, and for table drops that fail those type checks.
			return BaseHandle(listBox, dropParameters);
		}
	}
}
