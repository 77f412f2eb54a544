/*
 * A known feature: its key filters loaded toggles, and stickiness governs post-freeze updates.
 */
namespace FeatureManagement
{
    public interface IFeature
    {
        string Key { get; }
        bool IsSticky { get; }
    }
}
