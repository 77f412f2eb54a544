namespace ServiceStudio.Presenter.StylesEditor
{
    /// <summary>
    /// Labels of the styles editor usage telemetry.
    /// </summary>
    internal static class Coverage
    {
        // chosen: the tree holds no value for this (each key is its own name)
        public const string LayoutChangeProperties = "LayoutChangeProperties";
        public const string LayoutCreateStyleClass = "LayoutCreateStyleClass";
        public const string LayoutExpandProperty = "LayoutExpandProperty";
        public const string LayoutGotoDefinition = "LayoutGotoDefinition";
        public const string PropertiesWindow = "PropertiesWindow";
    }
}
