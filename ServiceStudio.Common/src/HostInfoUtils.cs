/*
 * Normalizes host names so that URL forms and bare names of the same host compare as equal.
 */
using BridaNia.RuntimeCommon;
using System;

namespace ServiceStudio.Common {
    public static class HostInfoUtils {
        public static string SanitizeHostname(string hostname) {
            return hostname.Trim().RemoveIfStartsWith("https://").RemoveIfStartsWith("http://").TrimEnd('/');
        }

        public static bool AreHostnamesEquivalent(string hostnameA, string hostnameB) {
            // Two null-or-empty names count as equal, and an empty name never equals a non-empty
            // one. Otherwise the cleaned names are compared ignoring case.
            if (hostnameA.IsNullOrEmpty()) {
                return hostnameB.IsNullOrEmpty();
            }
            if (hostnameB.IsNullOrEmpty()) {
                return false;
            }
            return SanitizeHostname(hostnameA).EqualsIgnoreCase(SanitizeHostname(hostnameB));
        }
    }
}
