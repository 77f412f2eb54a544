using System.Collections.Generic;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// The module (eSpace) as the plugin model sees it.
    /// </summary>
    public interface IEspace : IModelObject, IModelObjectWithName, ICustomCommandTarget
    {
        SegmentationKind ESpaceType { get; }

        /// <summary>
        /// True when the module serves its screens and APIs over HTTPS only.
        /// </summary>
        bool EnforceHTTPS { get; }

        /// <summary>
        /// True when the module is a reactive web app.
        /// </summary>
        bool IsReactiveEspace { get; }

        IEnumerable<IWebFlow> Flows { get; }

        ITheme Theme { get; }

        IImage AddImage(string name, byte[] content);

        /// <summary>
        /// The anonymous record type with the given field types.
        /// </summary>
        IType GetAnonymousType(IEnumerable<IType> fields);
    }
}
