/*
 * Describes a widget that is built from custom properties and child placeholders, where each
 * placeholder holds its own child widgets and may repeat them over a list.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using System.Collections.Generic;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	/// <summary>
	/// A widget defined by custom properties and child placeholders.
	/// </summary>
	public interface IWebCustomWidget:IWidget
	{
		/// <summary>
		/// Each placeholder exposes its ChildWidgets and, when IsIteratorPlaceholder is true, the
		/// list it iterates through IteratedListProperty.
		/// </summary>
		IEnumerable<IWebCustomPlaceholderWidget> ChildPlaceholders { get; }
		IEnumerable<ICustomProperty> CustomProperties { get; }
	}
}
