// ServiceStudio.Presenter.ThemeEditor: the texts of the theme editor dialog, read from ThemeEditor.resx beside this file (embedded as
// "ServiceStudio.Presenter.ThemeEditor"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class ThemeEditor
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(ThemeEditor).FullName, typeof(ThemeEditor).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ThemeEditorInitialMessage => Get(nameof(ThemeEditorInitialMessage));
        public static string ThemeEditorResetStyles => Get(nameof(ThemeEditorResetStyles));
        public static string ThemeEditorResetStylesDone => Get(nameof(ThemeEditorResetStylesDone));
    }
}
