// ServiceStudio.Presenter.CommandsMessages: texts the presenters show, read from CommandsMessages.resx beside this file (embedded as "ServiceStudio.Presenter.CommandsMessages"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class CommandsMessages
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(CommandsMessages).FullName, typeof(CommandsMessages).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string SELECT_OBJECT_COMMAND => Get(nameof(SELECT_OBJECT_COMMAND));
    }
}
