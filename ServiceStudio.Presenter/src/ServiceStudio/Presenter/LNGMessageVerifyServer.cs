// ServiceStudio.Presenter.LNGMessageVerifyServer: the labels of the server messages pane, read from LNGMessageVerifyServer.resx beside this file (embedded as
// "ServiceStudio.Presenter.LNGMessageVerifyServer"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class LNGMessageVerifyServer
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(LNGMessageVerifyServer).FullName, typeof(LNGMessageVerifyServer).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string CopyMessage_Text => Get(nameof(CopyMessage_Text));
        public static string Details_MsgText => Get(nameof(Details_MsgText));
        public static string Dismiss => Get(nameof(Dismiss));
        public static string Error => Get(nameof(Error));
        public static string Help_Text => Get(nameof(Help_Text));
        public static string Help_ToolTip => Get(nameof(Help_ToolTip));
        public static string OpenConsumerModule => Get(nameof(OpenConsumerModule));
        public static string Show_Errors => Get(nameof(Show_Errors));
        public static string Show_Warnings => Get(nameof(Show_Warnings));
    }
}
