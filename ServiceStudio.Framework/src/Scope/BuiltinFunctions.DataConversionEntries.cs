/*
 * Builds the catalogue entries for the "Data Conversion" group of built-in functions. Each
 * internal method creates a new BuiltinFunction that carries one function's name, help text,
 * runtime kind, flags, return type, parameters and usage examples. Every method receives the same
 * parent scope entry and model context and passes both to the function and to each
 * BuiltinFunctionParameter it declares, so an entry and its parameters are bound to one scope. The
 * methods keep no state and never call one another, so they can run in any order, and every call
 * yields a distinct object. Each converter that can fail has a separate Validate entry, and the
 * help texts of the pair refer to each other.
 */
namespace ServiceStudio.Scope {
    public static partial class BuiltinFunctions {
        private sealed partial class DataConversionFunctionFactories {
            /// <summary>
            /// DecimalToInteger entry: one Decimal parameter "d" and an Integer result. Its six
            /// leading flags are true, true, false, true, true, true, the pattern every converter
            /// entry here uses; the Validate entries set the first two to false. The examples
            /// document two behaviours. In logic, rounding is half to even, so 133.5 and 134.5 both
            /// give 134 and 12345678999.9 gives 0. In Aggregates, 133.5 gives 133 and 12345678999.9
            /// gives an overflow error. Keep the description and examples in step when editing
            /// either.
            /// </summary>
            internal ScopeEntry lqs(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "DecimalToInteger", "Converts Decimal 'd' to an Integer value.<br/>In client-side and server-side logic, the function rounds the input using the round half to even method. In Aggregate expressions the function truncates to the integer part of the input.<br/>To check if the conversion is possible you can use the DecimalToIntegerValidate function.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Integer, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "d", BridaNia.RuntimeCommon.TypeKind.Decimal, false, "The value to be converted", false) }, 15018, "When used in client-side and server-side logic:<br/><code>DecimalToInteger(134.2) = 134<br/>DecimalToInteger(134.5) = 134<br/>DecimalToInteger(133.5) = 134<br/>DecimalToInteger(134.7) = 135<br/>DecimalToInteger(134) = 134<br/>DecimalToInteger(12345678999.9) = 0</code><br/><br/>When used in Aggregates:<br/><code>DecimalToInteger(134.2) = 134<br/>DecimalToInteger(134.5) = 134<br/>DecimalToInteger(133.5) = 133<br/>DecimalToInteger(134.7) = 134<br/>DecimalToInteger(134) = 134<br/>DecimalToInteger(12345678999.9) = Arithmetic Overflow Error</code>");
            }

            /// <summary>
            /// DecimalToIntegerValidate entry: the same Decimal "d" parameter as DecimalToInteger,
            /// but with a Boolean result and the first two flags false. Its examples repeat the
            /// converter's inputs one for one, so the 12345678999.9 that converts to 0 there is the
            /// one reported False here. An example added to either entry needs its counterpart in
            /// the other.
            /// </summary>
            internal ScopeEntry lqt(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "DecimalToIntegerValidate", "Returns true if Decimal 'd' can be converted to an Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "d", BridaNia.RuntimeCommon.TypeKind.Decimal, false, "The value to be converted", false) }, 15018, "<code>DecimalToIntegerValidate(134.2) = True<br/>DecimalToIntegerValidate(134.5) = True<br/>DecimalToIntegerValidate(133.5) = True<br/>DecimalToIntegerValidate(134.7) = True<br/>DecimalToIntegerValidate(134) = True<br/>DecimalToIntegerValidate(12345678999.9) = False</code>");
            }

            /// <summary>
            /// DecimalToLongInteger entry: it mirrors DecimalToInteger with a LongInteger return
            /// type and the same flags. Because the target range is wider, the overflow sample is
            /// 157898999999988844444.2. It yields 0 in logic and an Arithmetic Overflow Error in
            /// Aggregates, while 133.5 still splits into 134 versus 133 between the two contexts.
            /// </summary>
            internal ScopeEntry lqu(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "DecimalToLongInteger", "Converts Decimal 'd' to a Long Integer value.<br/>In client-side and server-side logic, the function rounds the input using the round half to even method. In Aggregate expressions the function truncates to the integer part of the input.<br/>To check if the conversion is possible you can use the DecimalToLongIntegerValidate function.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.LongInteger, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "d", BridaNia.RuntimeCommon.TypeKind.Decimal, false, "The value to be converted", false) }, 15018, "When used in client-side and server-side logic:<br/><code>DecimalToLongInteger(134.2) = 134<br/>DecimalToLongInteger(134.5) = 134<br/>DecimalToLongInteger(133.5) = 134<br/>DecimalToLongInteger(134.7) = 135<br/>DecimalToLongInteger(134) = 134<br/>DecimalToLongInteger(157898999999988844444.2) = 0</code><br/><br/>When used in Aggregates:<br/><code>DecimalToLongInteger(134.2) = 134<br/>DecimalToLongInteger(134.5) = 134<br/>DecimalToLongInteger(133.5) = 133<br/>DecimalToLongInteger(134.7) = 134<br/>DecimalToLongInteger(134) = 134<br/>DecimalToLongInteger(157898999999988844444.2) = Arithmetic Overflow Error</code>");
            }

            /// <summary>
            /// DecimalToLongIntegerValidate entry: it takes a Boolean result for a Decimal "d" and
            /// uses the Validate flag pattern false, false, false, true, true, true. Its six
            /// examples match DecimalToLongInteger's inputs, and only the oversized
            /// 157898999999988844444.2 reports False.
            /// </summary>
            internal ScopeEntry lqv(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "DecimalToLongIntegerValidate", "Returns true if Decimal 'd' can be converted to a Long Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "d", BridaNia.RuntimeCommon.TypeKind.Decimal, false, "The value to be converted", false) }, 15018, "<code>DecimalToLongIntegerValidate(134.2) = True<br/>DecimalToLongIntegerValidate(134.5) = True<br/>DecimalToLongIntegerValidate(133.5) = True<br/>DecimalToLongIntegerValidate(134.7) = True<br/>DecimalToLongIntegerValidate(134) = True<br/>DecimalToLongIntegerValidate(157898999999988844444.2) = False</code>");
            }

            /// <summary>
            /// DecimalToText entry: a Decimal "d" becomes Text, with the converter flag pattern. It
            /// has no Validate companion, and its description names no default or failure value.
            /// The examples show 200.482 and 200 rendered as "200.482" and "200", with no trailing
            /// decimal places added for a whole number.
            /// </summary>
            internal ScopeEntry lqw(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "DecimalToText", "Converts Decimal 'd' to a Text value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Text, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "d", BridaNia.RuntimeCommon.TypeKind.Decimal, false, "The value to be converted", false) }, 15018, "<code>DecimalToText(200.482) = \"200.482\"<br/>DecimalToText(200) = \"200\"</code>");
            }

            /// <summary>
            /// LongIntegerToInteger entry: it narrows a LongInteger parameter named "l" to Integer.
            /// The description says out-of-range input returns the Integer default. The example
            /// shows 5645245584135987412, far above the Integer range, giving 0, while 3000 passes
            /// through unchanged.
            /// </summary>
            internal ScopeEntry lqx(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToInteger", "Converts Long Integer 'l' to an Integer value. If 'l' is outside the boundaries of the Integer values, the function will return the Integer default value. To check if the conversion is possible you can use the LongIntegerToIntegerValidate function.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Integer, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "l", BridaNia.RuntimeCommon.TypeKind.LongInteger, false, "The value to be converted", false) }, 15018, "<code>LongIntegerToInteger(3000) = 3000<br/>LongIntegerToInteger(5645245584135987412) = 0</code>");
            }

            /// <summary>
            /// LongIntegerToIntegerValidate entry: it returns Boolean for the same "l" LongInteger
            /// parameter and uses the Validate flags. Its two examples match
            /// LongIntegerToInteger's, so 3000 is True and 5645245584135987412 is False.
            /// </summary>
            internal ScopeEntry lqy(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToIntegerValidate", "Returns true if Long Integer 'l' can be converted to an Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "l", BridaNia.RuntimeCommon.TypeKind.LongInteger, false, "The value to be converted", false) }, 15018, "<code>LongIntegerToIntegerValidate(3000) = True<br/>LongIntegerToIntegerValidate(5645245584135987412) = False</code>");
            }

            /// <summary>
            /// LongIntegerToIdentifier entry: it returns LongIntegerIdentifier. The flag after the
            /// return type is true here, unlike the plain-valued converters. Every entry in this
            /// file whose result is an identifier type or a Null* value sets that flag, while the
            /// Identifier-to-value entries leave it false. The example shows the number carried
            /// over unchanged.
            /// </summary>
            internal ScopeEntry lqz(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToIdentifier", "Converts Long Integer 'l' to a Long Integer Identifier.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.LongIntegerIdentifier, true, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "l", BridaNia.RuntimeCommon.TypeKind.LongInteger, false, "The value to be converted", false) }, 15018, "<code>LongIntegerToIdentifier(5090493034304) = 5090493034304</code>");
            }

            /// <summary>
            /// LongIntegerToText entry: a LongInteger "l" becomes Text with the converter flags and
            /// no Validate companion. The example keeps all digits of 5092039102, which is larger
            /// than an Integer could hold.
            /// </summary>
            internal ScopeEntry lra(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToText", "Converts Long Integer 'l' to a Text value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Text, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "l", BridaNia.RuntimeCommon.TypeKind.LongInteger, false, "The value to be converted", false) }, 15018, "<code>LongIntegerToText(5092039102) = \"5092039102\"</code>");
            }

            /// <summary>
            /// IdentifierToInteger entry: it declares its parameter as "id" with type
            /// IntegerIdentifier and returns Integer. The example calls GetUserId, so its shown
            /// result of 504 is marked in the text itself as module-dependent rather than fixed.
            /// </summary>
            internal ScopeEntry lrb(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IdentifierToInteger", "Converts Identifier 'Id' to an Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Integer, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "id", BridaNia.RuntimeCommon.TypeKind.IntegerIdentifier, false, "The value to be converted", false) }, 15018, "<code>IdentifierToInteger(GetUserId()) = 504 (the result may be different in your module)</code>");
            }

            /// <summary>
            /// IdentifierToLongInteger entry: the "id" parameter is typed LongIntegerIdentifier
            /// rather than IntegerIdentifier, so this entry and IdentifierToInteger are kept apart
            /// by identifier width. The result type is LongInteger, and the flag after it is false
            /// like the other identifier-to-value entries.
            /// </summary>
            internal ScopeEntry lrc(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IdentifierToLongInteger", "Converts Identifier 'Id' to a Long Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.LongInteger, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "id", BridaNia.RuntimeCommon.TypeKind.LongIntegerIdentifier, false, "The value to be converted", false) }, 15018, "<code>IdentifierToLongInteger(GetUserId()) = 30 (the result may be different in your module)</code>");
            }

            /// <summary>
            /// IdentifierToText entry: the "id" parameter is typed TextIdentifier, not a numeric
            /// identifier, and the result is Text. The GetUserId example is again noted in its own
            /// text as varying by module.
            /// </summary>
            internal ScopeEntry lrd(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IdentifierToText", "Converts Identifier 'Id' to a Text value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Text, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "id", BridaNia.RuntimeCommon.TypeKind.TextIdentifier, false, "The value to be converted", false) }, 15018, "<code>IdentifierToText(GetUserId()) = \"30\" (the result may be different in your module)</code>");
            }

            /// <summary>
            /// IntegerToBoolean entry: an Integer "i" maps to Boolean under the rule stated in the
            /// description, where 0 is False and any other value is True. The examples cover a
            /// positive value, a negative value and zero, so -10 gives True just as 10 does.
            /// </summary>
            internal ScopeEntry lre(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IntegerToBoolean", "Converts Integer 'i' to a Boolean value. Boolean value of 0 is False. Any other value is True.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "i", BridaNia.RuntimeCommon.TypeKind.Integer, false, "The value to be converted", false) }, 15018, "<code>IntegerToBoolean(10) = True<br/>IntegerToBoolean(-10) = True<br/>IntegerToBoolean(0) = False</code>");
            }

            /// <summary>
            /// IntegerToDecimal entry: it widens an Integer "i" to Decimal. It has no Validate
            /// companion, and its description mentions no failure case; the single example keeps
            /// 200 as 200.
            /// </summary>
            internal ScopeEntry lrf(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IntegerToDecimal", "Converts Integer 'i' to a Decimal value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Decimal, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "i", BridaNia.RuntimeCommon.TypeKind.Integer, false, "The value to be converted", false) }, 15018, "<code>IntegerToDecimal(200) = 200</code>");
            }

            /// <summary>
            /// IntegerToIdentifier entry: it returns IntegerIdentifier, so it sets the
            /// post-return-type flag to true like the other identifier-producing entries. Its
            /// single parameter is an Integer "i", and 5 maps to 5.
            /// </summary>
            internal ScopeEntry lrg(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IntegerToIdentifier", "Converts Integer 'i' to an Integer Identifier.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.IntegerIdentifier, true, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "i", BridaNia.RuntimeCommon.TypeKind.Integer, false, "The value to be converted", false) }, 15018, "<code>IntegerToIdentifier(5) = 5</code>");
            }

            /// <summary>
            /// IntegerToText entry: an Integer "i" becomes Text with the converter flags. The only
            /// example renders 200 as "200".
            /// </summary>
            internal ScopeEntry lrh(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "IntegerToText", "Converts Integer 'i' to a Text value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Text, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "i", BridaNia.RuntimeCommon.TypeKind.Integer, false, "The value to be converted", false) }, 15018, "<code>IntegerToText(200) = \"200\"</code>");
            }

            /// <summary>
            /// NullDate entry: it uses the BuiltinFunction overload without a parameter array, so
            /// the function declares no arguments. The example documents the null Date as
            /// #1900-01-01#. That is the same value the Text-to-Date and Text-to-DateTime entries
            /// list as their fallback for unparsable input.
            /// </summary>
            internal ScopeEntry lri(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "NullDate", "Returns a null Date value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Date, true, 15018, "<code>NullDate() = #1900-01-01#</code>");
            }

            /// <summary>
            /// NullIdentifier entry: it takes no parameters and declares IntegerIdentifier as its
            /// return type, although its description says the value suits both Integer and Long
            /// Integer Identifiers. The example shows the null identifier as 0.
            /// </summary>
            internal ScopeEntry lrj(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "NullIdentifier", "Returns a null Identifier valid for Integer and Long Integer Identifiers.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.IntegerIdentifier, true, 15018, "<code>NullIdentifier() = 0</code>");
            }

            /// <summary>
            /// NullObject entry: it takes no parameters and returns Object. Unlike NullDate,
            /// NullIdentifier and NullTextIdentifier, it sets the first two flags to false, the
            /// same as the Validate entries. Its example is an assignment to a variable rather than
            /// a shown value.
            /// </summary>
            internal ScopeEntry lrk(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "NullObject", "Returns a null Object value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Object, true, 15018, "<code>ObjectVariable = NullObject()</code>");
            }

            /// <summary>
            /// NullBinary entry: it takes no parameters, returns BinaryData and shares NullObject's
            /// flag pattern with the first two flags false. Like NullObject, its example shows only
            /// an assignment.
            /// </summary>
            internal ScopeEntry lrl(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "NullBinary", "Returns a null Binary Data value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.BinaryData, true, 15018, "<code>BinaryDataVariable = NullBinary()</code>");
            }

            /// <summary>
            /// NullTextIdentifier entry: it takes no parameters and returns TextIdentifier with the
            /// converter flag pattern. It is the text counterpart of NullIdentifier, which covers
            /// only the numeric identifier kinds.
            /// </summary>
            internal ScopeEntry lrm(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "NullTextIdentifier", "Returns a null Text Identifier.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.TextIdentifier, true, 15018, "<code>NullTextIdentifier() = \"\"</code>");
            }

            /// <summary>
            /// TextToDate entry: a Text "t" becomes Date. The description accepts yyyy-mm-dd,
            /// yyyy/mm/dd and yyyy.mm.dd, or the server's configured format. The examples show
            /// three kinds of invalid input falling back to #1900-01-01#: month 25, 31 February and
            /// a five-digit year.
            /// </summary>
            internal ScopeEntry lrn(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToDate", "Converts Text 't' to a Date value.<br/>If 't' can't be converted to a valid Date value, the function will return the Date default value. To check if the conversion is possible you can use the TextToDateValidate function.<br/>You should check the limits of the Date data type. You should also ensure that the date you type in the argument complies with the default date format (yyyy-mm-dd, yyyy/mm/dd, and yyyy.mm.dd) or the server’s environment configuration.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Date, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToDate(\"2002-01-01\") = #2002-01-01#<br/>TextToDate(\"2002/01/01\") = #2002-01-01#<br/>TextToDate(\"2002.01.01\") = #2002-01-01#<br/>TextToDate(\"2002-25-01\") = #1900-01-01#<br/>TextToDate(\"2002/02/31\") = #1900-01-01#<br/>TextToDate(\"10000.01.01\") = #1900-01-01#</code>");
            }

            /// <summary>
            /// TextToDateTime entry: a Text "t" becomes DateTime. The examples show that a
            /// date-only string such as "2002-01-01" is accepted with a time of 00:00:00. They also
            /// show that a two-digit year, unpadded parts joined with hyphens, and non-date text
            /// each give #1900-01-01 00:00:00#.
            /// </summary>
            internal ScopeEntry lro(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToDateTime", "Converts Text 't' to a Date Time value.<br/>If 't' can't be converted to a valid Date Time value, the function will return a Date Time default value. To check if the conversion is possible you can use the TextToDateTimeValidate function.<br/>You should check the limits of the Date Time data type. You should also ensure that the Date Time you type in the argument complies with the default Date Time format (yyyy-mm-dd hh:mm:ss, yyyy/mm/dd hh:mm:ss, and yyyy.mm.dd hh:mm:ss) or the server’s environment configuration.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.DateTime, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToDateTime(\"2002-01-01 01:01:01\") = #2002-01-01 01:01:01#<br/>TextToDateTime(\"2002/01/01 01:01:01\") = #2002-01-01 01:01:01#<br/>TextToDateTime(\"2002.01.01 01:01:01\") = #2002-01-01 01:01:01#<br/>TextToDateTime(\"20-01-01 01:01:01\") = #1900-01-01 00:00:00#<br/>TextToDateTime(\"date time\") = #1900-01-01 00:00:00#<br/>TextToDateTime(\"2002.1.1 1-1-1\") = #1900-01-01 00:00:00#<br/>TextToDateTime(\"2002-01-01\") = #2002-01-01 00:00:00#<br/>TextToDateTime(\"01-01-01\") = #1900-01-01 00:00:00#</code>");
            }

            /// <summary>
            /// TextToDateTimeValidate entry: it returns Boolean with the Validate flags. Its eight
            /// examples match TextToDateTime's one for one, so every input that falls back to
            /// 1900-01-01 there is False here, and the date-only "2002-01-01" is True.
            /// </summary>
            internal ScopeEntry lrp(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToDateTimeValidate", "Returns true if Text 't' can be converted to a Date Time value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToDateTimeValidate(\"2002-01-01 01:01:01\") = True<br/>TextToDateTimeValidate(\"2002/01/01 01:01:01\") = True<br/>TextToDateTimeValidate(\"2002.01.01 01:01:01\") = True<br/>TextToDateTimeValidate(\"20-01-01 01:01:01\") = False<br/>TextToDateTimeValidate(\"date time\") = False<br/>TextToDateTimeValidate(\"2002.1.1 1-1-1\") = False<br/>TextToDateTimeValidate(\"2002-01-01\") = True<br/>TextToDateTimeValidate(\"01-01-01\") = False</code>");
            }

            /// <summary>
            /// TextToDateValidate entry: it pairs with TextToDate rather than with the DateTime
            /// entry above it. Its six examples match TextToDate's inputs, with the three fallback
            /// cases reported False.
            /// </summary>
            internal ScopeEntry lrq(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToDateValidate", "Returns true if Text 't' can be converted to a Date value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToDateValidate(\"2002-01-01\") = True<br/>TextToDateValidate(\"2002/01/01\") = True<br/>TextToDateValidate(\"2002.01.01\") = True<br/>TextToDateValidate(\"2002-25-01\") = False<br/>TextToDateValidate(\"2002/02/31\") = False<br/>TextToDateValidate(\"10000.01.01\") = False</code>");
            }

            /// <summary>
            /// TextToDecimal entry: a Text "t" becomes Decimal. The description states a split
            /// between contexts: out-of-range input returns the Decimal default in logic but throws
            /// in an Aggregate. The examples show signed and fractional values parsed exactly and
            /// "abc" giving 0.
            /// </summary>
            internal ScopeEntry lrr(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToDecimal", "Converts Text 't' to a Decimal value. The only allowed decimal separator is \"\".\"\" (period).<br/>If 't' is outside the boundaries of Decimal values, the function returns the Decimal default value. However, if you use TextToDecimal in an Aggregate and 't' is outside the boundaries of Decimal values, the function throws an exception. To check if the conversion is possible, use the TextToDecimalValidate function.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Decimal, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToDecimal(\"200\") = 200<br/>TextToDecimal(\"-200\") = -200<br/>TextToDecimal(\"200.482\") = 200.482<br/>TextToDecimal(\"-200.482\") = -200.482<br/>TextToDecimal(\"0.99999999\") = 0.99999999<br/>TextToDecimal(\"abc\") = 0</code>");
            }

            /// <summary>
            /// TextToDecimalValidate entry: it returns Boolean for the same Text "t" parameter. Its
            /// six examples match TextToDecimal's, with only "abc" False.
            /// </summary>
            internal ScopeEntry lrs(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToDecimalValidate", "Returns true if Text 't' can be converted to a Decimal value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToDecimalValidate(\"200\")\t= True<br/>TextToDecimalValidate(\"-200\") = True<br/>TextToDecimalValidate(\"200.482\") = True<br/>TextToDecimalValidate(\"-200.482\") = True<br/>TextToDecimalValidate(\"0.99999999\") = True<br/>TextToDecimalValidate(\"abc\") = False</code>");
            }

            /// <summary>
            /// TextToIdentifier entry: it returns TextIdentifier, so it sets the post-return-type
            /// flag to true. The example shows the value keeping its characters while the literal's
            /// quoting changes from double to single quotes.
            /// </summary>
            internal ScopeEntry lrt(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToIdentifier", "Converts Text 't' to a Text Identifier.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.TextIdentifier, true, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToIdentifier(\"NEW\") = 'NEW'</code>");
            }

            /// <summary>
            /// TextToInteger entry: a Text "t" becomes Integer. The examples show "200.482" giving
            /// 0, so fractional text is not truncated but treated as unconvertible. The description
            /// adds that out-of-range input throws inside an Aggregate instead of returning the
            /// default.
            /// </summary>
            internal ScopeEntry lru(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToInteger", "Converts Text 't' to an Integer value.<br/>If 't' is outside the boundaries of Integer values, the function returns the Integer default value. However, if you use TextToInteger in an Aggregate and 't' is outside the boundaries of Integer values, the function throws an exception. To check if the conversion is possible, use the TextToIntegerValidate function.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Integer, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToInteger(\"200\") = 200<br/>TextToInteger(\"-200\") = -200<br/>TextToInteger(\"200.482\") = 0<br/>TextToInteger(\"not a number\") = 0</code>");
            }

            /// <summary>
            /// TextToLongInteger entry: it mirrors TextToInteger with a LongInteger result. Its
            /// overflow sample is the 20-digit "56452455841359874121", which gives 0 in logic.
            /// </summary>
            internal ScopeEntry lrv(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToLongInteger", "Converts Text 't' to a Long Integer value.<br/>If 't' is outside the boundaries of Long Integer values, the function returns the Long Integer default value. However, if you use TextToLongInteger in an Aggregate and 't' is outside the boundaries of Long Integer values, the function throws an exception. To check if the conversion is possible, use the TextToLongIntegerValidate function.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.LongInteger, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToLongInteger(\"200\") = 200<br/>TextToLongInteger(\"-200\") = -200<br/>TextToLongInteger(\"56452455841359874121\") = 0<br/>TextToLongInteger(\"not a number\") = 0</code>");
            }

            /// <summary>
            /// TextToIntegerValidate entry: it returns Boolean with the Validate flags. Its
            /// examples match TextToInteger's, so "200.482" and "not a number" are False, the same
            /// inputs that convert to 0 there.
            /// </summary>
            internal ScopeEntry lrw(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToIntegerValidate", "Returns true if Text 't' can be converted to an Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToIntegerValidate(\"200\") = True<br/>TextToIntegerValidate(\"-200\") = True<br/>TextToIntegerValidate(\"200.482\") = False<br/>TextToIntegerValidate(\"not a number\") = False</code>");
            }

            /// <summary>
            /// TextToLongIntegerValidate entry: its examples match TextToLongInteger's, with the
            /// 20-digit value and non-numeric text reported False.
            /// </summary>
            internal ScopeEntry lrx(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToLongIntegerValidate", "Returns true if Text 't' can be converted to a Long Integer value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToLongIntegerValidate(\"200\") = True<br/>TextToLongIntegerValidate(\"-200\") = True<br/>TextToLongIntegerValidate(\"56452455841359874121\") = False<br/>TextToLongIntegerValidate(\"not a number\") = False</code>");
            }

            /// <summary>
            /// TextToTime entry: a Text "t" becomes Time. The description requires hh:mm:ss. The
            /// examples show out-of-range minutes (23:68:12), hyphen separators and non-time text
            /// each falling back to #00:00:00#.
            /// </summary>
            internal ScopeEntry lry(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToTime", "Converts Text 't' to a Time value.<br/>If 't' can't be converted to a valid Time value, the function will return the Time default value. To check if the conversion is possible you can use the TextToTimeValidate function.<br/>You should check the limits of the Time data type. You should also ensure that the Time you type in the argument complies with the Time format (hh:mm:ss).", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Time, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToTime(\"12:12:12\") = #12:12:12#<br/>TextToTime(\"23:68:12\") = #00:00:00#<br/>TextToTime(\"0-0-0\") = #00:00:00#<br/>TextToTime(\"abc\") = #00:00:00#</code>");
            }

            /// <summary>
            /// TextToTimeValidate entry: it returns Boolean, and its four examples match
            /// TextToTime's, with only "12:12:12" True.
            /// </summary>
            internal ScopeEntry lrz(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TextToTimeValidate", "Returns true if Text 't' can be converted to a Time value.", BridaNia.MetaModel.Enumerations.RuntimeKind.All, false, false, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Boolean, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Text, false, "The value to be converted", false) }, 15018, "<code>TextToTimeValidate(\"12:12:12\") = True<br/>TextToTimeValidate(\"23:68:12\") = False<br/>TextToTimeValidate(\"0-0-0\") = False<br/>TextToTimeValidate(\"abc\") = False</code>");
            }

            /// <summary>
            /// TimeToText entry: it declares a Time parameter "t" and a Text result formatted as
            /// HH:mm:ss. The second example passes a date-time literal and gets back only
            /// "12:30:34", so any date part is dropped. This is the last factory in the group.
            /// </summary>
            internal ScopeEntry lsa(ScopeEntry parent, ServiceStudio.Model.AbstractObject context) {
                return new BuiltinFunction(parent, context, "Data Conversion", "TimeToText", "Converts Time 't' to a Text value in the format \"HH:mm:ss\".", BridaNia.MetaModel.Enumerations.RuntimeKind.All, true, true, false, true, true, true, BridaNia.RuntimeCommon.TypeKind.Text, false, new BuiltinFunctionParameter[] { new BuiltinFunctionParameter(parent, context, "t", BridaNia.RuntimeCommon.TypeKind.Time, false, "The value to be converted", false) }, 15018, "<code>TimeToText(#12:30:24#) = \"12:30:24\"<br/>TimeToText(#2015-07-02 12:30:34#) = \"12:30:34\"</code>");
            }
        }
    }
}
