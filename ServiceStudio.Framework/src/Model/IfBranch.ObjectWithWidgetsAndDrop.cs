/*
 * Lets an 'If' branch widget act as a drop target and as a container of child widgets. Drops
 * before or after it are reported as handled, and no drop result is built. New widgets are made by
 * delegating to the plugin extensions or to the builtin widget factory, with this branch passed as
 * the parent. Children are read from ChildWidgets, either as a sequence or by index.
 */
#pragma warning disable 108

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Serialization;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Model
{
	partial class NRWebWidgets
	{
		/// <summary>
		/// Represents an 'If' in the tree of widgets
		/// </summary>
		public sealed partial class IfBranch : AbstractNRWebWidget, IIfBranchWidget, IWidgetThatCanHandleDrop
		{
			DropResult IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters, AbstractWidget realDropTarget, bool after, out DropHandleType handleType)
			{
				// The drop is reported as handled even though nothing is moved and the result is
				// null, so callers get no result object to act on.
				handleType = DropHandleType.Handled;
				return null;
			}

			ICustomWidget IObjectWithWidgets.CreateWidget(CustomObjectDescriptor customObjectDescriptor)
			{
				return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
			}

			WidgetType IObjectWithWidgets.CreateWidget<WidgetType>()
			{
				return ServiceStudio.UIProviders.WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
			}

			IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> IObjectWithWidgets.Widgets => ChildWidgets;

			public ServiceStudio.PluginAPI.Model.UI.IWidget GetChildAtIndex(int index)
			{
				// An out-of-range index, including a negative one, returns null instead of
				// throwing, so callers must check for null.
				if (index < 0 || index >= ChildWidgets.Count)
				{
					return null;
				}
				return ChildWidgets[index];
			}

			[DebuggerNonUserCode]
			public string[] CssClasses => EmptyArray<string>.Instance;

			IBuiltinWidgetKind IBuiltinWidget.Kind => AbstractNRWebWidgetKind<global::ServiceStudio.Model.NRWebWidgets.IfBranch.Kind>.Instance;
		}
	}
}
