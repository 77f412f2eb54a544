/*
 * Holds two static integer help ids, named for SOAP consume and refresh.
 */
namespace ServiceStudio.Plugin.SOAP
{
    public static class SOAPDocumentation
    {
        public static int SoapConsumeHelpId = 30392;
        public static int SoapRefreshHelpId = 30406;
    }
}
