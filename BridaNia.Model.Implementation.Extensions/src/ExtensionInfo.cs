/*
 * Value type holding an extension's name, key and description in readonly fields, which only the
 * constructor sets.
 */
namespace BridaNia.Model.Implementation.Extensions {
    /// <summary>
    /// Basic information about an Extension.
    /// </summary>
    public struct ExtensionInfo {
        public readonly string Name;
        public readonly string Key;
        public readonly string Description;
        
        public ExtensionInfo(string name, string key, string description) {
            Name = name;
            Key = key;
            Description = description;
        }
    }
}
