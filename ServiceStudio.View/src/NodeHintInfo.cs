/*
 * Value type holding a node's hint flag plus the hint button's tooltip and icon path, defaulting
 * to false and null strings.
 */
namespace ServiceStudio.View {

    public struct NodeHintInfo
    {
        public bool hasHints { set; get; }
        public string hintButtonTooltip { set; get; }
        public string hintButtonIconPath { set; get; }

    }
    
} // ServiceStudio.View
