/*
 * Lists tools to display, each with a key, name, tooltip, icon and separator flag, plus whether
 * searching in other modules is shown.
 */
namespace ServiceStudio.View
{
    public struct Tool
    {
        public string key { get; set; }
        public string name { get; set; }
        public string tooltip { get; set; }
        public bool isSeparator { get; set; }
        public ViewIcon icon { get; set; }
    }

    public struct ToolsDisplay
    {
        public Tool[] tools { get; set; }
        public bool isSearchInOtherModulesVisible { get; set; }
    }
}
