/*
 * Class-only metadata for commands; CustomCommand reads its display name, group orders, icon file,
 * toolbar icon flag and shortcut key.
 */
using System;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.PluginAPI.Commands {
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomCommandAttribute : Attribute {

        public string Icon { get; set; }
        public string DisplayName { get; set; }
        public float GroupOrder { get; set; }
        public float InGroupOrder { get; set; }
        public string ModelFeature { get; set; }
        public bool OnlyShowIconInToolbar { get; set; }
        public ShortcutKey ShortcutKey { get; set; }
    }
}
