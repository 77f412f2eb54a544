/*
 * Converts a toggle set to and from text, with optional encryption and a version string; reading
 * returns the version found through an out parameter.
 */
using FeatureManagement.Cryptography;

namespace FeatureManagement.Serializers
{
    internal interface ISerializer
    {
        string Serialize(FeatureToggleSet source, ICryptography cryptoAlgorithm = null, string version = null);
        FeatureToggleSet Deserialize(string input, out string version);
        FeatureToggleSet Deserialize(string input, ICryptography cryptoAlgorithm, out string version);
    }
}
