/*
 * Rebuilds a typed toggle from a kind name given as text. "String" keeps the value, and "Integer"
 * casts it to string and parses it. Any other kind, including null, goes through
 * Convert.ToBoolean, so "True" gives a bool toggle.
 */
namespace FeatureManagement
{
    public class FeatureToggleFactory
    {
        public static IFeatureToggle CreateToggle(string kind, string key, object value, string source = null)
        {
            if (kind == FeatureToggleKind.String.ToString()) return new FeatureToggle<string>(key, (string)value, source);
            if (kind == FeatureToggleKind.Integer.ToString()) return new FeatureToggle<int>(key, int.Parse((string)value), source);
            return new FeatureToggle<bool>(key, System.Convert.ToBoolean(value), source);
        }
    }
}
