/*
 * Enumerates the built-in properties, from IsMandatory through Cache.
 */
namespace BridaNia.Model.Plugins
{
    public enum BuiltInProperties
    {
        IsMandatory,
        DefaultValue,
        MarginLeft,
        MarginTop,
        Width,
        Visible,
        NameInJSON,
        Cache
    }
}
