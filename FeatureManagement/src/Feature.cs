/*
 * A known feature, identified by key, whose stickiness defaults to true.
 */
namespace FeatureManagement
{
    public class Feature : IFeature
    {
        public Feature(string key, bool isSticky = true)
        {
            Key = key;
            IsSticky = isSticky;
        }

        public string Key { get; }
        public bool IsSticky { get; }
    }
}
