using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications
{
    public static class InstallationKindUtils
    {
        /// <summary>
        /// Converts the installation kind in form of a string to an actual InstallationKind value.
        /// </summary>
        /// <param name="installationKind">A string representing a specific Installation Kind.</param>
        /// <param name="k">Parsed installation kind value or Development by default.</param>
        /// <returns>True if the parsing gave value, false otherwise.</returns>
        public static bool Parse(string installationKind, out InstallationKind k)
        {
            k = InstallationKind.Development;

            // Compares case-insensitively, so "production" and "PRODUCTION" both yield Production.
            foreach (var installationKindStringValue in m_kindValuesPerString)
            {
                // A null installationKind throws here on ToLower rather than returning false.
                if (installationKindStringValue.Key.ToLower().Equals(installationKind.ToLower()))
                {
                    k = installationKindStringValue.Value;
                    return true;
                }
            }
            // No match leaves k as Development, so callers must check the return value to tell a
            // real Development from a failed parse.
            return false;
        }

        private static readonly IDictionary<string, InstallationKind> m_kindValuesPerString = new Dictionary<string, InstallationKind>
        {
            { "Production", InstallationKind.Production },
            { "Development", InstallationKind.Development },
            { "NonProduction", InstallationKind.NonProduction },
            { "Management", InstallationKind.Management },
            { "DisasterRecovery", InstallationKind.DisasterRecovery }
        };
    }
}
