// ServiceStudio.Presenter.Localized: the messages of Option<T>, read from Localized.resx beside this file (embedded as
// "ServiceStudio.Presenter.Localized"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class Localized
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(Localized).FullName, typeof(Localized).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string CantCreateNotasNoneNullVal(string operation) => string.Format(Get(nameof(CantCreateNotasNoneNullVal)), operation);
        public static string WithOperationOnNoneType(string operation) => string.Format(Get(nameof(WithOperationOnNoneType)), operation);
    }
}
