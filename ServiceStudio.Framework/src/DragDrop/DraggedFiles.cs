/*
 * Holds the file paths carried by a drag so drop handlers can read them; ToString joins them with
 * spaces.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.DragDrop
{
    public sealed class DraggedFiles : IDraggableObject, IDraggedFiles
    {
        public DraggedFiles(IEnumerable<string> paths)
        {
            paths.MustNotBeEmpty();

            // The sequence is stored as given, so a lazy sequence is enumerated again on each use.
            Paths = paths;
        }

        public IEnumerable<string> Paths { get; }

        public override string ToString()
        {
            return $"DraggedFiles: {Paths.StrCat(" ")}";
        }
    }
}
