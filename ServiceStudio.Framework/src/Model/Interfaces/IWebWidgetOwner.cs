/*
 * Joins widget ownership, top-level web parenting and style sheets. One method clears a cached
 * applicable style sheet, and another asks whether that sheet is undefined.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebWidgetOwner:IWidgetOwner, ITopLevelWebWidgetParent, IObjectWithWebStyleSheet
	{
		void InvalidateApplicableStyleSheetCache();
		bool IsApplicableStyleSheetUndefined();
	}
}
