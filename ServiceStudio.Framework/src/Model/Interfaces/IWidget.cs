using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model.Interfaces
{
	/// <summary>
	/// Webblock widget.
	/// </summary>
	public interface IWidget:IContentObject
	{
		/// <summary>
		/// The element that contains this widget.
		/// </summary>
		IWidgetOwner Owner { get; }
		/// <summary>
		/// Returns whether this widget behaves as the given type T, which can be true even when the
		/// widget does not implement T directly.
		/// </summary>
		bool BehavesAs<T>();

		AbstractWidget AsAbstractWidget { get; }
		/// <summary>
		/// The inline style written on the widget itself.
		/// </summary>
		string CustomStyle { get; }
	}
}
