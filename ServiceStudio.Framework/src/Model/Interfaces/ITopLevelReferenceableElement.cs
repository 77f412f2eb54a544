/*
 * Combines naming, description, change-tracking and download-and-open contracts for a
 * referenceable top-level element, and adds two read-only flags.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
namespace ServiceStudio.Model.Interfaces
{
	public interface ITopLevelReferenceableElement:IUserVisibleReferenceableElement, IObjectWithWritableName, IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking
	{
		bool Public { get; }

		/// <summary>
		/// ITopLevelReferenceElement declares the same property, so a class implementing both has
		/// one member for it.
		/// </summary>
		bool HiddenWhenIndirectlyReferenced { get; }
	}

}
