/*
 * Describes one toolbar entry: its numeric id and tag, text, icon, tooltip, size and type. It also
 * holds its checked, checkable and enabled state, separator, main-action and submenu flags, and
 * telemetry area, labels and type. A drag key and a repeated-invocation flag complete it.
 */
namespace ServiceStudio.View
{
    public struct ToolbarItem
    {
        public bool hasMainAction { get; set; }    
        public bool hasSubMenu { get; set; }
        public string icon { get; set; }
        public bool isChecked { get; set; }
        public bool isCheckable { get; set; }
        public bool isEnabled { get; set; }
        /// <summary>
        /// Every field is independent, so nothing in this type stops a separator from also having
        /// text, an icon or actions set.
        /// </summary>
        public bool isSeparator { get; set; }
        public double id { get; set; }
        public string tag { get; set; }
        public string telemetryArea { get; set; }
        public string telemetryLabel { get; set; }
        public string subMenuTelemetryLabel { get; set; }
        public string telemetryType { get; set; }
        public string text { get; set; }
        public string tooltip { get; set; }
        public ToolbarSize size { get; set; }
        public ToolbarType type { get; set; }
        public string draggableItemKey { get; set; }
        public bool allowsRepeatedInvocation { get; set; }
    }
}
