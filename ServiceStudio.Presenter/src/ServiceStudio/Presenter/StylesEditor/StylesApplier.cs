namespace ServiceStudio.Presenter.StylesEditor
{
    /// <summary>
    /// Marks used by the styles editor for a widget's custom style: the values that stand for a
    /// custom style (set on the widget, or inherited by it) and the selector of the custom style
    /// of an action.
    /// </summary>
    internal static class StylesApplier
    {
        // chosen: the tree holds no value for this
        public const string CustomStyleId = "custom";
        public const string CustomStyleInheritedId = "custom-inherited";
        public const string ActionCustomStyleSelector = ".action-custom-style";
    }
}
