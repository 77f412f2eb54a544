// ServiceStudio.Presenter.WhatsAppMessageEditorStrings: texts the presenters show, read from WhatsAppMessageEditorStrings.resx beside this file (embedded as "ServiceStudio.Presenter.WhatsAppMessageEditorStrings"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class WhatsAppMessageEditorStrings
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(WhatsAppMessageEditorStrings).FullName, typeof(WhatsAppMessageEditorStrings).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string WhatsAppReplyButtonsCategory => Get(nameof(WhatsAppReplyButtonsCategory));
        public static string WhatsAppReplyButtonsElements => Get(nameof(WhatsAppReplyButtonsElements));
    }
}
