/*
 * Downloads a given version of an eSpace, chosen by key, as raw bytes.
 */
namespace BridaNia.Communication.RESTServices;

using BridaNia.Communication.Identity.Login;

public interface ISourceControlAPI
{
    byte[] Download(
        ILoginInfoBase loginInfo,
        string eSpaceKey,
        int versionToDownload);
}
