/*
 * Reads licence data from Service Center with one authenticated SOAP call that fills out
 * parameters, then maps the Service Center types to the API types through the extension methods in
 * LicensingServiceExtensions. TryGetConsumedSoftwareUnits reads its value from
 * GetLicenseInformation, parsing the consumed count from text and turning any failure into 0.
 */
using System;
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    /// <summary>
    /// Reads licence data through the SOAP Service Center API.
    /// </summary>
    public class LicensingService : ServiceCenterService, ILicensingService
    {
        public LicensingService(ServiceCenterCommunications serverCommunicationsBridge) : base(serverCommunicationsBridge) { }

        public string ActivationCode { get; }

        /// <summary>
        /// The out values start as defaults, so if the call leaves them unset, the feature
        /// conversions below read null objects and throw.
        /// </summary>
        public LicenseInfo GetLicenseInformation()
        {
            BridaNia.Communication.ServiceCenter.ActivationInfo activationInfo = default(BridaNia.Communication.ServiceCenter.ActivationInfo);
            BridaNia.Communication.ServiceCenter.LicensingFeatureInfo outSoftwareUnits = null;
            BridaNia.Communication.ServiceCenter.LicensingFeatureInfo outNamedUsers = null;
            // Today is only a starting value. It is replaced by the server date whenever the call
            // below assigns its out parameters.
            DateTime outServerDate = DateTime.Today;

            // The user name and secret are read inside the lambda, so they are taken from
            // LoginInfo at the moment the call runs.
            ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
            {
                ServerCommunications.ServiceCenterApi.GetLicenseInformation(LoginInfo.UserName,
                    LoginInfo.GetSecretForWebServiceRequest(), out activationInfo, out outSoftwareUnits,
                    out outNamedUsers, out outServerDate, out var _);
            });


            return new LicenseInfo
            {
                ActivationInfo = activationInfo.ToApiActivationInfo(),
                SoftwareUnits = outSoftwareUnits.ToApiLicensingFeatureInfo(),
                NamedUsers = outNamedUsers.ToApiLicensingFeatureInfo(),
                ServerDate = outServerDate
            };
        }

        /// <summary>
        /// Gets the consumed software units and returns, if something goes wrong returns 0
        /// </summary>
        public int TryGetConsumedSoftwareUnits()
        {
            try
            {
                // TryParse leaves the value at 0 when Consumed is null or not a whole number. For
                // example, "120" gives 120, while "120.5" or "unlimited" give 0.
                int.TryParse(GetLicenseInformation().SoftwareUnits.Consumed, out var softwareUnitsNumber);
                return softwareUnitsNumber;
            }
            catch
            {
                return 0;
            }
        }

        public bool HasSoftwareUnitsLimit { get; set; }
    }


    /// <summary>
    /// Maps Service Center licensing types to API types field by field. GetLicenseInformation
    /// relies on these mappings.
    /// </summary>
    public static class LicensingServiceExtensions
    {
        internal static API.ActivationInfo ToApiActivationInfo(this BridaNia.Communication.ServiceCenter.ActivationInfo activationInfo)
        {
            // Term, Edition, StateAnswer and StateMessage are copied unchanged. Only Type is
            // translated, so an unknown licence type makes all of GetLicenseInformation throw.
            return new API.ActivationInfo
            {
                Term = activationInfo.Term,
                Type = activationInfo.Type.ToApiLicenseType(),
                Edition = activationInfo.Edition,
                StateAnswer = activationInfo.StateAnswer,
                StateMessage = activationInfo.StateMessage
            };
        }

        /// <summary>
        /// Maps one to one by name. Any value not listed throws, so a new server licence type has
        /// to be added here.
        /// </summary>
        internal static API.LicenseType ToApiLicenseType(this BridaNia.Communication.LicenseType licenseType)
        {
            switch (licenseType)
            {
                case BridaNia.Communication.LicenseType.Community:
                    return API.LicenseType.Community;
                case BridaNia.Communication.LicenseType.Development:
                    return API.LicenseType.Development;
                case BridaNia.Communication.LicenseType.Production:
                    return API.LicenseType.Production;
                case BridaNia.Communication.LicenseType.Free:
                    return API.LicenseType.Free;
                case BridaNia.Communication.LicenseType.BailOut:
                    return API.LicenseType.BailOut;
                case BridaNia.Communication.LicenseType.None:
                    return API.LicenseType.None;
                case BridaNia.Communication.LicenseType.Trial:
                    return API.LicenseType.Trial;
                default:
                    // The exception message is the parameter name text "licenseType", not the
                    // value that failed to match.
                    throw new ArgumentException(nameof(licenseType));
            }
        }

        /// <summary>
        /// Consumed and Limit are copied unchanged as text. Any numeric meaning is given later, as
        /// in TryGetConsumedSoftwareUnits.
        /// </summary>
        internal static API.LicensingFeatureInfo ToApiLicensingFeatureInfo(this BridaNia.Communication.ServiceCenter.LicensingFeatureInfo licensingFeatureInfo)
        {
            return new API.LicensingFeatureInfo
            {
                Consumed = licensingFeatureInfo.Consumed,
                Limit = licensingFeatureInfo.Limit
            };
        }
    }
}
