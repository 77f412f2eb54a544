using System;
using System.Globalization;

namespace BridaNia.Model.Enumerations {
    /// <summary>
    /// Conversions between the API's <see cref="Culture"/> and .NET cultures: a value's name is the culture
    /// name with '_' in place of '-' (en_US is "en-US").
    /// </summary>
    public static class CultureExtensions {
        public static CultureInfo ToCultureInfo(this Culture culture) {
            return CultureInfo.GetCultureInfo(culture.ToString().Replace('_', '-'));
        }

        public static Culture ToCulture(this CultureInfo culture) {
            return (Culture)Enum.Parse(typeof(Culture), culture.Name.Replace('-', '_'));
        }
    }
}
