/*
 * Extends a web destination that has a URL with read-only access to all of its widgets as one
 * enumerable, which callers cannot add to.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebScreen:IWebDestinationWithUrl
	{
		IEnumerable<IWidget> AllWidgets { get; }
	}
}
