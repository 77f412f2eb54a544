/*
 * Checks a text value against the declared type of an entity attribute, returning whether it is
 * acceptable and a user-facing error message. IsContentValid handles identifier-typed attributes
 * on their own path (mandatory check, then a match against suggestion labels, then a foreign-key
 * type check), and otherwise picks one branch per basic type and calls the small parse helpers
 * below. Numeric branches tell a value that is too large for its type apart from one that is not a
 * number, and suggest a wider type when one would fit. Other failures end with a generic "data
 * type required" message plus an example value.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DateTime = System.DateTime;
using Decimal = ServiceStudio.Model.BasicTypes.Decimal;

namespace ServiceStudio.Framework.EditData
{
    /// <summary>
    /// Holds no state; every member is static, and the constants are protected so derived classes
    /// can reuse them.
    /// </summary>
    public class EditDataContentValidation
    {
        /// <summary>
        /// Sample values appended to error messages through ExampleTemplateMessage, one per basic
        /// type except the identifier types.
        /// </summary>
        protected const string BooleanExample = "true or false";
        protected const string IntegerExample = "214";
        protected const string LongIntegerExample = "5645245584135987412";
        protected const string DecimalExample = "-158121.025";
        protected const string CurrencyExample = "902.20";
        protected const string DateExample = "1988-08-28";
        protected const string TimeExample = "12:20:56";
        protected const string DateTimeExample = "1988-08-28 23:59:59";
        protected const string PhoneNumberExample = "+1 555 565 3730";
        protected const string EmailExample = "alex.sample@mail.example";
        protected const string TextExample = "My name is Alex Sample.";
        /// <summary>
        /// Composite-format templates: {0} is the attribute type's display name and {1} the display
        /// name of the suggested wider type; ExampleTemplateMessage starts with a space because it
        /// is appended to the end of another message.
        /// </summary>
        protected const string NumberSizeExceedTemplateMessageWithSuggestion = "{0} data type size exceeded. Consider a change to the {1} data type";
        protected const string NumberSizeExceedTemplateMessage = "{0} data type size exceeded";
        protected const string DataTypeRequiredTemplateMessage = "{0} data type required";
        protected const string ExampleTemplateMessage = " (e.g. {0})";
        protected const string ValueRequiredErrorMessage = "Value required";

        /// <summary>
        /// Returns true with an empty errorMessage when the value is accepted.
        /// valueSuggestionsLabelsForAttribute is consulted only for identifier-typed attributes,
        /// and attribute types that match none of the branches are accepted.
        /// </summary>
        public static bool IsContentValid(string value, AbstractEntityAttribute attribute, IEnumerable<string> valueSuggestionsLabelsForAttribute, out string errorMessage)
        {
            var attributeType = attribute.Type;
            var isValid = true;
            var typeExample = string.Empty;
            errorMessage = string.Empty;
            // Identifier attributes return from this block and never reach the basic-type branches
            // or the generic message at the end.
            if (attributeType is EntityIdentifierType)
            {
                // Valid when the attribute is optional, or when it is mandatory and the value is
                // non-empty; a mandatory empty value fails with "Value required" and no type
                // example.
                isValid = !attribute.IsMandatory || !value.IsNullOrEmpty();
                if (!isValid)
                {
                    errorMessage = ValueRequiredErrorMessage;
                }
                else if (!value.IsNullOrEmpty() && !valueSuggestionsLabelsForAttribute.Contains(value))
                {
                    // A non-empty value that is not among the offered suggestion labels is checked
                    // against the referenced key's underlying type, so "abc" for an integer key
                    // fails, while a label present in the suggestions passes with no type check.
                    isValid = IsValidValueForForeignKeyAttribute(value, attribute, out errorMessage);
                }

                return isValid;
            }

            // An empty value on an optional attribute skips every type check and is valid; a
            // mandatory empty value goes through its type's check, so "" for a mandatory integer
            // ends with the "data type required (e.g. 214)" text.
            if (!value.IsEmpty() || attribute.IsMandatory)
            {
                if (attributeType is Boolean)
                {
                    isValid = IsValidBoolean(value);
                    typeExample = BooleanExample;
                }
                else if (attributeType is Integer or EntityIdentifier)
                {
                    // Ladder for a failed int parse, from narrowest to broadest: "3000000000" fits
                    // a long, so the long type is suggested; "1.5" or a 20-digit number fits a
                    // decimal, so the decimal type is suggested; a 30-digit string fits neither
                    // but is all digits, so only "size exceeded" is reported. Anything else, like
                    // "abc", falls through to the generic message.
                    isValid = IsValidInteger(value);
                    if (!isValid)
                    {
                        //if it is a long then its an integer type too
                        if (IsValidLong(value))
                        {
                            // Returning here keeps the size message; falling through would
                            // overwrite it with the generic one at the end.
                            errorMessage = string.Format(NumberSizeExceedTemplateMessageWithSuggestion, attributeType.DisplayName, attribute.OwnerESpace.GetLongIntegerType().DisplayName);
                            return isValid;
                        }

                        if (IsValidDecimal(value))
                        {
                            errorMessage = string.Format(NumberSizeExceedTemplateMessageWithSuggestion, attributeType.DisplayName, attribute.OwnerESpace.GetDecimalType().DisplayName);
                            return isValid;
                        }

                        if (IsNumber(value))
                        {
                            errorMessage = string.Format(NumberSizeExceedTemplateMessage, attributeType.DisplayName);
                            return isValid;
                        }
                    }

                    typeExample = IntegerExample;
                }
                else if (attributeType is LongInteger or LongIntegerEntityIdentifier)
                {
                    // Same ladder as the integer branch without the long step:
                    // "9223372036854775808", one past long.MaxValue, parses as a decimal, so the
                    // decimal type is suggested.
                    isValid = IsValidLong(value);
                    if (!isValid)
                    {
                        if (IsValidDecimal(value))
                        {
                            errorMessage = string.Format(NumberSizeExceedTemplateMessageWithSuggestion, attributeType.DisplayName, attribute.OwnerESpace.GetDecimalType().DisplayName);
                            return isValid;
                        }

                        if (IsNumber(value))
                        {
                            errorMessage = string.Format(NumberSizeExceedTemplateMessage, attributeType.DisplayName);
                            return isValid;
                        }
                    }
                    typeExample = LongIntegerExample;
                }
                else if (attributeType is Decimal)
                {
                    isValid = IsValidDecimal(value);
                    // A number beyond decimal's range (about 7.9 × 10^28), such as a 35-digit
                    // string, matches the floating-point pattern and gets the size message, while
                    // text like "abc" gets the generic one.
                    if (!isValid && IsFloatingPointNumber(value))
                    {
                        errorMessage = string.Format(NumberSizeExceedTemplateMessage, attributeType.DisplayName);
                        return isValid;
                    }
                    typeExample = DecimalExample;
                }
                else if (attributeType is Currency)
                {
                    // Currency is validated exactly like Decimal; only the example in the message
                    // differs.
                    isValid = IsValidDecimal(value);
                    if (!isValid && IsFloatingPointNumber(value))
                    {
                        errorMessage = string.Format(NumberSizeExceedTemplateMessage, attributeType.DisplayName);
                        return isValid;
                    }
                    typeExample = CurrencyExample;
                }
                else if (attributeType is Date)
                {
                    // Date, time and date-time accept only their fixed invariant formats, each
                    // shaped like its example.
                    isValid = IsValidDate(value);
                    typeExample = DateExample;
                }
                else if (attributeType is Time)
                {
                    isValid = IsValidTime(value);
                    typeExample = TimeExample;
                }
                else if (attributeType is ServiceStudio.Model.BasicTypes.DateTime)
                {
                    isValid = IsValidDateTime(value);
                    typeExample = DateTimeExample;
                }
                else if (attributeType is Email)
                {
                    isValid = IsValidEmail(value);
                    typeExample = EmailExample;
                }
                else if (attributeType is PhoneNumber)
                {
                    // Phone numbers and texts are only checked for emptiness when mandatory; no
                    // format is enforced.
                    isValid = IsValidPhoneNumber(value, attribute.IsMandatory);
                    typeExample = PhoneNumberExample;
                }
                else if (attributeType is Text)
                {
                    isValid = IsValidText(value, attribute.IsMandatory);
                    typeExample = TextExample;
                }
                else if (attributeType is TextEntityIdentifier)
                {
                    // No example is set here, so a failure reports only "data type required"
                    // without the "(e.g. ...)" suffix.
                    isValid = IsValidText(value, attribute.IsMandatory);
                }
            }

            // Reached only by failures that did not return early; the example suffix is added only
            // when the branch set one.
            if (!isValid)
            {
                errorMessage = string.Format(DataTypeRequiredTemplateMessage, attributeType.DisplayName);
                if (!typeExample.IsEmpty())
                {
                    errorMessage += string.Format(ExampleTemplateMessage, typeExample);
                }
            }

            return isValid;
        }


        /// <summary>
        /// Checks if the value is an unverified integer value.
        /// </summary>
        private static bool IsNumber(string value)
        {
            // Empty or whitespace input is rejected before the regex, since "[0-9]*" would
            // otherwise match an empty string; any digit count with an optional sign passes, e.g.
            // "-000123".
            return !string.IsNullOrWhiteSpace(value) && new Regex(@"^([+-]?[0-9]*)$").Match(value)?.Success == true;
        }

        /// <summary>
        /// Checks if the value is an unverified floating point number value.
        /// </summary>
        private static bool IsFloatingPointNumber(string value)
        {
            // Needs at least two digits with an optional single dot between them, so "7" and ".5"
            // do not match while "12" and "1.5" do; a sign is allowed, an exponent is not.
            return !string.IsNullOrWhiteSpace(value) && new Regex(@"^([+-]?[0-9]+[.]?[0-9]+)$").Match(value)?.Success == true;
        }

        /// <summary>
        /// Checks if the value is a verified boolean value.
        /// </summary>
        private static bool IsValidBoolean(string value)
        {
            // bool.TryParse accepts "true" and "false" case-insensitively and ignores surrounding
            // whitespace.
            return bool.TryParse(value, out _);
        }

        /// <summary>
        /// Checks if the value is a verified integer value.
        /// </summary>
        private static bool IsValidInteger(string value)
        {
            // Range is -2147483648 to 2147483647; the current culture and the default integer
            // style apply, so "1.0" fails.
            return int.TryParse(value, out _);
        }

        /// <summary>
        /// Checks if the value is a verified long integer value.
        /// </summary>
        private static bool IsValidLong(string value)
        {
            return long.TryParse(value, out _);
        }

        /// <summary>
        /// Checks if the value is a verified decimal value.
        /// </summary>
        private static bool IsValidDecimal(string value)
        {
            // Commas are rejected first because NumberStyles.Any allows thousands separators and
            // would accept "1,000"; Any still permits exponent notation, the invariant currency
            // symbol, parentheses and surrounding whitespace, so "1e3" and " 5 " pass. The
            // invariant culture makes "." the only decimal separator.
            return !value.Contains(",") && decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Checks if the value is a verified date value.
        /// </summary>
        private static bool IsValidDate(string value)
        {
            // The invariant culture is used; the fixed pattern makes
            // "1988-08-28" the only accepted shape.
            return DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Checks if the value is a verified time value.
        /// </summary>
        private static bool IsValidTime(string value)
        {
            // Uses a 24-hour clock with seconds required, so "12:20" and "24:00:00" fail.
            return DateTime.TryParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Checks if the value is a verified date and time value.
        /// </summary>
        private static bool IsValidDateTime(string value)
        {
            // A single space separates date and time, so "1988-08-28T23:59:59" fails.
            return DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Checks if the value is a verified email value.
        /// </summary>
        private static bool IsValidEmail(string value)
        {
            // The decision is left entirely to EmailValidationHelper.IsValid.
            return EmailValidationHelper.IsValid(value);
        }

        /// <summary>
        /// Checks if the value is a verified phone number value.
        /// </summary>
        private static bool IsValidPhoneNumber(string value, bool isMandatory)
        {
            // Same rule as IsValidText: valid when optional, or when mandatory and non-empty.
            return !isMandatory || !value.IsEmpty();
        }

        /// <summary>
        /// Checks if the value is a verified text value.
        /// </summary>
        private static bool IsValidText(string value, bool isMandatory)
        {
            return !isMandatory || !value.IsEmpty();
        }

        /// <summary>
        /// Validates if the value is of a type which that matches the foreign key attribute type.
        /// </summary>
        private static bool IsValidValueForForeignKeyAttribute(string value, AbstractEntityAttribute attribute, out string errorMessage)
        {
            bool isValid = true;
            errorMessage = string.Empty;

            // Only long, integer and text underlying kinds are checked; any other kind leaves the
            // value valid with an empty message.
            switch (attribute.Type.UnderlyingType)
            {
                case TypeKind.LongInteger:
                    if (!IsValidLong(value))
                    {
                        isValid = false;
                        // The type named in the message is the one returned by
                        // attribute.OwnerESpace, not the attribute's own type display name.
                        errorMessage = string.Format(DataTypeRequiredTemplateMessage, attribute.OwnerESpace.GetLongIntegerType().DisplayName) + " " +
                                        string.Format(ExampleTemplateMessage, LongIntegerExample);
                    }
                    break;
                case TypeKind.Integer:
                    if (!IsValidInteger(value))
                    {
                        isValid = false;
                        errorMessage = string.Format(DataTypeRequiredTemplateMessage, attribute.OwnerESpace.GetIntegerType().DisplayName) + " " +
                             string.Format(ExampleTemplateMessage, IntegerExample);
                    }
                    break;
                case TypeKind.Text:
                    if (!IsValidText(value, attribute.IsMandatory))
                    {
                        isValid = false;
                        errorMessage = string.Format(DataTypeRequiredTemplateMessage, attribute.OwnerESpace.GetTextType().DisplayName) + " " +
                             string.Format(ExampleTemplateMessage, TextExample);

                    }
                    break;
            }
            return isValid;
        }
    }
}
