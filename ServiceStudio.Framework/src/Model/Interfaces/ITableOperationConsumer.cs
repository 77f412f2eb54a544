/*
 * Lets an object that reads from one table operation expose that source and receive its view
 * updates. The flag it takes matches the childCollectionsChanged parameter of
 * ITableOperation.NotifyConsumerOfViewUpdate.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	public interface ITableOperationConsumer:IObject
	{
		ITableOperation SourceOperation { get; }

		void OnSourceOperationViewUpdate(bool childCollectionsChanged);
	}
}
