/*
 * Contract exposing the activation code, the license information, the software-unit limit and the
 * units consumed.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public interface ILicensingService
    {
        string ActivationCode { get; }

        LicenseInfo GetLicenseInformation();

        bool HasSoftwareUnitsLimit { get; set; }

        int TryGetConsumedSoftwareUnits();
    }
}
