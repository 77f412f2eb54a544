/*
 * Toggle value kinds; their names are written to and matched against the XML kind attribute.
 */
namespace FeatureManagement
{
    public enum FeatureToggleKind
    {
        Boolean,
        String,
        Integer
    };
}
