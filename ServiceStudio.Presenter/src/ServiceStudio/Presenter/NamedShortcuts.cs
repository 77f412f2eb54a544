namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Operator buttons of the expression editor. Each tag is the text the button inserts; the
    /// bracket tags are the opening and closing character, which wrap the current selection.
    /// </summary>
    public static class NamedShortcuts
    {
        public static class Tags
        {
            public const string PARENTHESES = "()";
            public const string BRACES = "{}";
        }
    }
}
