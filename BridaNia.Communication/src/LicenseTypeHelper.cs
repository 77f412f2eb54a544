using System;

namespace BridaNia.Communication
{
    public static class LicenseTypeHelper
    {
        /// <summary>
        /// Underscores are removed and case is ignored, so "PERSONAL_DEVELOPMENT" parses like
        /// "PersonalDevelopment".
        /// </summary>
        public static LicenseType TryParseLicenseType(string value)
        {
            try
            {
                // A null value throws here and is caught, so null also falls back to Development.
                return (LicenseType)Enum.Parse(typeof(LicenseType), value.Replace("_", ""), true);
            }
            catch
            {
                //Parsing error, so we return a value as we did for other versions. This is not a problem because we do not 
                //really care about licences several versions from this change
                return LicenseType.Development;
            }
        }
    }
}
