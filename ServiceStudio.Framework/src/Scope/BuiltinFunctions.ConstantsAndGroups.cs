/*
 * Holds the fixed names of the built-in functions, and the names of the groups they can be filed
 * under, as string constants nested in the partial BuiltinFunctions class. Each function
 * constant's value is spelled exactly like its identifier, so code can refer to a function by a
 * compile-time checked symbol instead of a literal. The group constants are display labels, and
 * two of them differ from their identifiers because they contain spaces. Nothing here is computed.
 * Because these are const fields, their values are copied into each assembly that reads them at
 * compile time, so changing a value means rebuilding those callers.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public static partial class BuiltinFunctions
    {
        /// <summary>
        /// Function names as plain strings. None contains a space, which matters because
        /// ScopeCache.Add and ScopeCache.Get assert that a name used as a scope key has no space.
        /// ScopeCache also matches keys ignoring case, so two names here that differ only in case
        /// would collide as keys; none of the current names do.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// Numeric function names, running from Abs down to Sign.
            /// </summary>
            public const string Abs = "Abs";
            public const string Mod = "Mod";
            public const string Power = "Power";
            public const string Round = "Round";
            public const string Sqrt = "Sqrt";
            public const string Trunc = "Trunc";
            public const string Max = "Max";
            public const string Min = "Min";
            public const string Sign = "Sign";
            /// <summary>
            /// Text function names, from Chr through TrimStart, including the four Encode names and
            /// the three Trim variants.
            /// </summary>
            public const string Chr = "Chr";
            public const string Concat = "Concat";
            public const string EncodeHtml = "EncodeHtml";
            public const string EncodeJavaScript = "EncodeJavaScript";
            public const string EncodeSql = "EncodeSql";
            public const string EncodeUrl = "EncodeUrl";
            public const string Index = "Index";
            public const string Length = "Length";
            public const string NewLine = "NewLine";
            public const string Replace = "Replace";
            public const string Substr = "Substr";
            public const string ToLower = "ToLower";
            public const string ToUpper = "ToUpper";
            public const string Trim = "Trim";
            public const string TrimEnd = "TrimEnd";
            public const string TrimStart = "TrimStart";
            /// <summary>
            /// Date and time function names. The Add, Diff and New prefixes each form a family that
            /// differs only by the unit or part named in the suffix.
            /// </summary>
            public const string AddDays = "AddDays";
            public const string AddHours = "AddHours";
            public const string AddMinutes = "AddMinutes";
            public const string AddMonths = "AddMonths";
            public const string AddSeconds = "AddSeconds";
            public const string AddYears = "AddYears";
            public const string BuildDateTime = "BuildDateTime";
            public const string CurrDate = "CurrDate";
            public const string CurrDateTime = "CurrDateTime";
            public const string CurrTime = "CurrTime";
            public const string Day = "Day";
            public const string DayOfWeek = "DayOfWeek";
            public const string DiffDays = "DiffDays";
            public const string DiffHours = "DiffHours";
            public const string DiffMinutes = "DiffMinutes";
            public const string DiffSeconds = "DiffSeconds";
            public const string Hour = "Hour";
            public const string Minute = "Minute";
            public const string Month = "Month";
            public const string NewDate = "NewDate";
            public const string NewDateTime = "NewDateTime";
            public const string NewTime = "NewTime";
            public const string Second = "Second";
            public const string Year = "Year";
            /// <summary>
            /// Conversion names follow a SourceToTarget pattern. Several also have a companion
            /// ending in Validate, such as DecimalToInteger and DecimalToIntegerValidate. Each of
            /// these is its own constant with its own string, so they are separate keys wherever
            /// names are matched.
            /// </summary>
            public const string BooleanToInteger = "BooleanToInteger";
            public const string BooleanToText = "BooleanToText";
            public const string DateTimeToDate = "DateTimeToDate";
            public const string DateTimeToText = "DateTimeToText";
            public const string DateTimeToTime = "DateTimeToTime";
            public const string DateToDateTime = "DateToDateTime";
            public const string DateToText = "DateToText";
            public const string DecimalToBoolean = "DecimalToBoolean";
            public const string DecimalToInteger = "DecimalToInteger";
            public const string DecimalToIntegerValidate = "DecimalToIntegerValidate";
            public const string DecimalToLongInteger = "DecimalToLongInteger";
            public const string DecimalToLongIntegerValidate = "DecimalToLongIntegerValidate";
            public const string DecimalToText = "DecimalToText";
            public const string LongIntegerToInteger = "LongIntegerToInteger";
            public const string LongIntegerToIntegerValidate = "LongIntegerToIntegerValidate";
            public const string LongIntegerToIdentifier = "LongIntegerToIdentifier";
            public const string LongIntegerToText = "LongIntegerToText";
            public const string IdentifierToInteger = "IdentifierToInteger";
            public const string IdentifierToLongInteger = "IdentifierToLongInteger";
            public const string IdentifierToText = "IdentifierToText";
            public const string IntegerToBoolean = "IntegerToBoolean";
            public const string IntegerToDecimal = "IntegerToDecimal";
            public const string IntegerToIdentifier = "IntegerToIdentifier";
            public const string IntegerToText = "IntegerToText";
            /// <summary>
            /// Names of the null-value functions, one for each of: date, identifier, object, binary
            /// and text identifier.
            /// </summary>
            public const string NullDate = "NullDate";
            public const string NullIdentifier = "NullIdentifier";
            public const string NullObject = "NullObject";
            public const string NullBinary = "NullBinary";
            public const string NullTextIdentifier = "NullTextIdentifier";
            public const string TextToDate = "TextToDate";
            public const string TextToDateTime = "TextToDateTime";
            public const string TextToDateTimeValidate = "TextToDateTimeValidate";
            public const string TextToDateValidate = "TextToDateValidate";
            public const string TextToDecimal = "TextToDecimal";
            public const string TextToDecimalValidate = "TextToDecimalValidate";
            public const string TextToIdentifier = "TextToIdentifier";
            public const string TextToInteger = "TextToInteger";
            public const string TextToLongInteger = "TextToLongInteger";
            public const string TextToIntegerValidate = "TextToIntegerValidate";
            public const string TextToLongIntegerValidate = "TextToLongIntegerValidate";
            public const string TextToTime = "TextToTime";
            public const string TextToTimeValidate = "TextToTimeValidate";
            /// <summary>
            /// The conversion names resume here, with TimeToText and the generic ToObject.
            /// </summary>
            public const string TimeToText = "TimeToText";
            public const string ToObject = "ToObject";
            /// <summary>
            /// Format function names. Five are plain Format prefixes; FormatDateTime comes last.
            /// </summary>
            public const string FormatCurrency = "FormatCurrency";
            public const string FormatDecimal = "FormatDecimal";
            public const string FormatPercent = "FormatPercent";
            public const string FormatPhoneNumber = "FormatPhoneNumber";
            public const string FormatText = "FormatText";
            public const string FormatDateTime = "FormatDateTime";
            /// <summary>
            /// Email function names, covering creating, concatenating and validating addresses.
            /// </summary>
            public const string EmailAddressCreate = "EmailAddressCreate";
            public const string EmailAddressesConcatenate = "EmailAddressesConcatenate";
            public const string EmailAddressValidate = "EmailAddressValidate";
            /// <summary>
            /// Environment query names. The Espace spelling in three of them is part of the string
            /// value and must be kept as written.
            /// </summary>
            public const string GetApplicationServerType = "GetApplicationServerType";
            public const string GetCurrentLocale = "GetCurrentLocale";
            public const string GetDatabaseProvider = "GetDatabaseProvider";
            public const string GetUserAgent = "GetUserAgent";
            public const string GetOwnerEspaceIdentifier = "GetOwnerEspaceIdentifier";
            public const string GetEntryEspaceName = "GetEntryEspaceName";
            public const string GetEntryEspaceId = "GetEntryEspaceId";
            public const string GetObsoleteTenantId = "GetObsoleteTenantId";
            /// <summary>
            /// URL function names.
            /// </summary>
            public const string AddPersonalAreaToURLPath = "AddPersonalAreaToURLPath";
            public const string GetBookmarkableURL = "GetBookmarkableURL";
            public const string GetPersonalAreaName = "GetPersonalAreaName";
            public const string GetOwnerURLPath = "GetOwnerURLPath";
            public const string GetExceptionURL = "GetExceptionURL";
            /// <summary>
            /// Names that belong to none of the families above.
            /// </summary>
            public const string GeneratePassword = "GeneratePassword";
            public const string If = "If";
            public const string IsLoadingScreen = "IsLoadingScreen";
            public const string CurrentThemeIsMobile = "CurrentThemeIsMobile";
            /// <summary>
            /// Role-related names, checking a role and reading the user id.
            /// </summary>
            public const string CheckRole = "CheckRole";
            public const string GetUserId = "GetUserId";
        }

        /// <summary>
        /// Group labels, which are separate from the function names above. Unlike those names,
        /// DateandTime and DataConversion contain spaces, so they would fail the no-space assertion
        /// if passed to ScopeCache as lookup names.
        /// </summary>
        public static class Groups
        {
            public const string Math = "Math";
            public const string Numeric = "Numeric";
            public const string Text = "Text";
            /// <summary>
            /// The value "Date and Time" has spaces and different casing from the identifier
            /// DateandTime. Code that compares labels must use this value; using
            /// nameof(DateandTime) would not match.
            /// </summary>
            public const string DateandTime = "Date and Time";
            /// <summary>
            /// Like DateandTime, this value has a space that the identifier lacks.
            /// </summary>
            public const string DataConversion = "Data Conversion";
            public const string Format = "Format";
            public const string Email = "Email";
            public const string Environment = "Environment";
            public const string URL = "URL";
            public const string Miscellaneous = "Miscellaneous";
            public const string Roles = "Roles";
        }
    }

}
