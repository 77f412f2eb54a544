// ServiceStudio.Presenter.NativeApps.NativeAppsPresenter_Resources: the texts of the native apps builder page, read from NativeAppsPresenter_Resources.resx beside this file (embedded as
// "ServiceStudio.Presenter.NativeApps.NativeAppsPresenter_Resources"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter.NativeApps
{
    public static class NativeAppsPresenter_Resources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(NativeAppsPresenter_Resources).FullName, typeof(NativeAppsPresenter_Resources).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string NABMessageError_Label => Get(nameof(NABMessageError_Label));
        public static string NABMsg_Error_Description => Get(nameof(NABMsg_Error_Description));
        public static string NABMsg_Error_DocUrl => Get(nameof(NABMsg_Error_DocUrl));
        public static string NABMsg_Success_Label => Get(nameof(NABMsg_Success_Label));
    }
}
