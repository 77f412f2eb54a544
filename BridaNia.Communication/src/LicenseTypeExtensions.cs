/*
 * True only when the license type matches LicenseType.Community through IsOneOf.
 */
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication
{
    public static class LicenseTypeExtensions
    {
        public static bool IsCommunityType(this LicenseType license)
            => license.IsOneOf(LicenseType.Community);
    }
}
