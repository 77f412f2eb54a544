using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A data type: a basic kind, a structure, or a list of another type.
    /// </summary>
    public interface IType : BridaNia.Model.IObjectSignature
    {
        TypeKind TypeKind { get; }

        /// <summary>
        /// The element type of a list; null when the type is no list.
        /// </summary>
        IType ListElementType { get; }
    }
}
