/*
 * Protocol names, a WSDL query suffix, a retry count and URL templates for the web service
 * endpoints.
 */
namespace BridaNia.Communication.WebServices;

public static class WebServicesConstants
{
    public const string HttpsProtocol = "https";
    public const string HttpProtocol = "http";
    public const string WsdlQuery = "?WSDL";
    public const int NoSuccessMaxRetries = 1;

    /// <summary>
    /// Doubled braces survive a first string.Format as {0} and {1}: formatting with "ServiceStudio"
    /// gives "{0}://{1}/ServiceCenter/ServiceStudio", and a second Format fills protocol and host.
    /// </summary>
    public const string DefaultAddressTemplate = "{{0}}://{{1}}/ServiceCenter/{0}";
    public const string DefaultAddressEndpoint = ".asmx";

    public const string DefaultBridaNiaPlatformAddressTemplate = "{0}://{1}/ServiceCenter/BridaNiaPlatform.asmx";
    public const string DefaultServiceCenterAddressTemplate = "{0}://{1}/ServiceCenter/ServiceStudio.asmx";

    /// <summary>
    /// Takes two values in the first pass: DownloadModuleWSeSpace and DownloadModuleWSName give
    /// "{0}://{1}/lifetime/ServiceStudio.asmx".
    /// </summary>
    public const string DownloadModuleDotNetAddressTemplate = "{{0}}://{{1}}/{0}/{1}.asmx";
    public const string DownloadModuleWSeSpace = "lifetime";

    public const string DownloadModuleWSName = "ServiceStudio";

    public const string DownloadModuleWSeSpaceFallback = "PlatformServices";

    public const string DownloadModuleWSNameFallback = "PlatformServices";

    public const string DefaultPublicAreaDotNetAddressTemplate = "{{0}}://{{1}}/{0}/_debugger.asmx";

    public const string DefaultPersonalAreaDotNetAddressTemplate = "{{0}}://{{1}}/{0}/{1}/_debugger.asmx";

    public const string SoapExceptionMessageSeparator = "--->";
}
