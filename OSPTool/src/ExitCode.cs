/*
 * Process exit codes with explicit values, some positive and some negative, so reordering members
 * does not change their numbers.
 */
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace BridaNia.HubEdition.OSPTool
{
    [DoNotObfuscate]
    public enum ExitCode {

        Success = 0,
        InvalidLogin = 10, 
        PublishGenericErrors = -1,
        UnhandledGenericException = -3,
        PublishBrokenReferences = -4,
        PublishLicensingError = 11,
        ArgumentsCouldNotBeParsed = 12
    }
}
