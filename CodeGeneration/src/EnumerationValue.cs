/*
 * Immutable pair of an enumeration value's name and display name, built by Enumeration from each
 * value element.
 */
namespace CodeGeneration {
    public class EnumerationValue {
        public readonly string Name;
        public readonly string DisplayName;

        public EnumerationValue(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }
    }
}
