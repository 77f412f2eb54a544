/*
 * Combines parameter, placeholder, widget-owner, screen-flow node and style-sheet contracts for a
 * web block. It exposes the block's placeholders, its parameters and the script it runs on render.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebBlock:IInputParametersProvider, IPlaceholdersProvider, IWebWidgetOwner, ITopLevelWebWidgetParent, IScreenFlowNode, IObjectWithWebStyleSheet
	{
		string Name { get; }
		
		/// <summary>
		/// These are read-only enumerations; this contract offers no way to add placeholders or
		/// parameters directly.
		/// </summary>
		IEnumerable<IPlaceholderWidget> Placeholders { get; }
		IEnumerable<IInputOrReferenceParameter> Parameters { get; }
		void SynchronizePlaceholderProviderArguments();
		bool HasDesigntimeJavascript { get; }
		RichJavaScript OnRenderJavascript { get; }
	}
}
