using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// This class is used to check if the user has the system requirements necessary
    /// In case he doesn't, returns the string with that specific instructions
    /// </summary>
    public static class SystemRequirementsManager
    {
        /// <summary>
        /// Lowest accepted registry release number; an equal value passes.
        /// </summary>
        private const int MinimumFrameworkRelease = 461808;
        private static IList<IStatusReportable> SystemRequirements;


        /// <summary>
        /// The requirement list is built once per process, and each check runs again on every
        /// query.
        /// </summary>
        static SystemRequirementsManager()
        {
            SystemRequirements = new List<IStatusReportable>();

            //Verify if Framework version is at least .Net 4.7.2
            var systemRequirement = new SystemRequirement(Resources.Requirement_SystemFramework, () =>
                {
                    // A missing key or value leaves null for int.Parse, which throws; this and any
                    // non-numeric value count as not met.
                    try
                    {
                        using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(Constants.FrameworkKeyPath))
                        {
                            int releaseKey = int.Parse(ndpKey?.GetValue(Constants.FrameworkValueName)?.ToString());
                            return releaseKey >= MinimumFrameworkRelease;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                });

            SystemRequirements.Add(systemRequirement);

            //Check if it's a 64 bit OS
            var differentMachineArchitecture = new SystemRequirement(Resources.Requirement_OperatingSystemArch, () =>
              {
                  // Any failure reading the flag counts as a missing requirement.
                  try
                  {
                      return Environment.Is64BitOperatingSystem;
                  }
                  catch (Exception)
                  {
                      return false;
                  }
              });

            SystemRequirements.Add(differentMachineArchitecture);

        }

        /// <summary>
        /// Verifies if the user meet the systems requirements that BridaNia specified
        /// </summary>
        /// <returns>
        /// Returns a boolean indicating if the user has the necessary system requirements
        /// </returns>
        public static bool MeetSystemRequirements()
        {
            // Stops at the first failing requirement; an empty list would return true.
            return (SystemRequirements.All(o => o.IsComplete()));
        }

        /// <summary>
        /// Constructs a string with instructions on what requirements the user do not meet
        /// </summary>
        /// <returns>
        /// String with instructions of what isn't met
        /// </returns>
        public static string GetMissingSystemRequirements()
        {
            StringBuilder sb = new StringBuilder();
            // Re-runs every check, so the result may differ from an earlier MeetSystemRequirements
            // call.
            foreach (var systemRequirement in SystemRequirements.Where(o => o.IsComplete() == false))
            {
                // One "- name" line per failing requirement; an empty string when all pass.
                sb.AppendLine($"- {systemRequirement.DisplayText}");
            }
            return sb.ToString();
        }
    }
}
