/*
 * A model object that creates named, typed, optionally mandatory input parameters.
 */
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model;

public interface IObjectWithInputParameters : IModelObject
{
	IInputParameter CreateInputParameter(string name, IType type, bool isMandatory);
}
