// ServiceStudio.Presenter.Messages: texts the presenters show, read from Messages.resx beside this file (embedded as "ServiceStudio.Presenter.Messages"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Resource accessor for Messages. Each property returns the entry of the same name for
    /// Culture, or null when neither that culture nor the neutral resources have it.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Shared manager, created lazily; the ??= in ResourceManager fills it on first use.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The lookup searches the assembly that holds this class, and the usual ResourceManager
        /// rules find satellite assemblies for other cultures from there.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Messages).FullName, typeof(Messages).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Get accepts any name, so callers can read entries that have no property here; a misspelt
        /// name yields null, not an exception.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// The double underscore is part of the key: nameof passes the name exactly as written, and
        /// the resx entry must match it character for character.
        /// </summary>
        public static string ACCESSIBILITY_ERROR__AT_CAPTION => Get(nameof(ACCESSIBILITY_ERROR__AT_CAPTION));
        public static string ACCESSIBILITY__AT_CAPTION => Get(nameof(ACCESSIBILITY__AT_CAPTION));
        public static string ARR_WasKnownAs => Get(nameof(ARR_WasKnownAs));
        public static string ActionScreens_Recent_Window => Get(nameof(ActionScreens_Recent_Window));
        public static string CSSEditorTitle_InlineScript => Get(nameof(CSSEditorTitle_InlineScript));
        /// <summary>
        /// Keys are matched case-sensitively, so CancelActiontext needs its lower-case t in the
        /// resx as well.
        /// </summary>
        public static string CancelActiontext => Get(nameof(CancelActiontext));
        public static string Cells_Name => Get(nameof(Cells_Name));
        public static string CssStylesPropertyLabel => Get(nameof(CssStylesPropertyLabel));
        public static string CssWindowEdition_ThemePropertiesOpened => Get(nameof(CssWindowEdition_ThemePropertiesOpened));
        /// <summary>
        /// DIALOG_BRACKET_CLOSE_ALL and DIALOG_BRACKET_OPEN_ALL are independent entries; each may
        /// be translated or left missing on its own.
        /// </summary>
        public static string DIALOG_BRACKET_CLOSE_ALL => Get(nameof(DIALOG_BRACKET_CLOSE_ALL));
        public static string DIALOG_BRACKET_OPEN_ALL => Get(nameof(DIALOG_BRACKET_OPEN_ALL));
        public static string ExpressionEditorToolbarTitle => Get(nameof(ExpressionEditorToolbarTitle));
        public static string ExpressionEditor_PropertyReadOnly => Get(nameof(ExpressionEditor_PropertyReadOnly));
        public static string ExpressionEditor_QueryConditionNotOverwritable => Get(nameof(ExpressionEditor_QueryConditionNotOverwritable));
        public static string ExpressionEditor_QueryConditionReadOnly => Get(nameof(ExpressionEditor_QueryConditionReadOnly));
        public static string ExpressionPicker_NoEntities_Message => Get(nameof(ExpressionPicker_NoEntities_Message));
        public static string MERGE_UNDO_COMMAND => Get(nameof(MERGE_UNDO_COMMAND));
        public static string MODIFIED_FOR_CAPTION_NEW => Get(nameof(MODIFIED_FOR_CAPTION_NEW));
        public static string PROPERTY_TOOLWINDOW_REDO_PROGRESSBAR_TEXT => Get(nameof(PROPERTY_TOOLWINDOW_REDO_PROGRESSBAR_TEXT));
        public static string PROPERTY_TOOLWINDOW_UNDO_PREVIEW_ACTIONS => Get(nameof(PROPERTY_TOOLWINDOW_UNDO_PREVIEW_ACTIONS));
        public static string PROPERTY_TOOLWINDOW_UNDO_PREVIEW_MOST_RECENT => Get(nameof(PROPERTY_TOOLWINDOW_UNDO_PREVIEW_MOST_RECENT));
        public static string PROPERTY_TOOLWINDOW_UNDO_PROGRESSBAR_TEXT => Get(nameof(PROPERTY_TOOLWINDOW_UNDO_PROGRESSBAR_TEXT));
        public static string PROPERTY_TOOLWINDOW_UNDO_STACK => Get(nameof(PROPERTY_TOOLWINDOW_UNDO_STACK));
        public static string PTA_TEXT => Get(nameof(PTA_TEXT));
        public static string PromptPassword_AskPassword => Get(nameof(PromptPassword_AskPassword));
        public static string PromptPassword_PasswordCopy => Get(nameof(PromptPassword_PasswordCopy));
        /// <summary>
        /// REDO and UNDO are separate keys from the PROPERTY_TOOLWINDOW_ entries, so changing one
        /// text leaves the others as they are.
        /// </summary>
        public static string REDO => Get(nameof(REDO));
        public static string SQL_ExpressionEditor_DisabledEntityNamePicker => Get(nameof(SQL_ExpressionEditor_DisabledEntityNamePicker));
        public static string SQL_ExpressionEditor_NotKnownAtDesignTime => Get(nameof(SQL_ExpressionEditor_NotKnownAtDesignTime));
        /// <summary>
        /// Every read goes through Get, so setting Culture before reading UNDO switches its
        /// language without recreating the manager.
        /// </summary>
        public static string UNDO => Get(nameof(UNDO));
    }
}
