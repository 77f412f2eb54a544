using System;
using BridaNia.ObjectKeys;

namespace BridaNia.Communication.ServiceCenter {
    /// <summary>
    /// Used when panel allows a Solution's Component to be exported for previous Service Studio versions 
    /// </summary>
    public class SolutionComponentInfo {
        public Int32 Id;
        public string Name;
        public ObjectKey Key;
        public bool IsExtension;

        /// <summary>
        /// Equality and hashing use Key alone, so two entries with the same Key count as duplicates
        /// in sets and dictionaries, even if Id or Name differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ssInfo = obj as SolutionComponentInfo;
            return ssInfo != null && ssInfo.Key == this.Key;
        }

        public override int GetHashCode()
        {
            // Throws if Key is null, although Equals accepts a null Key.
            return this.Key.GetHashCode();
        }
    }
}
