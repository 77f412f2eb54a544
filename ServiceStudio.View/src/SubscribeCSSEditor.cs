/*
 * Describes the CSS editor: whether a theme exists, and its tabs, each with an id, a title, a
 * frame name and a styles-editor switch.
 */
namespace ServiceStudio.View
{
    public struct CSSTabInfo
    {
        public string id { get; set; }
        public string title { get; set; }
        public string frameName { get; set; }
        public bool showStylesEditor { get; set; }
    }

    public struct CSSEditorInfo
    {
        public bool hasTheme { get; set; }
        public CSSTabInfo[] tabs { get; set; }
    }
}
