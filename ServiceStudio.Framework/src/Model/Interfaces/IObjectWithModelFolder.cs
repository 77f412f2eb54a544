/*
 * Object placed in a model folder, exposing the folder and its property metadata.
 */
using BridaNia.MetaModel;
using Model = BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithModelFolder : IObject
    {
        IPropertyMetadata FolderPropertyMetadata { get; }

        AbstractModelFolder Folder { get; set; }
    }
}
