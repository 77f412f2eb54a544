// ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SName: the names shown for wrapped argument and mapping entries, read from SName.resx beside this file (embedded as
// "ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SName"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public static class SName
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(SName).FullName, typeof(SName).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string And => Get(nameof(And));
        public static string ArgumentWrapperPropertyDescriptor => Get(nameof(ArgumentWrapperPropertyDescriptor));
        public static string ChangeAssignmentsOfDataAction => Get(nameof(ChangeAssignmentsOfDataAction));
        public static string ConversionMappings => Get(nameof(ConversionMappings));
        public static string WithElementType => Get(nameof(WithElementType));
    }
}
