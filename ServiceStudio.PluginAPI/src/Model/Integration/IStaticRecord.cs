/*
 * Static record created by ICustomEntity.CreateStaticRecord, usable as a data source and holding
 * its attribute values.
 */
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model.Integration;

public interface IStaticRecord : IStructureType, ICustomObject, ICustomizableDataSource
{
	#region Properties

	IEnumerable<IStaticRecordAttributeValue> AttributeValues { get; }

	#endregion
}
