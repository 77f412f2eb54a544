/*
 * License kinds with fixed int values 0 to 6; None is 6, not 0, so default(LicenseType) is
 * Development.
 */
namespace BridaNia.Communication;

public enum LicenseType : int
{
    Development = 0,
    Production = 1,
    BailOut = 2,
    Trial = 3,
    Community = 4,
    Free = 5,
    None = 6,
}
