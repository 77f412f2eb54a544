/*
 * Gives an intermediate object's property group and whether that group forms part of the name.
 */
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;

namespace ServiceStudio.Model
{
    public interface IIntermediateObjectKind
    {
        string GetPropertyGroup(IIntermediateObject obj);
        bool GroupIsPartOfName { get; }
    }
}
