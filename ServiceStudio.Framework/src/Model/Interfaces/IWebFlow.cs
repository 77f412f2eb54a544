/*
 * Extends a screen flow with a writable ITheme reference, the contract that carries styles, grid
 * sizing and layout blocks.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebFlow:IScreenFlow
	{
		ITheme Theme { get; set; }
	}
}
