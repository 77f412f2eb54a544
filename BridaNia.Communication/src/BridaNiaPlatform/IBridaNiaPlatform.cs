/*
 * Sets a license from a username, password and license file bytes, returning a bool with error
 * text as output.
 */
namespace BridaNia.Communication.BridaNiaPlatform;
using System;

public interface IBridaNiaPlatform : IDisposable
{
    bool SetLicense(string username, string password, byte[] licenseFile, out string errorText);
}
