/*
 * Value type pairing a toolbar entry with its click, hover, double-click and context-menu
 * callbacks.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter {
    public struct ToolbarPresenterItem : IToolbarPresenterItem {
        public ToolbarItem toolbarItem { get; set; }
        public System.Action action { get; set; }
        public System.Action mouseEnterAction { get; set; }
        public System.Action mouseLeaveAction { get; set; }
        public System.Action doubleClickAction { get; set; }
        public System.Action<ContextMenuArgs> contextMenuAction { get; set; }
        /// <summary>
        /// Empty for plain buttons and separators; entries grouped under one parent are appended
        /// here.
        /// </summary>
        public System.Collections.Generic.IList<InteractionItem> children { get; set; }
    }
}
