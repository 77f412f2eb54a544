/*
 * A custom entity that serves as a structure type and a data source, owning the attributes and
 * static records it creates; SetIdentifier marks one attribute as the identifier.
 */
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model.Integration;

public interface ICustomEntity : IStructureType, ICustomObject, ICustomizableDataSource, IModelObjectWithDescription
{
	#region Properties

	IEnumerable<ICustomEntityAttribute> Attributes { get; }
	IEnumerable<IStaticRecord> StaticRecords { get; }

	#endregion

	ICustomEntityAttribute CreateEntityAttribute(string name, CustomObjectDescriptor attributeDescriptor);

	/// <summary>
	/// Like the previous overload, but index gives the new attribute's position.
	/// </summary>
	ICustomEntityAttribute CreateEntityAttribute(string name, int index, CustomObjectDescriptor attributeDescriptor);

	IStaticRecord CreateStaticRecord(string name);

	void SetIdentifier(ICustomEntityAttribute identifier);
}
