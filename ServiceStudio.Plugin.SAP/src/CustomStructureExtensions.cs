/*
 * Turns a type into a custom structure: the type itself, else its list element type, else null.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

internal static class CustomStructureExtensions
{
    public static ICustomStructure ToCustomStructure(this IType type)
    {
        return (type as ICustomStructure) ?? (type.ListElementType as ICustomStructure);
    }
}
