/*
 * Type-free view of a toggle, used for keying, serializing and rebuilding its type.
 */
namespace FeatureManagement
{
    public interface IFeatureToggle
    {
        string GetKey();
        string GetValue();
        string GetSource();
        FeatureToggleKind GetKind();
    }
}
