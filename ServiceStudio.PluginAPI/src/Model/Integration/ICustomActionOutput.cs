/*
 * Typed, described action output; its default value is set as text and described by
 * DefaultValuePropertyDescriptor.
 */
using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model.Integration;

public interface ICustomActionOutput : ICustomObjectWithType, IModelObjectWithType, IModelObjectWithDescription
{
	#region Properties

	IProperty DefaultValuePropertyDescriptor { get; }

	#endregion

	void SetDefaultValue(string value);
}
