/*
 * Pairs an entity attribute with the record's editable string value for it.
 */
namespace ServiceStudio.PluginAPI.Model.Integration;

public interface IStaticRecordAttributeValue : ICustomObject, IModelObjectWithType
{
	ICustomEntityAttribute Attribute { get; }

	string Value { get; set; }
}
