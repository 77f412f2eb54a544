using System;
using BridaNia.ObjectKeys;

namespace ServiceStudio.ProcessWatcher.DTOs {
    /// <summary>
    /// Represents an element that can be loaded for memory leak detection purpose.
    /// </summary>
    public class LoadableElement {
        /// <summary>
        /// Used only as the id text in leak reports.
        /// </summary>
        internal BridaNia.ObjectKeys.ObjectKey Key { get; }
        /// <summary>
        /// Queried after GC; false on a still-living element marks it as leaked.
        /// </summary>
        internal Func<bool> IsLoaded { get; }

        public LoadableElement(ObjectKey key, Func<bool> isLoaded) {
            this.Key = key;
            this.IsLoaded = isLoaded;
        }
    }
}
