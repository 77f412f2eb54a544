/*
 * Constant strings for grid layout: a fill-parent representation label and two CSS class names.
 */
namespace BridaNia.CompilerAPI.Model.UI
{
    public static class UIConstants
    {
        public static class GridLayout
        {
            public const string FillParentRepresentation = "(fill parent)";

            public static class CssClasses
            {
                public const string FillParent = "OSFillParent";
                public const string InlineBlock = "OSInline";
            }
        }
    }
}
