/*
 * Handles drops on a list box. When CopyOrCreate is allowed and a named record is dropped on a
 * list box with replaceable data, the handler tries to replace the list box's data source with
 * that record, and the result is either a Replace drop or null. All other drops go to BaseHandle.
 */
#pragma warning disable IDE1006
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using Microsoft.Extensions.DependencyInjection;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using ServiceStudio;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;
using ListBox = ServiceStudio.Model.WebWidgets.ListBox;


namespace ServiceStudio.DragDrop
{
	public sealed class ListBoxDropHandler : OverDropTargetAbstractDropHandler<ListBoxDropHandler, ListBox>
	{
		protected override DropResult? Handle(ListBox listBox, DropParameters dropParameters)
		{
			if (AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes))
			{
				if (listBox is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableData && dropParameters.ObjectBeingDragged is AbstractNamedRecord record)
				{
					// With no current data source there is nothing to replace, so the drop is
					// refused instead of being handed to BaseHandle.
					if(widgetWithReplaceableData.DataSource == null)
					{
						return null;
					}

					// The record is passed as an AbstractEntity, which is null for records of
					// other kinds, and TestOnly is passed through to the replace call. A failed
					// replace also ends in null.
					var replaced = DataSourceOperations.TryReplaceOnDataSource(widgetWithReplaceableData, listBox.FindParent<ServiceStudio.Model.Interfaces.IContentNode>() as ServiceStudio.PluginAPI.Model.UI.IContentNode, widgetWithReplaceableData.DataSource, (record as AbstractEntity), dropParameters.TestOnly, true);
					if (!replaced)
					{
						return null;
					}

					// The feedback shows the record's icon with a stars overlay, and the changed
					// property is the list box's source attribute parent.
					var dropFeedback = new DropFeedback(DropType.Replace, record.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), "Replace data with " + record.Name);
					return new DropResult(dropFeedback,
						listBox.AbstractObjectKind,
						listBox, false, null, ListBox.SourceAttributeParentPropertyDescriptor);
				}
			}

			return BaseHandle(listBox, dropParameters);
		}
	}
}
