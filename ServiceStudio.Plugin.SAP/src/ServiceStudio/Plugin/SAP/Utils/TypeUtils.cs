using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SAP.Utils;

/**
 * This class contains utility functions related to Type instances. 
 */
internal static class TypeUtils
{
    /*
     * Gets the custom structure corresponding to the supplied type or the supplied type's list item type.
     */
    public static ICustomStructure? GetSelfOrElementStructure(this IType type)
    {
        // A direct structure wins over a list's element structure; returns null when neither is a
        // custom structure.
        return type as ICustomStructure
            ?? type.ListElementType as ICustomStructure;
    }
}
