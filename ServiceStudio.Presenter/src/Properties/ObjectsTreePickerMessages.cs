// ServiceStudio.Presenter.ObjectsTreePickerMessages: texts the presenters show, read from ObjectsTreePickerMessages.resx beside this file (embedded as "ServiceStudio.Presenter.ObjectsTreePickerMessages"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class ObjectsTreePickerMessages
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(ObjectsTreePickerMessages).FullName, typeof(ObjectsTreePickerMessages).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string ExpressionEditor_InfoMessage_FormatString => Get(nameof(ExpressionEditor_InfoMessage_FormatString));
    }
}
