/*
 * Classifies an environment type or state by comparing it with fixed enum values. Every check
 * takes a nullable argument, and null compares unequal to any value, so each method returns false
 * for null.
 */
using BridaNia.Communication.Identity;

namespace BridaNia.Communication
{
    public static class EnvironmentHelper
    {
        public static bool IsPersonalEnvironment(HostInfo.EnvironmentType? environmentType) =>
            environmentType == HostInfo.EnvironmentType.PersonalDevelopment ||
            environmentType == HostInfo.EnvironmentType.PersonalQuality;


        public static bool IsTrialEnvironment(HostInfo.EnvironmentType? environmentType) =>
            environmentType == HostInfo.EnvironmentType.Trial;

        public static bool IsEnded(EnvironmentState? environmentState) =>
            environmentState == EnvironmentState.Ended;


        public static bool IsActive(EnvironmentState? environmentState) =>
            environmentState == EnvironmentState.Active;
    }
}
