// ServiceStudio.Presenter.Commands.CommonsCommands.CommonsStrings: texts the presenters show, read from CommonsCommands.resx beside this file (embedded as "ServiceStudio.Presenter.Commands.CommonsCommands"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class CommonsCommands
    {
        public static class CommonsStrings
        {
            private static ResourceManager resourceManager;

            public static ResourceManager ResourceManager =>
                resourceManager ??= new ResourceManager(typeof(CommonsCommands).FullName, typeof(CommonsCommands).Assembly);

            /// <summary>
            /// The culture the strings are looked up in; null means the current UI culture.
            /// </summary>
            public static CultureInfo Culture { get; set; }

            public static string Get(string name) => ResourceManager.GetString(name, Culture);

            public static string EditTextCommandAlterPositionWholeText => Get(nameof(EditTextCommandAlterPositionWholeText));
            public static string EditTextCommandAlterText => Get(nameof(EditTextCommandAlterText));
            public static string EditTextCommandAlterTextSelection => Get(nameof(EditTextCommandAlterTextSelection));
            public static string EditTextCommandDeleteWord => Get(nameof(EditTextCommandDeleteWord));
            public static string EditTextCommandMoveSelectionLineStart => Get(nameof(EditTextCommandMoveSelectionLineStart));
            public static string EditTextCommandPasteText => Get(nameof(EditTextCommandPasteText));
            public static string EditTextCommandReplaceAllText => Get(nameof(EditTextCommandReplaceAllText));
            public static string EditTextCommandSelectAll => Get(nameof(EditTextCommandSelectAll));
            public static string EditTextCommandTextChangeType => Get(nameof(EditTextCommandTextChangeType));
        }
    }
}
