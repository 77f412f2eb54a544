/*
 * Lists twenty message keys whose values are implicit and start at 0 in declaration order, so
 * inserting or reordering a member shifts the numbers of every member after it.
 */
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace BridaNia.HubEdition.OSPTool
{
    [DoNotObfuscateType]
    enum MessageId
    {
        BackDuringOperation,
        Close,
        CloseDuringOperation,
        CloseInLogin,
        ExtractOverwrite,
        ExtractSuccess,
        IncompatibleVersion,
        LoginError,
        LoginFailed,
        OSPNotFound,
        PublishError,
        SelectHostname,
        SelectOSP,
        SelectPassword,
        SelectUsername,
        SingleStepPublishMode,
        StartPublish,
        StartUpload,
        UnsecureConnection,
        UploadError
    } ;
}
