/*
 * Exposes two string helpers as extension methods, each passing its arguments straight to the
 * matching StringUtils routine and returning that result unchanged.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Model {
#pragma warning disable 1591

    public static class StringExtensions {
        public static string ToLabel(this string name) {
            return StringUtils.ToLabel(name);
        }          

        public static string RemoveIfEndsWith(this string value, string toRemove) {
            return  StringUtils.RemoveIfEndsWith(value, toRemove);
        }
    }

#pragma warning restore 1591
}
