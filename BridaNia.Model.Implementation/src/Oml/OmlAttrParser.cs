/*
 * Converts raw attribute text into typed values such as enums, whole and decimal numbers,
 * booleans, object and compound keys, dates, versions, GUIDs and cultures. Every method is static
 * and independent, with no shared state and no required call order. Most methods treat null or
 * empty text as absent and return zero, null, an empty GUID or a default date before any parsing.
 * Non-empty text that does not match the expected form is left to the underlying parse call, which
 * throws.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Globalization;

namespace BridaNia.Model.Implementation.Oml
{
    public static class OmlAttrParser
    {
        /// <summary>
        /// Empty text yields the type's default value, so for an enum this is the member with value
        /// zero.
        /// </summary>
        public static Type GetEnum < Type > (string attrValue) {
            if (attrValue.IsEmpty()) return default(Type);
            return attrValue.ParseEnum<Type>();
        }

        /// <summary>
        /// Only non-empty text that fails to parse produces fallbackValue. Empty text still returns
        /// the type's default, not the fallback.
        /// </summary>
        public static Type GetEnumWithFallback<Type>(string attrValue, Type fallbackValue)
        {
            if (attrValue.IsEmpty()) return default(Type);
            try
            {
                return attrValue.ParseEnum<Type>();
            }
            catch (Exception)
            {
                return fallbackValue;
            }
        }

        public static int GetInteger(string attrValue)
        {
            if (string.IsNullOrEmpty(attrValue))
            {
                return 0;
            }
            // The trimmed text is read as a decimal and truncated toward zero, so "12.9" gives 12
            // and "-3.7" gives -3. Convert.ToInt32 throws OverflowException when the result lies
            // outside the int range.
            return Convert.ToInt32(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
        }

        public static bool TryGetInteger(string attrValue, out int returnValue)
        {
            if (string.IsNullOrEmpty(attrValue))
            {
                returnValue = 0;
                return false;
            }
            returnValue = Convert.ToInt32(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
            // Success means a non-zero result. "0" or "0.4" truncates to 0 and reports false, even
            // though returnValue is set.
            return returnValue != 0;
        }

        public static long GetLongInteger(string attrValue)
        {
            if (string.IsNullOrEmpty(attrValue))
            {
                return 0;
            }
            // This works like GetInteger but converts to a 64-bit value, so "12.9" gives 12L.
            return Convert.ToInt64(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
        }

        public static bool TryGetLongInteger(string attrValue, out long returnValue)
        {
            if (string.IsNullOrEmpty(attrValue))
            {
                returnValue = 0;
                return false;
            }
            // As in TryGetInteger, a value that truncates to zero reports false.
            returnValue = Convert.ToInt64(Math.Truncate(ScriptableBuiltInFunction.TextToDecimal(attrValue.Trim())));
            return returnValue != 0;
        }

        public static decimal GetDecimal(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                // The text is parsed with the shared double format provider rather than the
                // current culture. Malformed text throws FormatException.
                return decimal.Parse(attrValue, BridaNia.RuntimeCommon.Constants.DoubleFormatProvider);
            }
            return decimal.Zero;
        }

        public static int? GetNullableInteger(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                // Unlike GetInteger, this path does not truncate fractions. int.Parse uses integer
                // number styles, so "12.5" throws instead of giving 12.
                return new int?(int.Parse(attrValue, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider));
            }
            return null;
        }
        public static long? GetNullableLongInteger(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                return new long?(long.Parse(attrValue, BridaNia.RuntimeCommon.Constants.IntegerFormatProvider));
            }
            return null;
        }

        public static bool GetBoolean(string attrValue)
        {
            // This is an exact, case-sensitive comparison against one literal. Any other text,
            // including null or empty, gives false.
            return attrValue == cr.ahy(56900);
        }

        public static ObjectKey GetKey(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                return ObjectKey.Parse(attrValue);
            }
            return null;
        }

        public static string GetKeyInDatabaseFormat(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                // The key is parsed through GetKey and then converted to its database form. This
                // branch is non-empty, so GetKey always returns a key here rather than null.
                return GetKey(attrValue).DatabaseValue();
            }
            return null;
        }

        public static DateTime? GetDateTime(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                // ParseExact requires the text to match the format exactly, otherwise it throws
                // FormatException. Empty text gives null rather than a default date.
                return new DateTime?(DateTime.ParseExact(attrValue, cr.ahy(56896), BridaNia.RuntimeCommon.Constants.DateTimeFormatProvider));
            }
            return null;
        }

        public static DateTime GetDateTimeLiteral(string attrValue)
        {
            // Unlike GetDateTime, empty text maps to the shared default date, so callers never
            // receive null.
            if (attrValue.IsEmpty())
            {
                return BridaNia.RuntimeCommon.Constants.DefaultDateTime;
            }
            return DateTime.ParseExact(attrValue, cr.ahy(57260), BridaNia.RuntimeCommon.Constants.DateTimeFormatProvider);
        }

        public static DateTime GetTimeLiteral(string attrValue)
        {
            if (attrValue.IsEmpty())
            {
                return BridaNia.RuntimeCommon.Constants.DefaultDateTime;
            }
            return DateTime.ParseExact(attrValue, cr.ahy(57247), BridaNia.RuntimeCommon.Constants.DateTimeFormatProvider);
        }

        public static DateTime GetDateLiteral(string attrValue)
        {
            if (attrValue.IsEmpty())
            {
                return BridaNia.RuntimeCommon.Constants.DefaultDateTime;
            }
            return DateTime.ParseExact(attrValue, cr.ahy(57239), BridaNia.RuntimeCommon.Constants.DateTimeFormatProvider);
        }

        public static Version GetVersion(string attrValue)
        {
            if (!attrValue.IsEmpty())
            {
                // The Version constructor needs two to four numeric parts, such as "1.2.3", and
                // throws otherwise.
                return new Version(attrValue);
            }
            return null;
        }

        public static CompoundKey ParseReferenceKey(string attrValue, out string objectTagName)
        {
            // In this overload, user keys are deserialized with CompoundKey.Parse and system keys
            // are returned unchanged.
            return ParseReferenceKey(attrValue, s => CompoundKey.Parse(s), s => s, out objectTagName);
        }

        public static CompoundKeyType ParseReferenceKey<CompoundKeyType>(string attrValue, Func<string, CompoundKeyType> defaultCompoundKeyDeserializer, Func<CompoundKey, CompoundKeyType> converter, out string objectTagName) where CompoundKeyType : class
        {
            if (!attrValue.IsEmpty())
            {
                // A system key carries no tag, so the tag name is empty and the whole text goes to
                // CompoundKey.Parse and then through converter.
                if (CompoundKey.IsSystemKeyInSerializedForm(attrValue))
                {
                    objectTagName = string.Empty;
                    return converter(CompoundKey.Parse(attrValue));
                }
                else
                {
                    // Otherwise the text is split at the first separator. The part before it
                    // becomes objectTagName, and the part after it goes to the deserializer, so
                    // the separator must be present.
                    int tagSeparatorIndex = DebugExtensions.AndCheckResult(attrValue.IndexOf(cr.ahy(57224)));
                    objectTagName = attrValue.Substring(0, tagSeparatorIndex);
                    string serializedUserKey = attrValue.Substring(tagSeparatorIndex + 1);
                    return defaultCompoundKeyDeserializer(serializedUserKey);
                }
            }
            else
            {
                objectTagName = string.Empty;
                return null;
            }
        }

        public static Hash GetHash(string attrValue)
        {
            // There is no empty check here, and the text is passed straight to Hash.FromString.
            return Hash.FromString(attrValue);
        }

        public static System.Guid GetGuid(string attrValue)
        {
            if (attrValue.IsEmpty())
            {
                return System.Guid.Empty;
            }
            // Text shorter than 32 characters is treated as a base64 GUID. Longer text must be in
            // a form the Guid constructor accepts, such as 32 hex digits.
            if (attrValue.Length < 32)
            {
                return BridaNia.RuntimeCommon.Base64.GuidFromBase64(attrValue);
            }
            return new System.Guid(attrValue);
        }

        public static CultureInfo GetCultureInfo(string attrValue)
        {
            if (attrValue.IsEmpty())
            {
                return null;
            }
            // Unknown culture names throw CultureNotFoundException.
            return CultureInfo.GetCultureInfo(attrValue);
        }

        public static SegmentationKind ParseSegmentationKind(string attrValue)
        {
            return SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(attrValue);
        }

        public static double GetMeasureValue(string measure, string unit)
        {
            return Convert.ToDouble(StringUtils.WithoutWhiteSpace(measure).RightCut(unit.Length));
        }
    }
}
