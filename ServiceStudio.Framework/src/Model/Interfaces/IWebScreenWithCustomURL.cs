/*
 * Extends a web screen with a page name and a URL structure. Both are read-only through this
 * contract, so only their values can be read here, not set.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Model;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebScreenWithCustomURL:IWebScreen
	{

		string PageName { get; }
		URLStructure URLStructure { get; }
	}
}
