/*
 * Mutable struct of tree item display data; as a value type, each copy is edited separately, and
 * Tooltip may be null.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// tree items information
    /// </summary>
    public struct TreeInfo
    {
        public string Id;
        public string DisplayName;
        public string? Tooltip;
        public bool IsHidden;
        public bool IsDisabled;
        public Icon Icon;
    }
}
