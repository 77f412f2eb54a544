/*
 * Builds, once, the static catalogue of built-in expression functions: 121 entries, grouped by
 * category from Math through Numeric, Text, Date and Time, Data Conversion, Format, Email,
 * Environment, URL and Miscellaneous to Roles. Each entry pairs a BuiltinFunctionDescriptor,
 * created immediately with the name, category, six flags, help text, example, parameter
 * descriptors and return type written as a string, with a factory lambda that builds a new
 * BuiltinFunction and its BuiltinFunctionParameter array for a given parent and context. The
 * descriptor and the factory restate the same facts as separate literals, and nothing here
 * compares them, so every edit has to be made in both. Entries go into the list in source order,
 * so an entry's position follows from where it is written.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Signatures;

namespace ServiceStudio.Scope {
        public static partial class BuiltinFunctions {
                /// <summary>
                /// Runs once per application domain, before the class is first used, as the
                /// language guarantees for static constructors, so the catalogue is complete before
                /// any member reads it. The body is only List.Add calls with literal data: nothing
                /// is looked up, sorted or checked, so an entry added twice under the same name
                /// would be kept twice. If any descriptor constructor threw here, the language
                /// would wrap it in a TypeInitializationException and the whole class would stay
                /// unusable for that application domain.
                /// </summary>
                static BuiltinFunctions() {
                        // Assigns a new, empty list. Static field initializers run before the
                        // static constructor body, so this assignment replaces any earlier value
                        // of functions. The Add calls below append in the order they are written,
                        // so inserting an entry shifts the index of every later one by one, and
                        // removing one shifts them back.
                        functions = new System.Collections.Generic.List<BuiltinFunctions.BuiltinFunctionDescriptor>();
                        // Registers Abs under Math, with one required Decimal parameter n and a
                        // Decimal result. The descriptor takes the name first and the category
                        // second, while the BuiltinFunction constructor takes the category first
                        // and the name second, so arguments copied between the two calls must be
                        // swapped. The descriptor sets all six flags, but the factory passes false
                        // in its third flag slot. 15021 is the value that every Math entry passes
                        // before its example text.
                        functions.Add(new BuiltinFunctionDescriptor("Abs", "Math", true, true, true, true, true, true,
                          "Returns the absolute value (unsigned magnitude) of the decimal number 'n'.",
                          "<code>Abs(-10.89) = 10.89</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The number to extract the absolute value from.", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Math", "Abs", "Returns the absolute value (unsigned magnitude) of the decimal number 'n'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The number to extract the absolute value from.", false),
                                },
                                15021, @"<code>Abs(-10.89) = 10.89</code>")
));

                        // Registers Mod with two required Decimal parameters, n then m, and a
                        // Decimal result. Here the descriptor flags and the factory flags are the
                        // same: false, false, false, true, true, true. The example is a regular
                        // literal in the descriptor and a verbatim @ literal in the factory. They
                        // hold the same characters because this text has no quotes or backslashes.
                        // Each parameter array is built on its own, so n and m must keep the same
                        // order in both.
                        functions.Add(new BuiltinFunctionDescriptor("Mod", "Math", false, false, false, true, true, true,
                          "Returns the remainder of decimal division of 'n' by 'm'.",
                          "<code>Mod(10, 3) = 1<br/>Mod(4, 3.5) = 0.5</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The dividend in the modulo operation.", "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("m", "The divisor in the modulo operation.", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Math", "Mod", "Returns the remainder of decimal division of 'n' by 'm'.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The dividend in the modulo operation.", false),
  new BuiltinFunctionParameter(parent, context, "m", TypeKind.Decimal, false, "The divisor in the modulo operation.", false),
                                },
                                15021, @"<code>Mod(10, 3) = 1<br/>Mod(4, 3.5) = 0.5</code>")
));

                        // Registers Power with a Decimal base n, a Decimal exponent m and a
                        // Decimal result, with flags equal to Mod's on both sides. The return kind
                        // is written twice: as the string "TypeKind.Decimal" for the descriptor
                        // and as the enum member for the factory. The compiler checks only the
                        // enum member, so a misspelled string would still compile. Both must
                        // change together if the result type ever changes.
                        functions.Add(new BuiltinFunctionDescriptor("Power", "Math", false, false, false, true, true, true,
                          "Returns 'n' raised to the power of 'm'.",
                          "<code>Power(100, 2) = 10000<br/>Power(-10.89, 2.3) = 0<br/>Power(-10.89, -5) = -6.52920946044017E-06</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The base value.", "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("m", "The exponent value.", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Math", "Power", "Returns 'n' raised to the power of 'm'.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The base value.", false),
  new BuiltinFunctionParameter(parent, context, "m", TypeKind.Decimal, false, "The exponent value.", false),
                                },
                                15021, @"<code>Power(100, 2) = 10000<br/>Power(-10.89, 2.3) = 0<br/>Power(-10.89, -5) = -6.52920946044017E-06</code>")
));

                        // Registers Round with a required Decimal n and an Integer
                        // fractionalDigits. In both the descriptor and the factory,
                        // fractionalDigits has its last constructor flag set to true, the only
                        // Math parameter with that flag, and its description gives a default of 0.
                        // The flags read true, true, false, true, true, true on both sides. The
                        // long description and example, which set rounding in logic against
                        // rounding in database aggregates, are copied word for word into both
                        // calls, so changing the help text means changing both copies.
                        functions.Add(new BuiltinFunctionDescriptor("Round", "Math", true, true, false, true, true, true,
                          "Returns the Decimal number 'n' rounded to a specific number of 'fractional digits'.<br/>The round method applied depends on where the function is used:<br/>- In <b>expressions in client-side and server-side logic</b>, applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).<br/>- In aggregates that query <b>SQL Server or Oracle databases</b>, applies the method round half away from 0 (rounds to the nearest integer, 0.5 rounds the number further away from 0).<br/>- In aggregates that query <b>MySQL or iDB2 databases</b>, applies the method round half up (rounds to the nearest integer, 0.5 rounds up).",
                          "When used in expressions in client-side and server-side logic:<br/><code>Round(-10.89) = -11<br/>Round(-5.5) = -6<br/>Round(9.3) = 9<br/>Round(2.5) = 2<br/>Round(3.5) = 4<br/>Round(9.123456789, 5) = 9.12346</code><br/><br/>When used in aggregates that query SQL Server or Oracle database:<br/><code>Round(-10.89) = -11<br/>Round(-5.5) = -6<br/>Round(9.3) = 9<br/>Round(2.5) = 3<br/>Round(3.5) = 4</code><br/><br/>When used in aggregates that query iDB2 database:<br/><code>Round(-10.89) = -11<br/>Round(-5.5) = -5<br/>Round(9.3) = 9<br/>Round(2.5) = 3<br/>Round(3.5) = 4</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The Decimal number to round", "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("fractionalDigits", "Use it to specify the number of fractional digits that n has to be rounded to. The default value is 0. Note: In aggregates this parameter is not specified.", "TypeKind.Integer", true),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Math", "Round", "Returns the Decimal number 'n' rounded to a specific number of 'fractional digits'.<br/>The round method applied depends on where the function is used:<br/>- In <b>expressions in client-side and server-side logic</b>, applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).<br/>- In aggregates that query <b>SQL Server or Oracle databases</b>, applies the method round half away from 0 (rounds to the nearest integer, 0.5 rounds the number further away from 0).<br/>- In aggregates that query <b>MySQL or iDB2 databases</b>, applies the method round half up (rounds to the nearest integer, 0.5 rounds up).", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The Decimal number to round", false),
  new BuiltinFunctionParameter(parent, context, "fractionalDigits", TypeKind.Integer, false, "Use it to specify the number of fractional digits that n has to be rounded to. The default value is 0. Note: In aggregates this parameter is not specified.", true),
                                },
                                15021, @"When used in expressions in client-side and server-side logic:<br/><code>Round(-10.89) = -11<br/>Round(-5.5) = -6<br/>Round(9.3) = 9<br/>Round(2.5) = 2<br/>Round(3.5) = 4<br/>Round(9.123456789, 5) = 9.12346</code><br/><br/>When used in aggregates that query SQL Server or Oracle database:<br/><code>Round(-10.89) = -11<br/>Round(-5.5) = -6<br/>Round(9.3) = 9<br/>Round(2.5) = 3<br/>Round(3.5) = 4</code><br/><br/>When used in aggregates that query iDB2 database:<br/><code>Round(-10.89) = -11<br/>Round(-5.5) = -5<br/>Round(9.3) = 9<br/>Round(2.5) = 3<br/>Round(3.5) = 4</code>")
));

                        // Registers Sqrt with one Decimal n and a Decimal result. Its flag
                        // pattern, true, false, false, true, true, true, is used again only by
                        // CurrDate, CurrDateTime and CurrTime, and here the descriptor and the
                        // factory agree on it. The computed value in the example is display text
                        // only; nothing in this constructor evaluates or checks it.
                        functions.Add(new BuiltinFunctionDescriptor("Sqrt", "Math", true, false, false, true, true, true,
                          "Returns the square root of the Decimal number 'n'.",
                          "<code>Sqrt(2.3) = 1.51657508881031</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The number to calculate the square root from.", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Math", "Sqrt", "Returns the square root of the Decimal number 'n'.", (RuntimeKind)(-1), true, false, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The number to calculate the square root from.", false),
                                },
                                15021, @"<code>Sqrt(2.3) = 1.51657508881031</code>")
));

                        // Registers Trunc with one Decimal n and a Decimal result. As with Abs,
                        // the descriptor sets all six flags and the factory passes false third.
                        // The same true-in-descriptor, false-in-factory difference in the third
                        // slot appears in every entry whose descriptor flags are all true, across
                        // Math, Text, Date and Time and Data Conversion. Copying one entry's flag
                        // line to make another therefore gives two different patterns, not one.
                        functions.Add(new BuiltinFunctionDescriptor("Trunc", "Math", true, true, true, true, true, true,
                          "Returns the Decimal number 'n' truncated to integer removing the decimal part of 'n'.",
                          "<code>Trunc(-10.89) = -10<br/>Trunc(7.51) = 7</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The number to truncate.", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Math", "Trunc", "Returns the Decimal number 'n' truncated to integer removing the decimal part of 'n'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The number to truncate.", false),
                                },
                                15021, @"<code>Trunc(-10.89) = -10<br/>Trunc(7.51) = 7</code>")
));

                        // Registers Max, the first Numeric entry. Numeric entries pass 15023 where
                        // Math entries pass 15021. Both parameters, n and m, are Decimal, and both
                        // descriptor and factory give them null as their description, while every
                        // Math parameter has text. So a parameter description from this catalogue
                        // can be null, and code that shows it has to allow for that. The flags are
                        // false, false, false, true, true, true on both sides.
                        functions.Add(new BuiltinFunctionDescriptor("Max", "Numeric", false, false, false, true, true, true,
                          "Returns the largest number of 'n' and 'm'.",
                          "<code>Max(-10.89, -2.3) = -2.3<br/>Max(10.89, 2.3) = 10.89</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", null, "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("m", null, "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Numeric", "Max", "Returns the largest number of 'n' and 'm'.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, null, false),
  new BuiltinFunctionParameter(parent, context, "m", TypeKind.Decimal, false, null, false),
                                },
                                15023, @"<code>Max(-10.89, -2.3) = -2.3<br/>Max(10.89, 2.3) = 10.89</code>")
));

                        // Registers Min with the same structure as Max: two Decimal parameters
                        // with null descriptions, a Decimal result, the flags false, false, false,
                        // true, true, true on both sides, and 15023. The two entries differ only
                        // in name, description and example text, so a structural change made to
                        // one of them is not carried to the other unless it is repeated there by
                        // hand.
                        functions.Add(new BuiltinFunctionDescriptor("Min", "Numeric", false, false, false, true, true, true,
                          "Returns the smallest number of 'n' and 'm'.",
                          "<code>Min(-10.89, -2.3) = -10.89<br/>Min(10.89, 2.3) = 2.3</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", null, "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("m", null, "TypeKind.Decimal", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Numeric", "Min", "Returns the smallest number of 'n' and 'm'.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, null, false),
  new BuiltinFunctionParameter(parent, context, "m", TypeKind.Decimal, false, null, false),
                                },
                                15023, @"<code>Min(-10.89, -2.3) = -10.89<br/>Min(10.89, 2.3) = 2.3</code>")
));

                        // Registers Sign with one Decimal n but an Integer result. So the return
                        // string and the enum both name Integer while the parameter names Decimal,
                        // and a change to either type must be made in both the descriptor and the
                        // factory array. It is the last Numeric entry, and it shares Max's flags
                        // and 15023.
                        functions.Add(new BuiltinFunctionDescriptor("Sign", "Numeric", false, false, false, true, true, true,
                          "Returns -1 if 'n' is negative; 1 if 'n' is positive; 0 if 'n' is 0.",
                          "<code>Sign(-10.89) = -1<br/>Sign(2.3) = 1<br/>Sign(0.0) = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("n", "The number from which to calculate the sign value.", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Numeric", "Sign", "Returns -1 if 'n' is negative; 1 if 'n' is positive; 0 if 'n' is 0.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Decimal, false, "The number from which to calculate the sign value.", false),
                                },
                                15023, @"<code>Sign(-10.89) = -1<br/>Sign(2.3) = 1<br/>Sign(0.0) = 0</code>")
));

                        // Registers Chr, the first of the sixteen Text entries, all of which pass
                        // 15024. Its single parameter c is Integer and its result is Text. The
                        // descriptor example escapes its inner quotes as a backslash and a quote
                        // in a regular literal, while the factory doubles them in a verbatim
                        // literal. Both give the same characters, and any quote added to the
                        // example later must be escaped in each of these two ways.
                        functions.Add(new BuiltinFunctionDescriptor("Chr", "Text", false, false, false, true, true, true,
                          "Returns a single-character string corresponding to the 'c' character code.",
                          "<code>Chr(88) = \"X\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("c", "The ASCII code value to be converted to a character.", "TypeKind.Integer", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Chr", "Returns a single-character string corresponding to the 'c' character code.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "c", TypeKind.Integer, false, "The ASCII code value to be converted to a character.", false),
                                },
                                15024, @"<code>Chr(88) = ""X""</code>")
));

                        // Registers Concat with two required Text parameters, t1 and t2, and a
                        // Text result. The descriptor sets all six flags, and the factory uses
                        // true, true, false, true, true, true. The example includes an
                        // empty-string call, written as backslash-quote pairs in the descriptor
                        // and as four quotes in the verbatim factory literal. Both mean a pair of
                        // quote characters with nothing between them, so the help text reads the
                        // same either way.
                        functions.Add(new BuiltinFunctionDescriptor("Concat", "Text", true, true, true, true, true, true,
                          "Returns the concatenation of two Texts: 't1' and 't2'.",
                          "<code>Concat(\"First string\", \"last string\") = \"First stringlast string\"<br/>Concat(\"\", \"\") = \"\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t1", "The first string.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("t2", "The string that will be appended to the first string in the output.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Concat", "Returns the concatenation of two Texts: 't1' and 't2'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t1", TypeKind.Text, false, "The first string.", false),
  new BuiltinFunctionParameter(parent, context, "t2", TypeKind.Text, false, "The string that will be appended to the first string in the output.", false),
                                },
                                15024, @"<code>Concat(""First string"", ""last string"") = ""First stringlast string""<br/>Concat("""", """") = """"</code>")
));

                        // Registers EncodeHtml with one Text parameter named text and a Text
                        // result. Its flags, false, false, false, false, true, true on both sides,
                        // are shared by EncodeUrl, while EncodeJavaScript also clears the last one
                        // and EncodeSql clears all six. The example is written with HTML entities
                        // such as &lt; and &amp;lt;, so when the help is shown as HTML it displays
                        // the encoded output literally. Removing one level of entity escaping
                        // would change what the example shows.
                        functions.Add(new BuiltinFunctionDescriptor("EncodeHtml", "Text", false, false, false, false, true, true,
                          "Replaces special characters in a string so that you can use it in HTML literals. Use this function when using unescaped expressions that contain content provided by end-users.<br/><br/>Warning: Since this function only encodes strings that will be used in HTML literals, it does not protect you from cross-site scripting (XSS) or JavaScript injection vulnerabilities on its own. <b>Do not</b> use this function to encode text that might get executed as JavaScript code, only to encode HTML literals.",
                          "<code>EncodeHtml(\"&lt;&gt;\") = \"&amp;lt;&amp;gt;\"<br/>EncodeHtml(\"another ' test\") = \"another &amp;#39; test\"<br/>EncodeHtml(\"another \"\" test\") = \"another &amp;quot; test\"<br/>EncodeHtml(\"Hello\" + NewLine() + \"World!\") = \"Hello&lt;br/&gt;World!\"<br/><br/>// Usage in an Expression with Escape Content = No:<br/>Value = \"&lt;dl&gt;&lt;dt&gt;\" + EncodeHtml(ArticleTitle) + \"&lt;/dt&gt;&lt;dd&gt;\" + EncodeHtml(ArticleDescription) + \"&lt;/dd&gt;&lt;/dl&gt;\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("text", "The Text to be encoded.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "EncodeHtml", "Replaces special characters in a string so that you can use it in HTML literals. Use this function when using unescaped expressions that contain content provided by end-users.<br/><br/>Warning: Since this function only encodes strings that will be used in HTML literals, it does not protect you from cross-site scripting (XSS) or JavaScript injection vulnerabilities on its own. <b>Do not</b> use this function to encode text that might get executed as JavaScript code, only to encode HTML literals.", (RuntimeKind)(-1), false, false, false, false, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "text", TypeKind.Text, false, "The Text to be encoded.", false),
                                },
                                15024, @"<code>EncodeHtml(""&lt;&gt;"") = ""&amp;lt;&amp;gt;""<br/>EncodeHtml(""another ' test"") = ""another &amp;#39; test""<br/>EncodeHtml(""another """" test"") = ""another &amp;quot; test""<br/>EncodeHtml(""Hello"" + NewLine() + ""World!"") = ""Hello&lt;br/&gt;World!""<br/><br/>// Usage in an Expression with Escape Content = No:<br/>Value = ""&lt;dl&gt;&lt;dt&gt;"" + EncodeHtml(ArticleTitle) + ""&lt;/dt&gt;&lt;dd&gt;"" + EncodeHtml(ArticleDescription) + ""&lt;/dd&gt;&lt;/dl&gt;""</code>")
));

                        // Registers EncodeJavaScript with one Text parameter and a Text result,
                        // with flags false, false, false, false, true, false on both sides. The
                        // example has backslash sequences: the descriptor writes a doubled
                        // backslash before x27 in a regular literal, and the factory writes a
                        // single backslash in a verbatim literal, so both store a backslash
                        // followed by x27 and not an apostrophe. Turning the factory literal into
                        // a regular string without doubling those backslashes would make C# read
                        // them as character escapes.
                        functions.Add(new BuiltinFunctionDescriptor("EncodeJavaScript", "Text", false, false, false, false, true, false,
                          "Replaces special characters in a string so that you can use it in JavaScript literals. Use this function when using unescaped expressions that contain content provided by end-users.<br/><br/>Warning: Since this function only encodes strings that will be used in JavaScript literals, it does not protect you from cross-site scripting (XSS) or JavaScript injection vulnerabilities on its own. <b>Do not</b> use this function to encode text that might get executed as JavaScript code, only to encode JavaScript literals.",
                          "<code>EncodeJavaScript(\"another ' test\") = \"another \\x27 test\"<br/>EncodeJavaScript(\"&lt;&gt;\") = \"\\x3c\\x3e\"<br/><br/>// Usage: Defining the Script property of the RunJavaScript action from HTTPRequest Handler.<br/>// 'Title' contains user entered content.<br/>Script = \"ChangeContainerContent('\" + ModalTitle.Id + \"', '\" + EncodeJavaScript(Title) + \"');\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("text", "The Text to be encoded.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "EncodeJavaScript", "Replaces special characters in a string so that you can use it in JavaScript literals. Use this function when using unescaped expressions that contain content provided by end-users.<br/><br/>Warning: Since this function only encodes strings that will be used in JavaScript literals, it does not protect you from cross-site scripting (XSS) or JavaScript injection vulnerabilities on its own. <b>Do not</b> use this function to encode text that might get executed as JavaScript code, only to encode JavaScript literals.", (RuntimeKind)(-1), false, false, false, false, true, false, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "text", TypeKind.Text, false, "The Text to be encoded.", false),
                                },
                                15024, @"<code>EncodeJavaScript(""another ' test"") = ""another \x27 test""<br/>EncodeJavaScript(""&lt;&gt;"") = ""\x3c\x3e""<br/><br/>// Usage: Defining the Script property of the RunJavaScript action from HTTPRequest Handler.<br/>// 'Title' contains user entered content.<br/>Script = ""ChangeContainerContent('"" + ModalTitle.Id + ""', '"" + EncodeJavaScript(Title) + ""');""</code>")
));

                        // Registers EncodeSql with one Text parameter and a Text result. It is the
                        // only Text entry with all six flags false, and descriptor and factory
                        // agree on that. Its example holds a SQL statement and an If expression.
                        // Single quotes need no escaping in either C# literal form, but the double
                        // quotes appear as backslash escapes in the descriptor and as doubled
                        // quotes in the verbatim factory copy, and both forms must be kept when
                        // editing.
                        functions.Add(new BuiltinFunctionDescriptor("EncodeSql", "Text", false, false, false, false, false, false,
                          "Replaces special characters in a string literal so that you can use it in a SQL statement. Use this function when the Expand Inline property of a Query Parameter is enabled to escape content provided by end-users.<br/><br/>Warning: Since this function only encodes string literals, it does not protect you from SQL injection vulnerabilities on its own. <b>Do not</b> use this function to encode text that might get executed as part of the SQL statement. Check the BridaNia Best Practices documentation for more information on building dynamic SQL statements the right way.",
                          "<code>EncodeSql(\"another ' test\") = \"another '' test\"<br/><br/>// Usage in SQL element:<br/>Statement = SELECT {Users}.[Username], {Users}.[Firstname], {Users}.[Lastname] FROM {Users} WHERE {Users}.[IsActive] = 1 @extraFilters<br/><br/>// ... where the extraFilters query parameter would encode the literal provided by the user:<br/>extraFilters = If(lastnameFilter &lt;&gt; \"\", \"AND [Users].{Lastname} like '%\" + EncodeSql(lastnameFilter) + \"%'\", \"\")</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("text", "The Text to be encoded.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "EncodeSql", "Replaces special characters in a string literal so that you can use it in a SQL statement. Use this function when the Expand Inline property of a Query Parameter is enabled to escape content provided by end-users.<br/><br/>Warning: Since this function only encodes string literals, it does not protect you from SQL injection vulnerabilities on its own. <b>Do not</b> use this function to encode text that might get executed as part of the SQL statement. Check the BridaNia Best Practices documentation for more information on building dynamic SQL statements the right way.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "text", TypeKind.Text, false, "The Text to be encoded.", false),
                                },
                                15024, @"<code>EncodeSql(""another ' test"") = ""another '' test""<br/><br/>// Usage in SQL element:<br/>Statement = SELECT {Users}.[Username], {Users}.[Firstname], {Users}.[Lastname] FROM {Users} WHERE {Users}.[IsActive] = 1 @extraFilters<br/><br/>// ... where the extraFilters query parameter would encode the literal provided by the user:<br/>extraFilters = If(lastnameFilter &lt;&gt; """", ""AND [Users].{Lastname} like '%"" + EncodeSql(lastnameFilter) + ""%'"", """")</code>")
));

                        // Registers EncodeUrl with one Text parameter and a Text result, with
                        // flags matching EncodeHtml on both sides. The example writes the
                        // ampersand as &amp; so that it survives HTML rendering of the help. Apart
                        // from the quote escaping, the descriptor and factory literals are the
                        // same character for character, so a change in one can be copied to the
                        // other by changing only how the quotes are escaped.
                        functions.Add(new BuiltinFunctionDescriptor("EncodeUrl", "Text", false, false, false, false, true, true,
                          "Replaces all non-alphanumeric characters in a string, i.e. characters outside of the [0-9a-zA-Z] range, so that you can safely use it in URL parameter values. Use this function to build URLs in your application that may contain content provided by end-users, e.g. when dynamically building URLs to an external site.",
                          "<code>EncodeUrl(\" test\") = \"+test\"<br/>EncodeUrl(\"another ' test\") = \"another+%27+test\"<br/>EncodeUrl(\"&lt;&gt;\") = \"%3c%3e\"<br/>EncodeUrl(\"1+2\") = \"1%2b2\"<br/>EncodeUrl(\"Company A&amp;A\") = \"Company+A%26A\"<br/><br/>// Usage when building an external URL:<br/>ExternalUrl = \"http://www.example.com/?company=\" + EncodeUrl(CompanyName)</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("text", "The Text to be encoded.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "EncodeUrl", "Replaces all non-alphanumeric characters in a string, i.e. characters outside of the [0-9a-zA-Z] range, so that you can safely use it in URL parameter values. Use this function to build URLs in your application that may contain content provided by end-users, e.g. when dynamically building URLs to an external site.", (RuntimeKind)(-1), false, false, false, false, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "text", TypeKind.Text, false, "The Text to be encoded.", false),
                                },
                                15024, @"<code>EncodeUrl("" test"") = ""+test""<br/>EncodeUrl(""another ' test"") = ""another+%27+test""<br/>EncodeUrl(""&lt;&gt;"") = ""%3c%3e""<br/>EncodeUrl(""1+2"") = ""1%2b2""<br/>EncodeUrl(""Company A&amp;A"") = ""Company+A%26A""<br/><br/>// Usage when building an external URL:<br/>ExternalUrl = ""http://www.example.com/?company="" + EncodeUrl(CompanyName)</code>")
));

                        // Registers Index with five parameters: required Text t and search, then
                        // Integer startIndex, Boolean searchFromEnd and Boolean ignoreCase. Each
                        // of the last three has its final constructor flag set to true in both
                        // copies, and each description gives a default. The flagged parameters
                        // come after all the required ones, the same layout Round uses. The result
                        // is Integer, and the flags read true, true, false, true, true, true on
                        // both sides. The two arrays must list the parameters in the same order.
                        functions.Add(new BuiltinFunctionDescriptor("Index", "Text", true, true, false, true, true, true,
                          "Returns the zero-based position in Text 't' where 'search' Text can be found. Returns -1 if 'search' is not found or if 'search' is empty.",
                          "<code>Index(\"First string\", \"F\") = 0<br/>Index(\"First string\", \"st\") = 3<br/>Index(\"First string\", \"xx\") = -1<br/>Index(\"First string\", \"F\", startIndex: 5) = -1<br/>Index(\"First string\", \"st\", startIndex: 5) = 6<br/>Index(\"First string\", \"xx\", startIndex: 5) = -1<br/>Index(\"First string\", \"F\", searchFromEnd: True) = 0<br/>Index(\"First string\", \"st\", searchFromEnd: True) = 6<br/>Index(\"First string\", \"xx\", searchFromEnd: True) = -1<br/>Index(\"First string\", \"f\") = -1<br/>Index(\"First string\", \"f\", ignoreCase: True) = 0<br/>Index(\"\", \"xx\") = -1<br/>Index(\"First string\", \"\") = -1<br/>Index(\"\", \"\") = -1</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text where the search Text can be found.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("search", "The Text string to be found.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("startIndex", "Indicates the (zero-based) index where the search starts. In case of searching from the end to the start, a startIndex different from 0 (zero) indicates the end of the text. The default value is 0 (zero). When used in Aggregates this parameter is not present.", "TypeKind.Integer", true),
  new BuiltinFunctionParameterDescriptor("searchFromEnd", "Indicates the direction of the search. In case of searching from the end to the start, a startIndex different from 0 (zero) indicates the end of the text. The default value is False. When used in Aggregates this parameter is not present.", "TypeKind.Boolean", true),
  new BuiltinFunctionParameterDescriptor("ignoreCase", "Set True to treat lowercase and uppercase characters as equal, ignoring the casing of the Text inputs 't' and 'search'. The default value is False. When used in Aggregates this parameter is not present.", "TypeKind.Boolean", true),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Index", "Returns the zero-based position in Text 't' where 'search' Text can be found. Returns -1 if 'search' is not found or if 'search' is empty.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text where the search Text can be found.", false),
  new BuiltinFunctionParameter(parent, context, "search", TypeKind.Text, false, "The Text string to be found.", false),
  new BuiltinFunctionParameter(parent, context, "startIndex", TypeKind.Integer, false, "Indicates the (zero-based) index where the search starts. In case of searching from the end to the start, a startIndex different from 0 (zero) indicates the end of the text. The default value is 0 (zero). When used in Aggregates this parameter is not present.", true),
  new BuiltinFunctionParameter(parent, context, "searchFromEnd", TypeKind.Boolean, false, "Indicates the direction of the search. In case of searching from the end to the start, a startIndex different from 0 (zero) indicates the end of the text. The default value is False. When used in Aggregates this parameter is not present.", true),
  new BuiltinFunctionParameter(parent, context, "ignoreCase", TypeKind.Boolean, false, "Set True to treat lowercase and uppercase characters as equal, ignoring the casing of the Text inputs 't' and 'search'. The default value is False. When used in Aggregates this parameter is not present.", true),
                                },
                                15024, @"<code>Index(""First string"", ""F"") = 0<br/>Index(""First string"", ""st"") = 3<br/>Index(""First string"", ""xx"") = -1<br/>Index(""First string"", ""F"", startIndex: 5) = -1<br/>Index(""First string"", ""st"", startIndex: 5) = 6<br/>Index(""First string"", ""xx"", startIndex: 5) = -1<br/>Index(""First string"", ""F"", searchFromEnd: True) = 0<br/>Index(""First string"", ""st"", searchFromEnd: True) = 6<br/>Index(""First string"", ""xx"", searchFromEnd: True) = -1<br/>Index(""First string"", ""f"") = -1<br/>Index(""First string"", ""f"", ignoreCase: True) = 0<br/>Index("""", ""xx"") = -1<br/>Index(""First string"", """") = -1<br/>Index("""", """") = -1</code>")
));

                        // Registers Length with one Text t and an Integer result. The descriptor
                        // sets all six flags and the factory passes false third. Its example
                        // covers the empty-string case, once with escaped quotes in the regular
                        // literal and once with doubled quotes in the verbatim literal. It is the
                        // only Text entry here that takes Text and returns Integer with a single
                        // parameter.
                        functions.Add(new BuiltinFunctionDescriptor("Length", "Text", true, true, true, true, true, true,
                          "Returns the number of characters in Text 't'.",
                          "<code>Length(\"First string\") = 12<br/>Length(\"\") = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text to calculate the length of.", "TypeKind.Text", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Length", "Returns the number of characters in Text 't'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text to calculate the length of.", false),
                                },
                                15024, @"<code>Length(""First string"") = 12<br/>Length("""") = 0</code>")
));

                        // Registers NewLine with no parameters. The descriptor gets an empty
                        // BuiltinFunctionParameterDescriptor array, not null. The factory uses the
                        // BuiltinFunction overload that takes no parameter array, so the category
                        // number follows the trailing flag directly. That trailing flag, placed
                        // after the TypeKind, is true here, while every earlier entry passes
                        // false. The example is the empty string in both copies.
                        functions.Add(new BuiltinFunctionDescriptor("NewLine", "Text", false, false, false, true, true, true,
                          "Returns a string containing the New Line (Return) character.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "NewLine", "Returns a string containing the New Line (Return) character.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, true,
                                15024, @"")
));

                        // Registers Replace with three required Text parameters, t, search and
                        // replace, in that order, and a Text result. The descriptor sets all six
                        // flags, and the factory's third is false. The descriptor array and the
                        // factory array are separate literals, so each parameter's position must
                        // match in both. Swapping search and replace in only one array would leave
                        // the descriptor and the built function describing different argument
                        // orders.
                        functions.Add(new BuiltinFunctionDescriptor("Replace", "Text", true, true, true, true, true, true,
                          "Returns Text 't' after replacing all Text occurrences of 'search' with 'replace'.",
                          "<code>Replace(\"First string\", \"xx\", \"\") = \"First string\"<br/>Replace(\"First string\", \"First\", \"Second\") = \"Second string\"<br/>Replace(\"First string\", \"First\", \"\") = \" string\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text where the search and replace operation is performed.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("search", "The Text to be replaced.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("replace", "The Text that replaces the search Text.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Replace", "Returns Text 't' after replacing all Text occurrences of 'search' with 'replace'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text where the search and replace operation is performed.", false),
  new BuiltinFunctionParameter(parent, context, "search", TypeKind.Text, false, "The Text to be replaced.", false),
  new BuiltinFunctionParameter(parent, context, "replace", TypeKind.Text, false, "The Text that replaces the search Text.", false),
                                },
                                15024, @"<code>Replace(""First string"", ""xx"", """") = ""First string""<br/>Replace(""First string"", ""First"", ""Second"") = ""Second string""<br/>Replace(""First string"", ""First"", """") = "" string""</code>")
));

                        // Registers Substr with Text t followed by Integer start and Integer
                        // length, returning Text. None of the three has its final flag set, so all
                        // are declared like the other required parameters. The example calls
                        // Length inside the help text. That call is display text only; this entry
                        // does not parse it, and it creates no link to the Length entry.
                        functions.Add(new BuiltinFunctionDescriptor("Substr", "Text", true, true, true, true, true, true,
                          "Returns a sub-string of 't' beginning at 'start' zero-based position and with 'length' characters.",
                          "<code>Substr(\"First string\", 2, 4) = \"rst \"<br/>Substr(\"First string\", 0, 100) = \"First string\"<br/>Substr(\"First string\", 11, 3) = \"g\"<br/>Substr(\"First string\", Length(\"First string\"), 0) = \"\"<br/>Substr(\"First string\", 2, 0) = \"\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text where the operation is performed.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("start", "The zero-based position to start the Text extraction from.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("length", "The number of characters to include in the output Text.", "TypeKind.Integer", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Substr", "Returns a sub-string of 't' beginning at 'start' zero-based position and with 'length' characters.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text where the operation is performed.", false),
  new BuiltinFunctionParameter(parent, context, "start", TypeKind.Integer, false, "The zero-based position to start the Text extraction from.", false),
  new BuiltinFunctionParameter(parent, context, "length", TypeKind.Integer, false, "The number of characters to include in the output Text.", false),
                                },
                                15024, @"<code>Substr(""First string"", 2, 4) = ""rst ""<br/>Substr(""First string"", 0, 100) = ""First string""<br/>Substr(""First string"", 11, 3) = ""g""<br/>Substr(""First string"", Length(""First string""), 0) = """"<br/>Substr(""First string"", 2, 0) = """"</code>")
));

                        // Registers ToLower with one Text t and a Text result. The parameter's
                        // description string is repeated in the descriptor and the factory, so a
                        // wording change has to be made twice to keep them equal. The flags follow
                        // the same pattern as Length: all six set in the descriptor, the third
                        // false in the factory.
                        functions.Add(new BuiltinFunctionDescriptor("ToLower", "Text", true, true, true, true, true, true,
                          "Converts Text 't' to the equivalent lowercase text.",
                          "<code>ToLower(\"First string\") = \"first string\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "Thet Text to transform into lowercase.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "ToLower", "Converts Text 't' to the equivalent lowercase text.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "Thet Text to transform into lowercase.", false),
                                },
                                15024, @"<code>ToLower(""First string"") = ""first string""</code>")
));

                        // Registers ToUpper, the mirror of ToLower: one Text t, a Text result,
                        // 15024, and the all-true descriptor against the third-false factory
                        // flags. The two entries differ only in name, descriptions and example, so
                        // any structural change made to one is not carried to the other unless it
                        // is written there too.
                        functions.Add(new BuiltinFunctionDescriptor("ToUpper", "Text", true, true, true, true, true, true,
                          "Converts Text 't' to the equivalent uppercase text.",
                          "<code>ToUpper(\"First string\") = \"FIRST STRING\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text to transform into uppercase.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "ToUpper", "Converts Text 't' to the equivalent uppercase text.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text to transform into uppercase.", false),
                                },
                                15024, @"<code>ToUpper(""First string"") = ""FIRST STRING""</code>")
));

                        // Registers Trim, which TrimEnd and TrimStart follow with the same
                        // structure: one Text t, a Text result, 15024, and the all-true descriptor
                        // against the third-false factory flags. The examples have leading and
                        // trailing spaces inside quoted strings. Both literal forms keep those
                        // spaces exactly, so whitespace inside these example literals matters and
                        // must not be trimmed when editing.
                        functions.Add(new BuiltinFunctionDescriptor("Trim", "Text", true, true, true, true, true, true,
                          "Removes all leading and trailing space characters (' ') from Text 't'.",
                          "<code>Trim(\" First string \") = \"First string\"<br/>Trim(\"First string \") = \"First string\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text to trim.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "Trim", "Removes all leading and trailing space characters (' ') from Text 't'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text to trim.", false),
                                },
                                15024, @"<code>Trim("" First string "") = ""First string""<br/>Trim(""First string "") = ""First string""</code>")
));

                        // Registers TrimEnd with one Text t and a Text result, in the same form as
                        // Trim. Its example literals differ from Trim's only in which surrounding
                        // spaces remain after the call. The same spacing must be kept in the
                        // descriptor copy and the factory copy so the two help views agree.
                        functions.Add(new BuiltinFunctionDescriptor("TrimEnd", "Text", true, true, true, true, true, true,
                          "Removes all trailing space characters (' ') from Text 't'.",
                          "<code>TrimEnd(\" First string \") = \" First string\"<br/>TrimEnd(\"First string \") = \"First string\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text to remove trailing space characters from.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "TrimEnd", "Removes all trailing space characters (' ') from Text 't'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text to remove trailing space characters from.", false),
                                },
                                15024, @"<code>TrimEnd("" First string "") = "" First string""<br/>TrimEnd(""First string "") = ""First string""</code>")
));

                        // Registers TrimStart, the last of the three trim entries and the last
                        // Text entry. Like the others it takes one Text t, returns Text and passes
                        // 15024. As in TrimEnd, the example strings depend on exact leading and
                        // trailing spaces, which have to match between the regular and verbatim
                        // copies.
                        functions.Add(new BuiltinFunctionDescriptor("TrimStart", "Text", true, true, true, true, true, true,
                          "Removes all leading space characters (' ') from Text 't'.",
                          "<code>TrimStart(\" First string \") = \"First string \"<br/>TrimStart(\"First string \") = \"First string \"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The Text to remove leading space characters from.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Text", "TrimStart", "Removes all leading space characters (' ') from Text 't'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The Text to remove leading space characters from.", false),
                                },
                                15024, @"<code>TrimStart("" First string "") = ""First string ""<br/>TrimStart(""First string "") = ""First string ""</code>")
));

                        // Registers AddDays, the first of twenty-four Date and Time entries, all
                        // of which pass 15019. It takes DateTime dt and Integer n and returns
                        // DateTime. The six Add entries have the same structure and differ only in
                        // name, in n's description and in help text. A structural change, such as
                        // adding a parameter, must be repeated in each of them and in both arrays
                        // of each.
                        functions.Add(new BuiltinFunctionDescriptor("AddDays", "Date and Time", true, true, true, true, true, true,
                          "Adds 'n' days to 'dt' and returns a valid Date Time.",
                          "<code>AddDays(#2015-09-14#, 15) = #2015-09-29 00:00:00#<br/>AddDays(#2015-12-31#, 1) = #2016-01-01 00:00:00#<br/>AddDays(#2015-02-28#, 1) = #2015-03-01 00:00:00#<br/>AddDays(#2016-02-28#, 1) = #2016-02-29 00:00:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to add days to.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("n", "The number of days to add.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "AddDays", "Adds 'n' days to 'dt' and returns a valid Date Time.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add days to.", false),
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Integer, false, "The number of days to add.", false),
                                },
                                15019, @"<code>AddDays(#2015-09-14#, 15) = #2015-09-29 00:00:00#<br/>AddDays(#2015-12-31#, 1) = #2016-01-01 00:00:00#<br/>AddDays(#2015-02-28#, 1) = #2015-03-01 00:00:00#<br/>AddDays(#2016-02-28#, 1) = #2016-02-29 00:00:00#</code>")
));

                        // Registers AddHours with DateTime dt and Integer n and a DateTime result,
                        // with the same names and kinds as AddDays. The example literals use '#'
                        // as a delimiter. It is an ordinary character in C# strings and needs no
                        // escaping in the regular or verbatim copy, so the two example strings are
                        // identical here.
                        functions.Add(new BuiltinFunctionDescriptor("AddHours", "Date and Time", true, true, true, true, true, true,
                          "Adds 'n' hours to 'dt' and returns a valid Date Time.",
                          "<code>AddHours(#1982-05-21 22:20:30#, 1) = #1982-05-21 23:20:30#<br/>AddHours(#2001-10-12 23:20:00#, 5) = #2001-10-13 04:20:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to add hours to.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("n", "The number of hours do add.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "AddHours", "Adds 'n' hours to 'dt' and returns a valid Date Time.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add hours to.", false),
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Integer, false, "The number of hours do add.", false),
                                },
                                15019, @"<code>AddHours(#1982-05-21 22:20:30#, 1) = #1982-05-21 23:20:30#<br/>AddHours(#2001-10-12 23:20:00#, 5) = #2001-10-13 04:20:00#</code>")
));

                        // Registers AddMinutes, with the same dt, n and DateTime structure as the
                        // other Add entries and the same all-true descriptor against the
                        // third-false factory flags. Only the name, the description of n and the
                        // help text mark it as minutes. No unit value appears anywhere in the code
                        // of this entry.
                        functions.Add(new BuiltinFunctionDescriptor("AddMinutes", "Date and Time", true, true, true, true, true, true,
                          "Adds 'n' minutes to 'dt' and returns a valid Date Time.",
                          "<code>AddMinutes(#1982-05-21 22:20:30#, 1) = #1982-05-21 22:21:30#<br/>AddMinutes(#2001-10-12 23:55:00#, 5) = #2001-10-13 00:00:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to add minutes to.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("n", "The number of minutes to add.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "AddMinutes", "Adds 'n' minutes to 'dt' and returns a valid Date Time.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add minutes to.", false),
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Integer, false, "The number of minutes to add.", false),
                                },
                                15019, @"<code>AddMinutes(#1982-05-21 22:20:30#, 1) = #1982-05-21 22:21:30#<br/>AddMinutes(#2001-10-12 23:55:00#, 5) = #2001-10-13 00:00:00#</code>")
));

                        // Registers AddMonths with the dt, n and DateTime structure. Its example
                        // shows some results with a time part and some without. These are display
                        // strings only, and nothing in this entry checks them against each other
                        // or against the declared DateTime return kind.
                        functions.Add(new BuiltinFunctionDescriptor("AddMonths", "Date and Time", true, true, true, true, true, true,
                          "Adds 'n' months to 'dt' and returns a valid Date Time.",
                          "<code>AddMonths(#2001-09-14#, 2) = #2001-11-14 00:00:00#<br/>AddMonths(#2001-12-14#, 2) = #2002-02-14 00:00:00#<br/>AddMonths(#2003-01-31#, 1) = #2003-02-28#<br/>AddMonths(#2004-01-31#, 1) = #2004-02-29#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to add months to.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("n", "The number of months to add.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "AddMonths", "Adds 'n' months to 'dt' and returns a valid Date Time.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add months to.", false),
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Integer, false, "The number of months to add.", false),
                                },
                                15019, @"<code>AddMonths(#2001-09-14#, 2) = #2001-11-14 00:00:00#<br/>AddMonths(#2001-12-14#, 2) = #2002-02-14 00:00:00#<br/>AddMonths(#2003-01-31#, 1) = #2003-02-28#<br/>AddMonths(#2004-01-31#, 1) = #2004-02-29#</code>")
));

                        // Registers AddSeconds with the dt, n and DateTime structure. As with the
                        // other Add entries, the descriptor's return type string
                        // "TypeKind.DateTime" and the factory's TypeKind.DateTime must stay in
                        // step by hand, since only the enum member is checked by the compiler.
                        functions.Add(new BuiltinFunctionDescriptor("AddSeconds", "Date and Time", true, true, true, true, true, true,
                          "Adds 'n' seconds to 'dt' and returns a valid Date Time.",
                          "<code>AddSeconds(#2015-05-21 22:20:30#, 60) = #2015-05-21 22:21:30#<br/>AddSeconds(#2003-10-21 23:59:50#, 11) = #2003-10-22 00:00:01#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to add seconds to.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("n", "The number of seconds to add.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "AddSeconds", "Adds 'n' seconds to 'dt' and returns a valid Date Time.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add seconds to.", false),
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Integer, false, "The number of seconds to add.", false),
                                },
                                15019, @"<code>AddSeconds(#2015-05-21 22:20:30#, 60) = #2015-05-21 22:21:30#<br/>AddSeconds(#2003-10-21 23:59:50#, 11) = #2003-10-22 00:00:01#</code>")
));

                        // Registers AddYears, the last of the six Add entries, with DateTime dt,
                        // Integer n and a DateTime result. Its flags and 15019 match the other
                        // five. Taken together, the six entries are one structure repeated six
                        // times.
                        functions.Add(new BuiltinFunctionDescriptor("AddYears", "Date and Time", true, true, true, true, true, true,
                          "Adds 'n' years to 'dt' and returns a valid Date Time.",
                          "<code>AddYears(#2001-09-14#, 3) = #2004-09-14 00:00:00#<br/>AddYears(#2004-02-29#, 1) = #2005-02-28 00:00:00#<br/>AddYears(#2004-02-29#, 4) = #2008-02-29 00:00:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to add years to.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("n", "The number of years to add.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "AddYears", "Adds 'n' years to 'dt' and returns a valid Date Time.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add years to.", false),
  new BuiltinFunctionParameter(parent, context, "n", TypeKind.Integer, false, "The number of years to add.", false),
                                },
                                15019, @"<code>AddYears(#2001-09-14#, 3) = #2004-09-14 00:00:00#<br/>AddYears(#2004-02-29#, 1) = #2005-02-28 00:00:00#<br/>AddYears(#2004-02-29#, 4) = #2008-02-29 00:00:00#</code>")
));

                        // Registers BuildDateTime with Date d and Time t, returning DateTime. It
                        // is the first entry whose parameters use the Date and Time kinds.
                        // Parameter t has null as its description in both copies, while d has
                        // text, so one function can have help for some parameters and not for
                        // others.
                        functions.Add(new BuiltinFunctionDescriptor("BuildDateTime", "Date and Time", true, true, true, true, true, true,
                          "Returns a Date Time made up of the Date 'd' and Time 't'.",
                          "<code>BuildDateTime(#2015-07-14#, #12:30:34#) = #2015-07-14 12:30:34#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The Date to build the Date Time from.", "TypeKind.Date", false),
  new BuiltinFunctionParameterDescriptor("t", null, "TypeKind.Time", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "BuildDateTime", "Returns a Date Time made up of the Date 'd' and Time 't'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Date, false, "The Date to build the Date Time from.", false),
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Time, false, null, false),
                                },
                                15019, @"<code>BuildDateTime(#2015-07-14#, #12:30:34#) = #2015-07-14 12:30:34#</code>")
));

                        // Registers CurrDate with no parameters, a Date result and the trailing
                        // flag set to true, using the factory overload without a parameter array.
                        // Its flags, true, false, false, true, true, true, are the same on both
                        // sides and match Sqrt's pattern. The example is empty in both copies: a
                        // regular empty literal in the descriptor and a verbatim one in the
                        // factory.
                        functions.Add(new BuiltinFunctionDescriptor("CurrDate", "Date and Time", true, false, false, true, true, true,
                          "In client-side calls, it returns the device date.<br/>In server-side calls, it returns the platform server date.<br/>In query calls, it returns the platform server date.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Date",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "CurrDate", "In client-side calls, it returns the device date.<br/>In server-side calls, it returns the platform server date.<br/>In query calls, it returns the platform server date.", (RuntimeKind)(-1), true, false, false, true, true, true, TypeKind.Date, true,
                                15019, @"")
));

                        // Registers CurrDateTime with no parameters and a DateTime result, and
                        // with the same flags, trailing true flag and factory overload as
                        // CurrDate. Its description spans several HTML lines about device and
                        // server time zones and is repeated in full in the factory call, while its
                        // example is empty in both.
                        functions.Add(new BuiltinFunctionDescriptor("CurrDateTime", "Date and Time", true, false, false, true, true, true,
                          "In client-side calls, it returns the device date and time. It also returns milliseconds.<br/>In server-side calls, it returns the platform server date and time.<br/>In query calls, it returns the platform server date and time.<br/><br/>Date times in the device are converted in the server to the server time zone.<br/>Conversely, date times in the server are converted in the device to the device time zone.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "CurrDateTime", "In client-side calls, it returns the device date and time. It also returns milliseconds.<br/>In server-side calls, it returns the platform server date and time.<br/>In query calls, it returns the platform server date and time.<br/><br/>Date times in the device are converted in the server to the server time zone.<br/>Conversely, date times in the server are converted in the device to the device time zone.", (RuntimeKind)(-1), true, false, false, true, true, true, TypeKind.DateTime, true,
                                15019, @"")
));

                        // Registers CurrTime, the third parameterless current-value entry, with a
                        // Time result. Its flag pattern is equal on both sides, its trailing flag
                        // is true, and its example is empty. Together with CurrDate and
                        // CurrDateTime it is the only Date and Time entry without a parameter
                        // array.
                        functions.Add(new BuiltinFunctionDescriptor("CurrTime", "Date and Time", true, false, false, true, true, true,
                          "In client-side calls, it returns the device time.<br/>In server-side calls, it returns the platform server time.<br/>In query calls, it returns the platform server time.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Time",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "CurrTime", "In client-side calls, it returns the device time.<br/>In server-side calls, it returns the platform server time.<br/>In query calls, it returns the platform server time.", (RuntimeKind)(-1), true, false, false, true, true, true, TypeKind.Time, true,
                                15019, @"")
));

                        // Registers Day with one DateTime dt and an Integer result. Day,
                        // DayOfWeek, Hour, Minute, Month, Second and Year all take a DateTime
                        // named dt, return Integer, pass 15019, and use the all-true descriptor
                        // against the third-false factory flags. Only their names and texts tell
                        // them apart.
                        functions.Add(new BuiltinFunctionDescriptor("Day", "Date and Time", true, true, true, true, true, true,
                          "Returns the day of 'dt'.",
                          "<code>Day(#2015-07-14#) = 14</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to calculate the day from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "Day", "Returns the day of 'dt'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to calculate the day from.", false),
                                },
                                15019, @"<code>Day(#2015-07-14#) = 14</code>")
));

                        // Registers DayOfWeek, with the shape shared by Day. Its description gives
                        // a result range of 0 for Sunday to 6 for Saturday, but this entry
                        // enforces no range: the only type information it gives is the Integer
                        // return kind, written once as a string and once as the enum member.
                        functions.Add(new BuiltinFunctionDescriptor("DayOfWeek", "Date and Time", true, true, true, true, true, true,
                          "Returns the week day of 'dt', ranging from 0 (Sunday) to 6 (Saturday).",
                          "<code>DayOfWeek(#2001-09-14#) = 5</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to calculate the day of the week from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "DayOfWeek", "Returns the week day of 'dt', ranging from 0 (Sunday) to 6 (Saturday).", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to calculate the day of the week from.", false),
                                },
                                15019, @"<code>DayOfWeek(#2001-09-14#) = 5</code>")
));

                        // Registers DiffDays with DateTime dt1 and dt2 and an Integer result. Its
                        // description and example are the longest in this group and are copied in
                        // full into both the descriptor and the factory. The description gives a
                        // maximum of (2^31)-1 days, and the return kind declared for the entry is
                        // Integer, not LongInteger.
                        functions.Add(new BuiltinFunctionDescriptor("DiffDays", "Date and Time", true, true, true, true, true, true,
                          "Returns the difference in days between 'dt1' and 'dt2'; i.e. how many days have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2';<br/>- Returns 0 if the two dates are equal.<br/><br/>The Time component you provide in the parameters is ignored. The DiffDays function receives two Date Time parameters, and then replaces the Time component with 00:00:00. It calculates the elapsed time in milliseconds from the first date at 00:00:00 to the second date at 00:00:00, and then converts the difference in milliseconds into days.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 days. This corresponds to approximately 5879489.8 years. If DiffDays(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.",
                          "<code>DiffDays(#1982-05-19#, #1982-05-21#) = 2<br/>DiffDays(#1982-05-21#, #1982-05-19#) = -2<br/>DiffDays(#2005-05-11 00:00:00#, #2005-05-11 23:59:59#) = 0<br/>DiffDays(#2004-09-01#, #2004-10-01#) = 30<br/>DiffDays(#2004-09-01 23:00:00#, #2004-09-02 00:10:00#) = 1<br/>DiffDays(#2004-09-01 23:00:00#, #2004-09-02 23:30:00#) = 1<br/>DiffDays(#2014-03-30 00:00:00#, #2014-03-31 00:00:00#) = 1, assuming the GMT+1 time zone (2014 Daylight Saving Time starts in Europe on March 30 of 2014). If your server is in a different time zone, you will get different results.<br/>DiffDays(#2014-10-25 00:00:00#, #2014-10-26 00:00:00#) = 1, assuming the GMT+1 time zone (2014 Daylight Saving Time ends in Europe on October 26 of 2014). If your server is in a different time zone, you will get different results.</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt1", "The first Date Time.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("dt2", "The second Date Time.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "DiffDays", "Returns the difference in days between 'dt1' and 'dt2'; i.e. how many days have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2';<br/>- Returns 0 if the two dates are equal.<br/><br/>The Time component you provide in the parameters is ignored. The DiffDays function receives two Date Time parameters, and then replaces the Time component with 00:00:00. It calculates the elapsed time in milliseconds from the first date at 00:00:00 to the second date at 00:00:00, and then converts the difference in milliseconds into days.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 days. This corresponds to approximately 5879489.8 years. If DiffDays(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false),
                                },
                                15019, @"<code>DiffDays(#1982-05-19#, #1982-05-21#) = 2<br/>DiffDays(#1982-05-21#, #1982-05-19#) = -2<br/>DiffDays(#2005-05-11 00:00:00#, #2005-05-11 23:59:59#) = 0<br/>DiffDays(#2004-09-01#, #2004-10-01#) = 30<br/>DiffDays(#2004-09-01 23:00:00#, #2004-09-02 00:10:00#) = 1<br/>DiffDays(#2004-09-01 23:00:00#, #2004-09-02 23:30:00#) = 1<br/>DiffDays(#2014-03-30 00:00:00#, #2014-03-31 00:00:00#) = 1, assuming the GMT+1 time zone (2014 Daylight Saving Time starts in Europe on March 30 of 2014). If your server is in a different time zone, you will get different results.<br/>DiffDays(#2014-10-25 00:00:00#, #2014-10-26 00:00:00#) = 1, assuming the GMT+1 time zone (2014 Daylight Saving Time ends in Europe on October 26 of 2014). If your server is in a different time zone, you will get different results.</code>")
));

                        // Registers DiffHours with the dt1, dt2 and Integer structure of DiffDays.
                        // Its help text also gives a maximum of (2^31)-1 in its own unit. The four
                        // Diff entries share parameters, flags and 15019, so changing wording they
                        // share means four descriptor edits and four factory edits.
                        functions.Add(new BuiltinFunctionDescriptor("DiffHours", "Date and Time", true, true, true, true, true, true,
                          "Returns the difference in hours between 'dt1' and 'dt2'; i.e. how many hours have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>- Returns 0 if the two dates are equal.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 hours. This corresponds to approximately 244978.74 years. If DiffHours(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.",
                          "<code>DiffHours(#1982-05-21 22:20:30#, #1982-05-22 02:00:00#) = 4<br/>DiffHours(#1982-05-22 02:00:00#, #1982-05-21 22:20:30#) = -4<br/>DiffHours(#2005-05-11 10:59:00#, #2005-05-11 10:00:00#) = 0<br/>DiffHours(#2005-05-11 10:00:00#, #2005-05-12 10:00:00#) = 24<br/>DiffHours(#2005-05-11 10:59:00#, #2005-05-12 15:00:00#) = 29<br/>DiffHours(#2006-03-25 15:00:00#, #2006-03-26 15:00:00#) = 24, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>DiffHours(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 24, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt1", "The first Date Time.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("dt2", "The second Date Time.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "DiffHours", "Returns the difference in hours between 'dt1' and 'dt2'; i.e. how many hours have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>- Returns 0 if the two dates are equal.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 hours. This corresponds to approximately 244978.74 years. If DiffHours(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false),
                                },
                                15019, @"<code>DiffHours(#1982-05-21 22:20:30#, #1982-05-22 02:00:00#) = 4<br/>DiffHours(#1982-05-22 02:00:00#, #1982-05-21 22:20:30#) = -4<br/>DiffHours(#2005-05-11 10:59:00#, #2005-05-11 10:00:00#) = 0<br/>DiffHours(#2005-05-11 10:00:00#, #2005-05-12 10:00:00#) = 24<br/>DiffHours(#2005-05-11 10:59:00#, #2005-05-12 15:00:00#) = 29<br/>DiffHours(#2006-03-25 15:00:00#, #2006-03-26 15:00:00#) = 24, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>DiffHours(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 24, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>")
));

                        // Registers DiffMinutes with the same dt1, dt2 and Integer structure. The
                        // sign rule in the description, positive when dt1 is smaller, negative
                        // when larger and 0 when equal, appears in both copies. Any change to it
                        // must be made in both strings, since neither is built from the other.
                        functions.Add(new BuiltinFunctionDescriptor("DiffMinutes", "Date and Time", true, true, true, true, true, true,
                          "Returns the difference in minutes between 'dt1' and 'dt2'; i.e. how many minutes have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>- Returns 0 if the two dates are equal.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 minutes. This corresponds to approximately 4085.78 years. If DiffMinutes(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.",
                          "<code>DiffMinutes(#1982-05-21 22:20:30#, #1982-05-21 22:26:00#) = 6<br/>DiffMinutes(#1982-05-21 22:26:00#, #1982-05-21 22:20:30#) = -6<br/>DiffMinutes(#1982-05-21 22:26:00#, #1982-05-21 22:26:59#) = 0<br/>DiffMinutes(#1982-05-21 22:26:30#, #1982-05-21 22:27:20#) = 1<br/>DiffMinutes(#1982-05-21 22:26:30#, #1982-05-21 22:27:40#) = 1<br/>DiffMinutes(#2006-05-21 15:00:00#, #2006-05-22 15:00:00#) = 1440<br/>DiffMinutes(#2006-03-25 15:00:00#, #2006-03-26 15:00:00#) = 1440, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>DiffMinutes(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 1440, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt1", "The first Date Time.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("dt2", "The second Date Time.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "DiffMinutes", "Returns the difference in minutes between 'dt1' and 'dt2'; i.e. how many minutes have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>- Returns 0 if the two dates are equal.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 minutes. This corresponds to approximately 4085.78 years. If DiffMinutes(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false),
                                },
                                15019, @"<code>DiffMinutes(#1982-05-21 22:20:30#, #1982-05-21 22:26:00#) = 6<br/>DiffMinutes(#1982-05-21 22:26:00#, #1982-05-21 22:20:30#) = -6<br/>DiffMinutes(#1982-05-21 22:26:00#, #1982-05-21 22:26:59#) = 0<br/>DiffMinutes(#1982-05-21 22:26:30#, #1982-05-21 22:27:20#) = 1<br/>DiffMinutes(#1982-05-21 22:26:30#, #1982-05-21 22:27:40#) = 1<br/>DiffMinutes(#2006-05-21 15:00:00#, #2006-05-22 15:00:00#) = 1440<br/>DiffMinutes(#2006-03-25 15:00:00#, #2006-03-26 15:00:00#) = 1440, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>DiffMinutes(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 1440, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>")
));

                        // Registers DiffSeconds, the last of the four Diff entries, with the same
                        // parameters, flags and Integer result. Its descriptor and factory copies
                        // differ only in the literal form of the example: an escaped regular
                        // string against a verbatim string with doubled quotes.
                        functions.Add(new BuiltinFunctionDescriptor("DiffSeconds", "Date and Time", true, true, true, true, true, true,
                          "Returns the difference in seconds between 'dt1' and 'dt2'; i.e. how many seconds have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>- Returns 0 if the two dates are equal.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 seconds. This corresponds to approximately 68.10 years. If DiffSeconds(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.",
                          "<code>DiffSeconds(#1982-05-21 22:20:30#, #1982-05-21 22:21:05#) = 35<br/>DiffSeconds(#1982-05-21 22:21:05#, #1982-05-21 22:20:30#) = -35<br/>DiffSeconds(#2006-05-21 15:00:00#, #2006-05-22 15:00:00#) = 86400<br/>DiffSeconds(#2006-03-25 15:00:00#, #2006-03-26 15:00:00# ) = 86400, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>DiffSeconds(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 86400, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt1", "The first Date Time.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("dt2", "The second Date Time.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "DiffSeconds", "Returns the difference in seconds between 'dt1' and 'dt2'; i.e. how many seconds have passed between these two dates:<br/><br/>- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>- Returns 0 if the two dates are equal.<br/><br/>Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, regardless of the regional settings of the end-user.<br/><br/>The maximum supported value is (2^31)-1 seconds. This corresponds to approximately 68.10 years. If DiffSeconds(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false),
                                },
                                15019, @"<code>DiffSeconds(#1982-05-21 22:20:30#, #1982-05-21 22:21:05#) = 35<br/>DiffSeconds(#1982-05-21 22:21:05#, #1982-05-21 22:20:30#) = -35<br/>DiffSeconds(#2006-05-21 15:00:00#, #2006-05-22 15:00:00#) = 86400<br/>DiffSeconds(#2006-03-25 15:00:00#, #2006-03-26 15:00:00# ) = 86400, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>DiffSeconds(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 86400, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>")
));

                        // Registers Hour with one DateTime dt and an Integer result, with the
                        // shape shared by Day. The parameter description differs only in naming
                        // hours, so the descriptor and factory strings for it must change
                        // together.
                        functions.Add(new BuiltinFunctionDescriptor("Hour", "Date and Time", true, true, true, true, true, true,
                          "Returns the hour of 'dt'.",
                          "<code>Hour(#1982-05-21 22:20:30#) = 22</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to extract the hours from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "Hour", "Returns the hour of 'dt'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the hours from.", false),
                                },
                                15019, @"<code>Hour(#1982-05-21 22:20:30#) = 22</code>")
));

                        // Registers Minute with one DateTime dt and an Integer result, with the
                        // shape shared by Day. Its example uses the same style of date-time
                        // literal as Hour, so the two entries show parts of one example value.
                        functions.Add(new BuiltinFunctionDescriptor("Minute", "Date and Time", true, true, true, true, true, true,
                          "Returns the minute of 'dt'.",
                          "<code>Minute(#1982-05-21 22:20:30#) = 20</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to extract the minutes from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "Minute", "Returns the minute of 'dt'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the minutes from.", false),
                                },
                                15019, @"<code>Minute(#1982-05-21 22:20:30#) = 20</code>")
));

                        // Registers Month with one DateTime dt and an Integer result, with the
                        // shape shared by Day. Its example passes a date-only literal to the
                        // DateTime parameter; this is only display text, and the parameter kind
                        // declared here stays DateTime.
                        functions.Add(new BuiltinFunctionDescriptor("Month", "Date and Time", true, true, true, true, true, true,
                          "Returns the month of 'dt'.",
                          "<code>Month(#2001-09-14#) = 9</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to extract the month from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "Month", "Returns the month of 'dt'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the month from.", false),
                                },
                                15019, @"<code>Month(#2001-09-14#) = 9</code>")
));

                        // Registers NewDate with three required Integer parameters, y, m and d,
                        // returning Date. Here m is the month, while in NewTime m is the minutes,
                        // and NewDateTime uses mo and mi to tell them apart. Each entry has its
                        // own parameter names, so the same name in two entries causes no clash.
                        functions.Add(new BuiltinFunctionDescriptor("NewDate", "Date and Time", true, true, true, true, true, true,
                          "Returns a Date made up of year 'y', month 'm' and day 'd'.",
                          "<code>NewDate(2002, 6, 3) = #2002-06-03#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("y", "The year of the Date.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("m", "The month of the Date.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("d", "The day of the Date.", "TypeKind.Integer", false),
                          },
                          "TypeKind.Date",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "NewDate", "Returns a Date made up of year 'y', month 'm' and day 'd'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Date, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "y", TypeKind.Integer, false, "The year of the Date.", false),
  new BuiltinFunctionParameter(parent, context, "m", TypeKind.Integer, false, "The month of the Date.", false),
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Integer, false, "The day of the Date.", false),
                                },
                                15019, @"<code>NewDate(2002, 6, 3) = #2002-06-03#</code>")
));

                        // Registers NewDateTime with six required Integer parameters, y, mo, d, h,
                        // mi and s, returning DateTime. Only FormatPhoneNumber has more
                        // parameters. Each of the six appears in both the descriptor array and the
                        // factory array, in the same order, and must stay that way because nothing
                        // here matches them by name.
                        functions.Add(new BuiltinFunctionDescriptor("NewDateTime", "Date and Time", true, true, true, true, true, true,
                          "Returns a Date Time made up of year 'y', month 'mo', day 'd', hour 'h', minute 'mi' and second 's'.",
                          "<code>NewDateTime(2002, 6, 3, 22, 0, 59) = #2002-06-03 22:00:59#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("y", "The year of the Date Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("mo", "The month of the Date Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("d", "The day of the Date Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("h", "The hours of the Date Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("mi", "The minutes of the Date Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("s", "The seconds of the Date Time.", "TypeKind.Integer", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "NewDateTime", "Returns a Date Time made up of year 'y', month 'mo', day 'd', hour 'h', minute 'mi' and second 's'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "y", TypeKind.Integer, false, "The year of the Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "mo", TypeKind.Integer, false, "The month of the Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Integer, false, "The day of the Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "h", TypeKind.Integer, false, "The hours of the Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "mi", TypeKind.Integer, false, "The minutes of the Date Time.", false),
  new BuiltinFunctionParameter(parent, context, "s", TypeKind.Integer, false, "The seconds of the Date Time.", false),
                                },
                                15019, @"<code>NewDateTime(2002, 6, 3, 22, 0, 59) = #2002-06-03 22:00:59#</code>")
));

                        // Registers NewTime with three required Integer parameters, h, m and s,
                        // returning Time. Its parameters are the last three of NewDateTime's, with
                        // m used where NewDateTime writes mi. The flags are the all-true
                        // descriptor against the third-false factory pattern.
                        functions.Add(new BuiltinFunctionDescriptor("NewTime", "Date and Time", true, true, true, true, true, true,
                          "Returns a Time made up of hour 'h', minute 'm' and second 's'.",
                          "<code>NewTime(22, 0, 59) = #22:00:59#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("h", "The hours of the Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("m", "The minutes of the Time.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("s", "The seconds of the Time.", "TypeKind.Integer", false),
                          },
                          "TypeKind.Time",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "NewTime", "Returns a Time made up of hour 'h', minute 'm' and second 's'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Time, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "h", TypeKind.Integer, false, "The hours of the Time.", false),
  new BuiltinFunctionParameter(parent, context, "m", TypeKind.Integer, false, "The minutes of the Time.", false),
  new BuiltinFunctionParameter(parent, context, "s", TypeKind.Integer, false, "The seconds of the Time.", false),
                                },
                                15019, @"<code>NewTime(22, 0, 59) = #22:00:59#</code>")
));

                        // Registers Second with one DateTime dt and an Integer result, with the
                        // shape shared by Day. Only the parameter description and the help text
                        // mark it as seconds.
                        functions.Add(new BuiltinFunctionDescriptor("Second", "Date and Time", true, true, true, true, true, true,
                          "Returns the seconds of 'dt'.",
                          "<code>Second(#2015-05-21 22:20:30#) = 30</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to extract the seconds from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "Second", "Returns the seconds of 'dt'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the seconds from.", false),
                                },
                                15019, @"<code>Second(#2015-05-21 22:20:30#) = 30</code>")
));

                        // Registers Year, the last Date and Time entry, with one DateTime dt and
                        // an Integer result. After it, entries switch to the Data Conversion
                        // category and to 15018.
                        functions.Add(new BuiltinFunctionDescriptor("Year", "Date and Time", true, true, true, true, true, true,
                          "Returns the year of 'dt'.",
                          "<code>Year(#2015-07-14#) = 2015</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The Date Time to extract the year from.", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Date and Time", "Year", "Returns the year of 'dt'.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the year from.", false),
                                },
                                15019, @"<code>Year(#2015-07-14#) = 2015</code>")
));

                        // Registers BooleanToInteger, the first of forty-four Data Conversion
                        // entries, all of which pass 15018. It takes a Boolean b and returns
                        // Integer. The descriptor sets all six flags and the factory passes false
                        // third, like the simple conversions that follow it.
                        functions.Add(new BuiltinFunctionDescriptor("BooleanToInteger", "Data Conversion", true, true, true, true, true, true,
                          "Converts Boolean 'b' to an Integer value, either 1 if 'b' is True or 0 if 'b' is False.",
                          "<code>BooleanToInteger(True) = 1<br/>BooleanToInteger(False) = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("b", "The value to be converted", "TypeKind.Boolean", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "BooleanToInteger", "Converts Boolean 'b' to an Integer value, either 1 if 'b' is True or 0 if 'b' is False.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "b", TypeKind.Boolean, false, "The value to be converted", false),
                                },
                                15018, @"<code>BooleanToInteger(True) = 1<br/>BooleanToInteger(False) = 0</code>")
));

                        // Registers BooleanToText with a Boolean b and a Text result. The
                        // description is a regular literal in both copies, so its escaped quotes
                        // are the same on both sides, and only the example becomes a verbatim
                        // literal with doubled quotes in the factory. A stray space before one of
                        // the example's line breaks is present in both copies alike.
                        functions.Add(new BuiltinFunctionDescriptor("BooleanToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Boolean 'b' to a Text value, either \"True\" or \"False\".",
                          "<code>BooleanToText(True) = \"True\" <br/>BooleanToText(False) = \"False\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("b", "The value to be converted", "TypeKind.Boolean", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "BooleanToText", "Converts Boolean 'b' to a Text value, either \"True\" or \"False\".", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "b", TypeKind.Boolean, false, "The value to be converted", false),
                                },
                                15018, @"<code>BooleanToText(True) = ""True"" <br/>BooleanToText(False) = ""False""</code>")
));

                        // Registers DateTimeToDate with a DateTime dt and a Date result. Its
                        // descriptor flags are all true and its factory third flag is false. The
                        // input and output kinds appear twice each, as the parameter and return
                        // strings in the descriptor and as TypeKind members in the factory.
                        functions.Add(new BuiltinFunctionDescriptor("DateTimeToDate", "Data Conversion", true, true, true, true, true, true,
                          "Converts Date Time 'dt' to a Date value dropping the Time component.",
                          "<code>DateTimeToDate(#2013-11-30 22:20:30#) = #2013-11-30#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The value to be converted", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Date",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DateTimeToDate", "Converts Date Time 'dt' to a Date value dropping the Time component.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Date, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The value to be converted", false),
                                },
                                15018, @"<code>DateTimeToDate(#2013-11-30 22:20:30#) = #2013-11-30#</code>")
));

                        // Registers DateTimeToText with a DateTime dt and a Text result. The
                        // default format named in the description is only help text: no format
                        // string is passed to either constructor. The example shows date-only and
                        // time-only literals given to the DateTime parameter.
                        functions.Add(new BuiltinFunctionDescriptor("DateTimeToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Date Time 'dt' to a Text value in the format specified in the environment configuration (by default, \"yyyy-MM-dd HH:mm:ss\").",
                          "<code>DateTimeToText(#2015-05-21 22:20:30#) = \"2015-05-21 22:20:30\"<br/>DateTimeToText(#2015-05-21#) = \"2015-05-21 00:00:00\"<br/>DateTimeToText(#22:20:30#) = \"1900-01-01 22:20:30\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The value to be converted", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DateTimeToText", "Converts Date Time 'dt' to a Text value in the format specified in the environment configuration (by default, \"yyyy-MM-dd HH:mm:ss\").", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The value to be converted", false),
                                },
                                15018, @"<code>DateTimeToText(#2015-05-21 22:20:30#) = ""2015-05-21 22:20:30""<br/>DateTimeToText(#2015-05-21#) = ""2015-05-21 00:00:00""<br/>DateTimeToText(#22:20:30#) = ""1900-01-01 22:20:30""</code>")
));

                        // Registers DateTimeToTime with a DateTime dt and a Time result. It is the
                        // reverse-direction partner of BuildDateTime's Time input, but the two
                        // entries are separate registrations with no link between them.
                        functions.Add(new BuiltinFunctionDescriptor("DateTimeToTime", "Data Conversion", true, true, true, true, true, true,
                          "Converts Date Time 'dt' to a Time value dropping the Date component.",
                          "<code>DateTimeToTime(#1982-05-21 22:20:30#) = #22:20:30#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("dt", "The value to be converted", "TypeKind.DateTime", false),
                          },
                          "TypeKind.Time",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DateTimeToTime", "Converts Date Time 'dt' to a Time value dropping the Date component.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Time, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "dt", TypeKind.DateTime, false, "The value to be converted", false),
                                },
                                15018, @"<code>DateTimeToTime(#1982-05-21 22:20:30#) = #22:20:30#</code>")
));

                        // Registers DateToDateTime with a Date d and a DateTime result. The
                        // parameter name d here has a different kind from d in DecimalToBoolean
                        // below. The names are local to each entry, and the kind is fixed only by
                        // the TypeKind passed beside them.
                        functions.Add(new BuiltinFunctionDescriptor("DateToDateTime", "Data Conversion", true, true, true, true, true, true,
                          "Converts Date 'd' to a Date Time value, adding the Time component (#00:00:00#).",
                          "<code>DateToDateTime(#2001-09-14#) = #2001-09-14 00:00:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Date", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DateToDateTime", "Converts Date 'd' to a Date Time value, adding the Time component (#00:00:00#).", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Date, false, "The value to be converted", false),
                                },
                                15018, @"<code>DateToDateTime(#2001-09-14#) = #2001-09-14 00:00:00#</code>")
));

                        // Registers DateToText with a Date d and a Text result. The example passes
                        // a date-time literal to the Date parameter; this is display text and does
                        // not change the Date kind declared in both copies.
                        functions.Add(new BuiltinFunctionDescriptor("DateToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Date 'd' to a Text value in the format specified in the environment configuration (by default, \"yyyy-MM-dd\").",
                          "<code>DateToText(#2010-05-17#) = \"2010-05-17\"<br/>DateToText(#2010-05-17 22:30:32#) = \"2010-05-17\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Date", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DateToText", "Converts Date 'd' to a Text value in the format specified in the environment configuration (by default, \"yyyy-MM-dd\").", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Date, false, "The value to be converted", false),
                                },
                                15018, @"<code>DateToText(#2010-05-17#) = ""2010-05-17""<br/>DateToText(#2010-05-17 22:30:32#) = ""2010-05-17""</code>")
));

                        // Registers DecimalToBoolean with a Decimal d and a Boolean result. The
                        // zero-is-False rule exists only in the description string, copied into
                        // both calls. The flags are the all-true descriptor against the
                        // third-false factory pattern.
                        functions.Add(new BuiltinFunctionDescriptor("DecimalToBoolean", "Data Conversion", true, true, true, true, true, true,
                          "Converts Decimal 'd' to a Boolean value. Decimal value of 0.0 is False. Any other value is True.",
                          "<code>DecimalToBoolean(0.0) = False<br/>DecimalToBoolean(0.05) = True</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DecimalToBoolean", "Converts Decimal 'd' to a Boolean value. Decimal value of 0.0 is False. Any other value is True.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false),
                                },
                                15018, @"<code>DecimalToBoolean(0.0) = False<br/>DecimalToBoolean(0.05) = True</code>")
));

                        // Registers DecimalToInteger with a Decimal d and an Integer result.
                        // Unlike the conversions above, its descriptor third flag is already
                        // false, so descriptor and factory agree at true, true, false, true, true,
                        // true. The same matching pattern is used by the other range-limited
                        // conversions: DecimalToLongInteger, LongIntegerToInteger,
                        // IntegerToIdentifier, LongIntegerToIdentifier and the TextTo conversions.
                        functions.Add(new BuiltinFunctionDescriptor("DecimalToInteger", "Data Conversion", true, true, false, true, true, true,
                          "Converts Decimal 'd' to an Integer value.<br/>In client-side and server-side logic, the function rounds the input using the round half to even method. In Aggregate expressions the function truncates to the integer part of the input.<br/>To check if the conversion is possible you can use the DecimalToIntegerValidate function.",
                          "When used in client-side and server-side logic:<br/><code>DecimalToInteger(134.2) = 134<br/>DecimalToInteger(134.5) = 134<br/>DecimalToInteger(133.5) = 134<br/>DecimalToInteger(134.7) = 135<br/>DecimalToInteger(134) = 134<br/>DecimalToInteger(12345678999.9) = 0</code><br/><br/>When used in Aggregates:<br/><code>DecimalToInteger(134.2) = 134<br/>DecimalToInteger(134.5) = 134<br/>DecimalToInteger(133.5) = 133<br/>DecimalToInteger(134.7) = 134<br/>DecimalToInteger(134) = 134<br/>DecimalToInteger(12345678999.9) = Arithmetic Overflow Error</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DecimalToInteger", "Converts Decimal 'd' to an Integer value.<br/>In client-side and server-side logic, the function rounds the input using the round half to even method. In Aggregate expressions the function truncates to the integer part of the input.<br/>To check if the conversion is possible you can use the DecimalToIntegerValidate function.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false),
                                },
                                15018, @"When used in client-side and server-side logic:<br/><code>DecimalToInteger(134.2) = 134<br/>DecimalToInteger(134.5) = 134<br/>DecimalToInteger(133.5) = 134<br/>DecimalToInteger(134.7) = 135<br/>DecimalToInteger(134) = 134<br/>DecimalToInteger(12345678999.9) = 0</code><br/><br/>When used in Aggregates:<br/><code>DecimalToInteger(134.2) = 134<br/>DecimalToInteger(134.5) = 134<br/>DecimalToInteger(133.5) = 133<br/>DecimalToInteger(134.7) = 134<br/>DecimalToInteger(134) = 134<br/>DecimalToInteger(12345678999.9) = Arithmetic Overflow Error</code>")
));

                        // Registers DecimalToIntegerValidate with a Decimal d and a Boolean
                        // result. Its flags are false, false, false, true, true, true on both
                        // sides, the pattern of every Validate entry in this group.
                        // DecimalToInteger's description names it, but the two are separate
                        // registrations and nothing here links one to the other.
                        functions.Add(new BuiltinFunctionDescriptor("DecimalToIntegerValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Decimal 'd' can be converted to an Integer value.",
                          "<code>DecimalToIntegerValidate(134.2) = True<br/>DecimalToIntegerValidate(134.5) = True<br/>DecimalToIntegerValidate(133.5) = True<br/>DecimalToIntegerValidate(134.7) = True<br/>DecimalToIntegerValidate(134) = True<br/>DecimalToIntegerValidate(12345678999.9) = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DecimalToIntegerValidate", "Returns true if Decimal 'd' can be converted to an Integer value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false),
                                },
                                15018, @"<code>DecimalToIntegerValidate(134.2) = True<br/>DecimalToIntegerValidate(134.5) = True<br/>DecimalToIntegerValidate(133.5) = True<br/>DecimalToIntegerValidate(134.7) = True<br/>DecimalToIntegerValidate(134) = True<br/>DecimalToIntegerValidate(12345678999.9) = False</code>")
));

                        // Registers DecimalToLongInteger with a Decimal d and a LongInteger
                        // result, the first use of LongInteger as a return kind. Its flags match
                        // DecimalToInteger's on both sides, and its help text has the same layout,
                        // listing results in logic and in aggregates.
                        functions.Add(new BuiltinFunctionDescriptor("DecimalToLongInteger", "Data Conversion", true, true, false, true, true, true,
                          "Converts Decimal 'd' to a Long Integer value.<br/>In client-side and server-side logic, the function rounds the input using the round half to even method. In Aggregate expressions the function truncates to the integer part of the input.<br/>To check if the conversion is possible you can use the DecimalToLongIntegerValidate function.",
                          "When used in client-side and server-side logic:<br/><code>DecimalToLongInteger(134.2) = 134<br/>DecimalToLongInteger(134.5) = 134<br/>DecimalToLongInteger(133.5) = 134<br/>DecimalToLongInteger(134.7) = 135<br/>DecimalToLongInteger(134) = 134<br/>DecimalToLongInteger(157898999999988844444.2) = 0</code><br/><br/>When used in Aggregates:<br/><code>DecimalToLongInteger(134.2) = 134<br/>DecimalToLongInteger(134.5) = 134<br/>DecimalToLongInteger(133.5) = 133<br/>DecimalToLongInteger(134.7) = 134<br/>DecimalToLongInteger(134) = 134<br/>DecimalToLongInteger(157898999999988844444.2) = Arithmetic Overflow Error</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Decimal", false),
                          },
                          "TypeKind.LongInteger",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DecimalToLongInteger", "Converts Decimal 'd' to a Long Integer value.<br/>In client-side and server-side logic, the function rounds the input using the round half to even method. In Aggregate expressions the function truncates to the integer part of the input.<br/>To check if the conversion is possible you can use the DecimalToLongIntegerValidate function.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.LongInteger, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false),
                                },
                                15018, @"When used in client-side and server-side logic:<br/><code>DecimalToLongInteger(134.2) = 134<br/>DecimalToLongInteger(134.5) = 134<br/>DecimalToLongInteger(133.5) = 134<br/>DecimalToLongInteger(134.7) = 135<br/>DecimalToLongInteger(134) = 134<br/>DecimalToLongInteger(157898999999988844444.2) = 0</code><br/><br/>When used in Aggregates:<br/><code>DecimalToLongInteger(134.2) = 134<br/>DecimalToLongInteger(134.5) = 134<br/>DecimalToLongInteger(133.5) = 133<br/>DecimalToLongInteger(134.7) = 134<br/>DecimalToLongInteger(134) = 134<br/>DecimalToLongInteger(157898999999988844444.2) = Arithmetic Overflow Error</code>")
));

                        // Registers DecimalToLongIntegerValidate with a Decimal d and a Boolean
                        // result, with the same Validate flag pattern. Its example list follows
                        // DecimalToLongInteger's input values one for one. That correspondence
                        // exists only in the text, not in the code.
                        functions.Add(new BuiltinFunctionDescriptor("DecimalToLongIntegerValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Decimal 'd' can be converted to a Long Integer value.",
                          "<code>DecimalToLongIntegerValidate(134.2) = True<br/>DecimalToLongIntegerValidate(134.5) = True<br/>DecimalToLongIntegerValidate(133.5) = True<br/>DecimalToLongIntegerValidate(134.7) = True<br/>DecimalToLongIntegerValidate(134) = True<br/>DecimalToLongIntegerValidate(157898999999988844444.2) = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DecimalToLongIntegerValidate", "Returns true if Decimal 'd' can be converted to a Long Integer value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false),
                                },
                                15018, @"<code>DecimalToLongIntegerValidate(134.2) = True<br/>DecimalToLongIntegerValidate(134.5) = True<br/>DecimalToLongIntegerValidate(133.5) = True<br/>DecimalToLongIntegerValidate(134.7) = True<br/>DecimalToLongIntegerValidate(134) = True<br/>DecimalToLongIntegerValidate(157898999999988844444.2) = False</code>")
));

                        // Registers DecimalToText with a Decimal d and a Text result. The
                        // descriptor sets all six flags and the factory passes false third, unlike
                        // DecimalToInteger, whose descriptor already has false in that slot.
                        functions.Add(new BuiltinFunctionDescriptor("DecimalToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Decimal 'd' to a Text value.",
                          "<code>DecimalToText(200.482) = \"200.482\"<br/>DecimalToText(200) = \"200\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("d", "The value to be converted", "TypeKind.Decimal", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "DecimalToText", "Converts Decimal 'd' to a Text value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false),
                                },
                                15018, @"<code>DecimalToText(200.482) = ""200.482""<br/>DecimalToText(200) = ""200""</code>")
));

                        // Registers LongIntegerToInteger with a LongInteger l and an Integer
                        // result. Descriptor and factory flags agree at true, true, false, true,
                        // true, true. The out-of-range behaviour named in the description is
                        // stated only in the help strings and is not encoded anywhere in this
                        // entry.
                        functions.Add(new BuiltinFunctionDescriptor("LongIntegerToInteger", "Data Conversion", true, true, false, true, true, true,
                          "Converts Long Integer 'l' to an Integer value. If 'l' is outside the boundaries of the Integer values, the function will return the Integer default value. To check if the conversion is possible you can use the LongIntegerToIntegerValidate function.",
                          "<code>LongIntegerToInteger(3000) = 3000<br/>LongIntegerToInteger(5645245584135987412) = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("l", "The value to be converted", "TypeKind.LongInteger", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToInteger", "Converts Long Integer 'l' to an Integer value. If 'l' is outside the boundaries of the Integer values, the function will return the Integer default value. To check if the conversion is possible you can use the LongIntegerToIntegerValidate function.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "l", TypeKind.LongInteger, false, "The value to be converted", false),
                                },
                                15018, @"<code>LongIntegerToInteger(3000) = 3000<br/>LongIntegerToInteger(5645245584135987412) = 0</code>")
));

                        // Registers LongIntegerToIntegerValidate with a LongInteger l and a
                        // Boolean result, using the Validate flags false, false, false, true,
                        // true, true on both sides.
                        functions.Add(new BuiltinFunctionDescriptor("LongIntegerToIntegerValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Long Integer 'l' can be converted to an Integer value.",
                          "<code>LongIntegerToIntegerValidate(3000) = True<br/>LongIntegerToIntegerValidate(5645245584135987412) = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("l", "The value to be converted", "TypeKind.LongInteger", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToIntegerValidate", "Returns true if Long Integer 'l' can be converted to an Integer value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "l", TypeKind.LongInteger, false, "The value to be converted", false),
                                },
                                15018, @"<code>LongIntegerToIntegerValidate(3000) = True<br/>LongIntegerToIntegerValidate(5645245584135987412) = False</code>")
));

                        // Registers LongIntegerToIdentifier with a LongInteger l and an
                        // EntityReferenceLongInteger result, the first identifier kind returned
                        // here. Its trailing flag after the TypeKind is true, as in every
                        // conversion that returns an identifier kind. Its flags agree at true,
                        // true, false on the first three slots.
                        functions.Add(new BuiltinFunctionDescriptor("LongIntegerToIdentifier", "Data Conversion", true, true, false, true, true, true,
                          "Converts Long Integer 'l' to a Long Integer Identifier.",
                          "<code>LongIntegerToIdentifier(5090493034304) = 5090493034304</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("l", "The value to be converted", "TypeKind.LongInteger", false),
                          },
                          "TypeKind.EntityReferenceLongInteger",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToIdentifier", "Converts Long Integer 'l' to a Long Integer Identifier.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.EntityReferenceLongInteger, true,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "l", TypeKind.LongInteger, false, "The value to be converted", false),
                                },
                                15018, @"<code>LongIntegerToIdentifier(5090493034304) = 5090493034304</code>")
));

                        // Registers LongIntegerToText with a LongInteger l and a Text result. It
                        // goes back to the all-true descriptor against the third-false factory
                        // pattern, and its trailing flag is false.
                        functions.Add(new BuiltinFunctionDescriptor("LongIntegerToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Long Integer 'l' to a Text value.",
                          "<code>LongIntegerToText(5092039102) = \"5092039102\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("l", "The value to be converted", "TypeKind.LongInteger", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "LongIntegerToText", "Converts Long Integer 'l' to a Text value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "l", TypeKind.LongInteger, false, "The value to be converted", false),
                                },
                                15018, @"<code>LongIntegerToText(5092039102) = ""5092039102""</code>")
));

                        // Registers IdentifierToInteger with a parameter id of kind
                        // EntityReference and an Integer result. The three IdentifierTo entries
                        // each take a different reference kind: EntityReference,
                        // EntityReferenceLongInteger and EntityReferenceText. The descriptor
                        // string and the factory enum for that parameter must match within each
                        // entry.
                        functions.Add(new BuiltinFunctionDescriptor("IdentifierToInteger", "Data Conversion", true, true, true, true, true, true,
                          "Converts Identifier 'Id' to an Integer value.",
                          "<code>IdentifierToInteger(GetUserId()) = 504 (the result may be different in your module)</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("id", "The value to be converted", "TypeKind.EntityReference", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IdentifierToInteger", "Converts Identifier 'Id' to an Integer value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "id", TypeKind.EntityReference, false, "The value to be converted", false),
                                },
                                15018, @"<code>IdentifierToInteger(GetUserId()) = 504 (the result may be different in your module)</code>")
));

                        // Registers IdentifierToLongInteger with an EntityReferenceLongInteger id
                        // and a LongInteger result. Its descriptor sets all six flags and its
                        // factory third flag is false. Its trailing flag is false, since the
                        // result is not an identifier kind.
                        functions.Add(new BuiltinFunctionDescriptor("IdentifierToLongInteger", "Data Conversion", true, true, true, true, true, true,
                          "Converts Identifier 'Id' to a Long Integer value.",
                          "<code>IdentifierToLongInteger(GetUserId()) = 30 (the result may be different in your module)</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("id", "The value to be converted", "TypeKind.EntityReferenceLongInteger", false),
                          },
                          "TypeKind.LongInteger",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IdentifierToLongInteger", "Converts Identifier 'Id' to a Long Integer value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.LongInteger, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "id", TypeKind.EntityReferenceLongInteger, false, "The value to be converted", false),
                                },
                                15018, @"<code>IdentifierToLongInteger(GetUserId()) = 30 (the result may be different in your module)</code>")
));

                        // Registers IdentifierToText with an EntityReferenceText id and a Text
                        // result. It has the same flag and trailing-flag pattern as the other two
                        // IdentifierTo entries.
                        functions.Add(new BuiltinFunctionDescriptor("IdentifierToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Identifier 'Id' to a Text value.",
                          "<code>IdentifierToText(GetUserId()) = \"30\" (the result may be different in your module)</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("id", "The value to be converted", "TypeKind.EntityReferenceText", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IdentifierToText", "Converts Identifier 'Id' to a Text value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "id", TypeKind.EntityReferenceText, false, "The value to be converted", false),
                                },
                                15018, @"<code>IdentifierToText(GetUserId()) = ""30"" (the result may be different in your module)</code>")
));

                        // Registers IntegerToBoolean with an Integer i and a Boolean result. The
                        // zero-is-False rule is only help text, repeated in both copies. The flags
                        // are the all-true descriptor against the third-false factory pattern.
                        functions.Add(new BuiltinFunctionDescriptor("IntegerToBoolean", "Data Conversion", true, true, true, true, true, true,
                          "Converts Integer 'i' to a Boolean value. Boolean value of 0 is False. Any other value is True.",
                          "<code>IntegerToBoolean(10) = True<br/>IntegerToBoolean(-10) = True<br/>IntegerToBoolean(0) = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("i", "The value to be converted", "TypeKind.Integer", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IntegerToBoolean", "Converts Integer 'i' to a Boolean value. Boolean value of 0 is False. Any other value is True.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "i", TypeKind.Integer, false, "The value to be converted", false),
                                },
                                15018, @"<code>IntegerToBoolean(10) = True<br/>IntegerToBoolean(-10) = True<br/>IntegerToBoolean(0) = False</code>")
));

                        // Registers IntegerToDecimal with an Integer i and a Decimal result. It
                        // has the same flags as IntegerToBoolean and a one-line example, in a
                        // regular literal in the descriptor and a verbatim one in the factory.
                        functions.Add(new BuiltinFunctionDescriptor("IntegerToDecimal", "Data Conversion", true, true, true, true, true, true,
                          "Converts Integer 'i' to a Decimal value.",
                          "<code>IntegerToDecimal(200) = 200</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("i", "The value to be converted", "TypeKind.Integer", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IntegerToDecimal", "Converts Integer 'i' to a Decimal value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "i", TypeKind.Integer, false, "The value to be converted", false),
                                },
                                15018, @"<code>IntegerToDecimal(200) = 200</code>")
));

                        // Registers IntegerToIdentifier with an Integer i and an EntityReference
                        // result. Its trailing flag is true and its flags agree at true, true,
                        // false, following the same pattern as LongIntegerToIdentifier.
                        functions.Add(new BuiltinFunctionDescriptor("IntegerToIdentifier", "Data Conversion", true, true, false, true, true, true,
                          "Converts Integer 'i' to an Integer Identifier.",
                          "<code>IntegerToIdentifier(5) = 5</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("i", "The value to be converted", "TypeKind.Integer", false),
                          },
                          "TypeKind.EntityReference",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IntegerToIdentifier", "Converts Integer 'i' to an Integer Identifier.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.EntityReference, true,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "i", TypeKind.Integer, false, "The value to be converted", false),
                                },
                                15018, @"<code>IntegerToIdentifier(5) = 5</code>")
));

                        // Registers IntegerToText with an Integer i and a Text result, using the
                        // all-true descriptor against the third-false factory flags. It is the
                        // last IntegerTo entry before the parameterless Null entries.
                        functions.Add(new BuiltinFunctionDescriptor("IntegerToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Integer 'i' to a Text value.",
                          "<code>IntegerToText(200) = \"200\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("i", "The value to be converted", "TypeKind.Integer", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "IntegerToText", "Converts Integer 'i' to a Text value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "i", TypeKind.Integer, false, "The value to be converted", false),
                                },
                                15018, @"<code>IntegerToText(200) = ""200""</code>")
));

                        // Registers NullDate with no parameters and a Date result. It has an empty
                        // descriptor array, the factory overload without a parameter array, and a
                        // true trailing flag. Its descriptor sets all six flags, while the factory
                        // passes false third.
                        functions.Add(new BuiltinFunctionDescriptor("NullDate", "Data Conversion", true, true, true, true, true, true,
                          "Returns a null Date value.",
                          "<code>NullDate() = #1900-01-01#</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Date",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "NullDate", "Returns a null Date value.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Date, true,
                                15018, @"<code>NullDate() = #1900-01-01#</code>")
));

                        // Registers NullIdentifier with no parameters and an EntityReference
                        // result. Its flags agree at true, true, false, true, true, true, and its
                        // trailing flag is true. Its description says it suits both integer and
                        // long integer identifiers, but the kind declared here is EntityReference
                        // only.
                        functions.Add(new BuiltinFunctionDescriptor("NullIdentifier", "Data Conversion", true, true, false, true, true, true,
                          "Returns a null Identifier valid for Integer and Long Integer Identifiers.",
                          "<code>NullIdentifier() = 0</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.EntityReference",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "NullIdentifier", "Returns a null Identifier valid for Integer and Long Integer Identifiers.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.EntityReference, true,
                                15018, @"<code>NullIdentifier() = 0</code>")
));

                        // Registers NullObject with no parameters and an Object result. Its flags
                        // are false, false, false, true, true, true on both sides and its trailing
                        // flag is true. The example is an assignment statement, not a value.
                        functions.Add(new BuiltinFunctionDescriptor("NullObject", "Data Conversion", false, false, false, true, true, true,
                          "Returns a null Object value.",
                          "<code>ObjectVariable = NullObject()</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Object",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "NullObject", "Returns a null Object value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Object, true,
                                15018, @"<code>ObjectVariable = NullObject()</code>")
));

                        // Registers NullBinary with no parameters and a BinaryData result, the
                        // only use of BinaryData in this catalogue. Its flags and trailing flag
                        // match NullObject's.
                        functions.Add(new BuiltinFunctionDescriptor("NullBinary", "Data Conversion", false, false, false, true, true, true,
                          "Returns a null Binary Data value.",
                          "<code>BinaryDataVariable = NullBinary()</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.BinaryData",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "NullBinary", "Returns a null Binary Data value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.BinaryData, true,
                                15018, @"<code>BinaryDataVariable = NullBinary()</code>")
));

                        // Registers NullTextIdentifier with no parameters and an
                        // EntityReferenceText result. Its flags agree at true, true, false, and
                        // its trailing flag is true. The example's empty string is written as
                        // escaped quotes in the descriptor and as doubled quotes in the factory.
                        functions.Add(new BuiltinFunctionDescriptor("NullTextIdentifier", "Data Conversion", true, true, false, true, true, true,
                          "Returns a null Text Identifier.",
                          "<code>NullTextIdentifier() = \"\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.EntityReferenceText",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "NullTextIdentifier", "Returns a null Text Identifier.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.EntityReferenceText, true,
                                15018, @"<code>NullTextIdentifier() = """"</code>")
));

                        // Registers TextToDate with a Text t and a Date result, with flags
                        // agreeing at true, true, false. The description contains a typographic
                        // apostrophe, a non-ASCII character, in both copies, so the source
                        // encoding must keep it when the file is saved.
                        functions.Add(new BuiltinFunctionDescriptor("TextToDate", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to a Date value.<br/>If 't' can't be converted to a valid Date value, the function will return the Date default value. To check if the conversion is possible you can use the TextToDateValidate function.<br/>You should check the limits of the Date data type. You should also ensure that the date you type in the argument complies with the default date format (yyyy-mm-dd, yyyy/mm/dd, and yyyy.mm.dd) or the server’s environment configuration.",
                          "<code>TextToDate(\"2002-01-01\") = #2002-01-01#<br/>TextToDate(\"2002/01/01\") = #2002-01-01#<br/>TextToDate(\"2002.01.01\") = #2002-01-01#<br/>TextToDate(\"2002-25-01\") = #1900-01-01#<br/>TextToDate(\"2002/02/31\") = #1900-01-01#<br/>TextToDate(\"10000.01.01\") = #1900-01-01#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Date",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToDate", "Converts Text 't' to a Date value.<br/>If 't' can't be converted to a valid Date value, the function will return the Date default value. To check if the conversion is possible you can use the TextToDateValidate function.<br/>You should check the limits of the Date data type. You should also ensure that the date you type in the argument complies with the default date format (yyyy-mm-dd, yyyy/mm/dd, and yyyy.mm.dd) or the server’s environment configuration.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Date, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToDate(""2002-01-01"") = #2002-01-01#<br/>TextToDate(""2002/01/01"") = #2002-01-01#<br/>TextToDate(""2002.01.01"") = #2002-01-01#<br/>TextToDate(""2002-25-01"") = #1900-01-01#<br/>TextToDate(""2002/02/31"") = #1900-01-01#<br/>TextToDate(""10000.01.01"") = #1900-01-01#</code>")
));

                        // Registers TextToDateTime with a Text t and a DateTime result. Its flags
                        // agree at true, true, false, and it has the same non-ASCII apostrophe in
                        // both description copies. The accepted formats listed in the description
                        // are only help text; no format data reaches either constructor.
                        functions.Add(new BuiltinFunctionDescriptor("TextToDateTime", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to a Date Time value.<br/>If 't' can't be converted to a valid Date Time value, the function will return a Date Time default value. To check if the conversion is possible you can use the TextToDateTimeValidate function.<br/>You should check the limits of the Date Time data type. You should also ensure that the Date Time you type in the argument complies with the default Date Time format (yyyy-mm-dd hh:mm:ss, yyyy/mm/dd hh:mm:ss, and yyyy.mm.dd hh:mm:ss) or the server’s environment configuration.",
                          "<code>TextToDateTime(\"2002-01-01 01:01:01\") = #2002-01-01 01:01:01#<br/>TextToDateTime(\"2002/01/01 01:01:01\") = #2002-01-01 01:01:01#<br/>TextToDateTime(\"2002.01.01 01:01:01\") = #2002-01-01 01:01:01#<br/>TextToDateTime(\"20-01-01 01:01:01\") = #1900-01-01 00:00:00#<br/>TextToDateTime(\"date time\") = #1900-01-01 00:00:00#<br/>TextToDateTime(\"2002.1.1 1-1-1\") = #1900-01-01 00:00:00#<br/>TextToDateTime(\"2002-01-01\") = #2002-01-01 00:00:00#<br/>TextToDateTime(\"01-01-01\") = #1900-01-01 00:00:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.DateTime",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToDateTime", "Converts Text 't' to a Date Time value.<br/>If 't' can't be converted to a valid Date Time value, the function will return a Date Time default value. To check if the conversion is possible you can use the TextToDateTimeValidate function.<br/>You should check the limits of the Date Time data type. You should also ensure that the Date Time you type in the argument complies with the default Date Time format (yyyy-mm-dd hh:mm:ss, yyyy/mm/dd hh:mm:ss, and yyyy.mm.dd hh:mm:ss) or the server’s environment configuration.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.DateTime, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToDateTime(""2002-01-01 01:01:01"") = #2002-01-01 01:01:01#<br/>TextToDateTime(""2002/01/01 01:01:01"") = #2002-01-01 01:01:01#<br/>TextToDateTime(""2002.01.01 01:01:01"") = #2002-01-01 01:01:01#<br/>TextToDateTime(""20-01-01 01:01:01"") = #1900-01-01 00:00:00#<br/>TextToDateTime(""date time"") = #1900-01-01 00:00:00#<br/>TextToDateTime(""2002.1.1 1-1-1"") = #1900-01-01 00:00:00#<br/>TextToDateTime(""2002-01-01"") = #2002-01-01 00:00:00#<br/>TextToDateTime(""01-01-01"") = #1900-01-01 00:00:00#</code>")
));

                        // Registers TextToDateTimeValidate with a Text t and a Boolean result,
                        // using the Validate flags. Its example inputs follow TextToDateTime's one
                        // for one, and that correspondence exists only in the two text copies.
                        functions.Add(new BuiltinFunctionDescriptor("TextToDateTimeValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Text 't' can be converted to a Date Time value.",
                          "<code>TextToDateTimeValidate(\"2002-01-01 01:01:01\") = True<br/>TextToDateTimeValidate(\"2002/01/01 01:01:01\") = True<br/>TextToDateTimeValidate(\"2002.01.01 01:01:01\") = True<br/>TextToDateTimeValidate(\"20-01-01 01:01:01\") = False<br/>TextToDateTimeValidate(\"date time\") = False<br/>TextToDateTimeValidate(\"2002.1.1 1-1-1\") = False<br/>TextToDateTimeValidate(\"2002-01-01\") = True<br/>TextToDateTimeValidate(\"01-01-01\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToDateTimeValidate", "Returns true if Text 't' can be converted to a Date Time value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToDateTimeValidate(""2002-01-01 01:01:01"") = True<br/>TextToDateTimeValidate(""2002/01/01 01:01:01"") = True<br/>TextToDateTimeValidate(""2002.01.01 01:01:01"") = True<br/>TextToDateTimeValidate(""20-01-01 01:01:01"") = False<br/>TextToDateTimeValidate(""date time"") = False<br/>TextToDateTimeValidate(""2002.1.1 1-1-1"") = False<br/>TextToDateTimeValidate(""2002-01-01"") = True<br/>TextToDateTimeValidate(""01-01-01"") = False</code>")
));

                        // Registers TextToDateValidate with a Text t and a Boolean result, using
                        // the Validate flags. It comes after TextToDateTimeValidate, so in the
                        // list the DateTime validator sits before the Date validator.
                        functions.Add(new BuiltinFunctionDescriptor("TextToDateValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Text 't' can be converted to a Date value.",
                          "<code>TextToDateValidate(\"2002-01-01\") = True<br/>TextToDateValidate(\"2002/01/01\") = True<br/>TextToDateValidate(\"2002.01.01\") = True<br/>TextToDateValidate(\"2002-25-01\") = False<br/>TextToDateValidate(\"2002/02/31\") = False<br/>TextToDateValidate(\"10000.01.01\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToDateValidate", "Returns true if Text 't' can be converted to a Date value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToDateValidate(""2002-01-01"") = True<br/>TextToDateValidate(""2002/01/01"") = True<br/>TextToDateValidate(""2002.01.01"") = True<br/>TextToDateValidate(""2002-25-01"") = False<br/>TextToDateValidate(""2002/02/31"") = False<br/>TextToDateValidate(""10000.01.01"") = False</code>")
));

                        // Registers TextToDecimal with a Text t and a Decimal result, with flags
                        // agreeing at true, true, false. Its description is a regular literal in
                        // both copies with several escaped quotes around the separator character,
                        // so both copies hold the same characters there.
                        functions.Add(new BuiltinFunctionDescriptor("TextToDecimal", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to a Decimal value. The only allowed decimal separator is \"\".\"\" (period).<br/>If 't' is outside the boundaries of Decimal values, the function returns the Decimal default value. However, if you use TextToDecimal in an Aggregate and 't' is outside the boundaries of Decimal values, the function throws an exception. To check if the conversion is possible, use the TextToDecimalValidate function.",
                          "<code>TextToDecimal(\"200\") = 200<br/>TextToDecimal(\"-200\") = -200<br/>TextToDecimal(\"200.482\") = 200.482<br/>TextToDecimal(\"-200.482\") = -200.482<br/>TextToDecimal(\"0.99999999\") = 0.99999999<br/>TextToDecimal(\"abc\") = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Decimal",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToDecimal", "Converts Text 't' to a Decimal value. The only allowed decimal separator is \"\".\"\" (period).<br/>If 't' is outside the boundaries of Decimal values, the function returns the Decimal default value. However, if you use TextToDecimal in an Aggregate and 't' is outside the boundaries of Decimal values, the function throws an exception. To check if the conversion is possible, use the TextToDecimalValidate function.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Decimal, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToDecimal(""200"") = 200<br/>TextToDecimal(""-200"") = -200<br/>TextToDecimal(""200.482"") = 200.482<br/>TextToDecimal(""-200.482"") = -200.482<br/>TextToDecimal(""0.99999999"") = 0.99999999<br/>TextToDecimal(""abc"") = 0</code>")
));

                        // Registers TextToDecimalValidate with a Text t and a Boolean result.
                        // Unlike the other entries, its factory example is a regular literal, not
                        // a verbatim one, so its \t escape is read as a tab in both copies and its
                        // quotes are backslash-escaped on both sides.
                        functions.Add(new BuiltinFunctionDescriptor("TextToDecimalValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Text 't' can be converted to a Decimal value.",
                          "<code>TextToDecimalValidate(\"200\")\t= True<br/>TextToDecimalValidate(\"-200\") = True<br/>TextToDecimalValidate(\"200.482\") = True<br/>TextToDecimalValidate(\"-200.482\") = True<br/>TextToDecimalValidate(\"0.99999999\") = True<br/>TextToDecimalValidate(\"abc\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToDecimalValidate", "Returns true if Text 't' can be converted to a Decimal value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, "<code>TextToDecimalValidate(\"200\")\t= True<br/>TextToDecimalValidate(\"-200\") = True<br/>TextToDecimalValidate(\"200.482\") = True<br/>TextToDecimalValidate(\"-200.482\") = True<br/>TextToDecimalValidate(\"0.99999999\") = True<br/>TextToDecimalValidate(\"abc\") = False</code>")
));

                        // Registers TextToIdentifier with a Text t and an EntityReferenceText
                        // result. Its trailing flag is true and its flags agree at true, true,
                        // false, following the same pattern as the other conversions that return
                        // an identifier kind.
                        functions.Add(new BuiltinFunctionDescriptor("TextToIdentifier", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to a Text Identifier.",
                          "<code>TextToIdentifier(\"NEW\") = 'NEW'</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.EntityReferenceText",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToIdentifier", "Converts Text 't' to a Text Identifier.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.EntityReferenceText, true,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToIdentifier(""NEW"") = 'NEW'</code>")
));

                        // Registers TextToInteger with a Text t and an Integer result, with flags
                        // agreeing at true, true, false. The difference between aggregate and
                        // non-aggregate results that the description states is help text only; no
                        // flag in this entry names it.
                        functions.Add(new BuiltinFunctionDescriptor("TextToInteger", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to an Integer value.<br/>If 't' is outside the boundaries of Integer values, the function returns the Integer default value. However, if you use TextToInteger in an Aggregate and 't' is outside the boundaries of Integer values, the function throws an exception. To check if the conversion is possible, use the TextToIntegerValidate function.",
                          "<code>TextToInteger(\"200\") = 200<br/>TextToInteger(\"-200\") = -200<br/>TextToInteger(\"200.482\") = 0<br/>TextToInteger(\"not a number\") = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Integer",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToInteger", "Converts Text 't' to an Integer value.<br/>If 't' is outside the boundaries of Integer values, the function returns the Integer default value. However, if you use TextToInteger in an Aggregate and 't' is outside the boundaries of Integer values, the function throws an exception. To check if the conversion is possible, use the TextToIntegerValidate function.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Integer, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToInteger(""200"") = 200<br/>TextToInteger(""-200"") = -200<br/>TextToInteger(""200.482"") = 0<br/>TextToInteger(""not a number"") = 0</code>")
));

                        // Registers TextToLongInteger with a Text t and a LongInteger result, with
                        // the same flags as TextToInteger. It is placed before
                        // TextToIntegerValidate, so converters and validators are interleaved
                        // here, not grouped.
                        functions.Add(new BuiltinFunctionDescriptor("TextToLongInteger", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to a Long Integer value.<br/>If 't' is outside the boundaries of Long Integer values, the function returns the Long Integer default value. However, if you use TextToLongInteger in an Aggregate and 't' is outside the boundaries of Long Integer values, the function throws an exception. To check if the conversion is possible, use the TextToLongIntegerValidate function.",
                          "<code>TextToLongInteger(\"200\") = 200<br/>TextToLongInteger(\"-200\") = -200<br/>TextToLongInteger(\"56452455841359874121\") = 0<br/>TextToLongInteger(\"not a number\") = 0</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.LongInteger",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToLongInteger", "Converts Text 't' to a Long Integer value.<br/>If 't' is outside the boundaries of Long Integer values, the function returns the Long Integer default value. However, if you use TextToLongInteger in an Aggregate and 't' is outside the boundaries of Long Integer values, the function throws an exception. To check if the conversion is possible, use the TextToLongIntegerValidate function.", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.LongInteger, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToLongInteger(""200"") = 200<br/>TextToLongInteger(""-200"") = -200<br/>TextToLongInteger(""56452455841359874121"") = 0<br/>TextToLongInteger(""not a number"") = 0</code>")
));

                        // Registers TextToIntegerValidate with a Text t and a Boolean result,
                        // using the Validate flags false, false, false, true, true, true on both
                        // sides.
                        functions.Add(new BuiltinFunctionDescriptor("TextToIntegerValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Text 't' can be converted to an Integer value.",
                          "<code>TextToIntegerValidate(\"200\") = True<br/>TextToIntegerValidate(\"-200\") = True<br/>TextToIntegerValidate(\"200.482\") = False<br/>TextToIntegerValidate(\"not a number\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToIntegerValidate", "Returns true if Text 't' can be converted to an Integer value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToIntegerValidate(""200"") = True<br/>TextToIntegerValidate(""-200"") = True<br/>TextToIntegerValidate(""200.482"") = False<br/>TextToIntegerValidate(""not a number"") = False</code>")
));

                        // Registers TextToLongIntegerValidate with a Text t and a Boolean result,
                        // using the Validate flags. Its example inputs match TextToLongInteger's
                        // list.
                        functions.Add(new BuiltinFunctionDescriptor("TextToLongIntegerValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Text 't' can be converted to a Long Integer value.",
                          "<code>TextToLongIntegerValidate(\"200\") = True<br/>TextToLongIntegerValidate(\"-200\") = True<br/>TextToLongIntegerValidate(\"56452455841359874121\") = False<br/>TextToLongIntegerValidate(\"not a number\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToLongIntegerValidate", "Returns true if Text 't' can be converted to a Long Integer value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToLongIntegerValidate(""200"") = True<br/>TextToLongIntegerValidate(""-200"") = True<br/>TextToLongIntegerValidate(""56452455841359874121"") = False<br/>TextToLongIntegerValidate(""not a number"") = False</code>")
));

                        // Registers TextToTime with a Text t and a Time result, with flags
                        // agreeing at true, true, false. Its example shows a default Time for
                        // malformed input, as display text only.
                        functions.Add(new BuiltinFunctionDescriptor("TextToTime", "Data Conversion", true, true, false, true, true, true,
                          "Converts Text 't' to a Time value.<br/>If 't' can't be converted to a valid Time value, the function will return the Time default value. To check if the conversion is possible you can use the TextToTimeValidate function.<br/>You should check the limits of the Time data type. You should also ensure that the Time you type in the argument complies with the Time format (hh:mm:ss).",
                          "<code>TextToTime(\"12:12:12\") = #12:12:12#<br/>TextToTime(\"23:68:12\") = #00:00:00#<br/>TextToTime(\"0-0-0\") = #00:00:00#<br/>TextToTime(\"abc\") = #00:00:00#</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Time",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToTime", "Converts Text 't' to a Time value.<br/>If 't' can't be converted to a valid Time value, the function will return the Time default value. To check if the conversion is possible you can use the TextToTimeValidate function.<br/>You should check the limits of the Time data type. You should also ensure that the Time you type in the argument complies with the Time format (hh:mm:ss).", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Time, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToTime(""12:12:12"") = #12:12:12#<br/>TextToTime(""23:68:12"") = #00:00:00#<br/>TextToTime(""0-0-0"") = #00:00:00#<br/>TextToTime(""abc"") = #00:00:00#</code>")
));

                        // Registers TextToTimeValidate with a Text t and a Boolean result, using
                        // the Validate flags. It is the last Validate entry in Data Conversion.
                        functions.Add(new BuiltinFunctionDescriptor("TextToTimeValidate", "Data Conversion", false, false, false, true, true, true,
                          "Returns true if Text 't' can be converted to a Time value.",
                          "<code>TextToTimeValidate(\"12:12:12\") = True<br/>TextToTimeValidate(\"23:68:12\") = False<br/>TextToTimeValidate(\"0-0-0\") = False<br/>TextToTimeValidate(\"abc\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TextToTimeValidate", "Returns true if Text 't' can be converted to a Time value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Text, false, "The value to be converted", false),
                                },
                                15018, @"<code>TextToTimeValidate(""12:12:12"") = True<br/>TextToTimeValidate(""23:68:12"") = False<br/>TextToTimeValidate(""0-0-0"") = False<br/>TextToTimeValidate(""abc"") = False</code>")
));

                        // Registers TimeToText with a Time t and a Text result. Its descriptor
                        // sets all six flags and its factory third flag is false. The
                        // description's format string sits inside escaped quotes in a regular
                        // literal in both copies.
                        functions.Add(new BuiltinFunctionDescriptor("TimeToText", "Data Conversion", true, true, true, true, true, true,
                          "Converts Time 't' to a Text value in the format \"HH:mm:ss\".",
                          "<code>TimeToText(#12:30:24#) = \"12:30:24\"<br/>TimeToText(#2015-07-02 12:30:34#) = \"12:30:34\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("t", "The value to be converted", "TypeKind.Time", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "TimeToText", "Converts Time 't' to a Text value in the format \"HH:mm:ss\".", (RuntimeKind)(-1), true, true, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "t", TypeKind.Time, false, "The value to be converted", false),
                                },
                                15018, @"<code>TimeToText(#12:30:24#) = ""12:30:24""<br/>TimeToText(#2015-07-02 12:30:34#) = ""12:30:34""</code>")
));

                        // Registers ToObject with one parameter exp whose type is given as the
                        // string "ConstantTypeSignature.SignatureType.Generic" in the descriptor.
                        // The factory passes the ConstantTypeSignature.SignatureType.Generic
                        // member in the parameter-type slot where other entries pass a TypeKind,
                        // so that slot accepts both. The result is Object and the example is
                        // empty.
                        functions.Add(new BuiltinFunctionDescriptor("ToObject", "Data Conversion", false, false, false, true, true, true,
                          "Converts expression 'exp' to an Object value.",
                          "",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("exp", "The element to be converted", "ConstantTypeSignature.SignatureType.Generic", false),
                          },
                          "TypeKind.Object",
                          (parent, context) => new BuiltinFunction(parent, context, "Data Conversion", "ToObject", "Converts expression 'exp' to an Object value.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Object, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "exp", ConstantTypeSignature.SignatureType.Generic, false, "The element to be converted", false),
                                },
                                15018, @"")
));

                        // Registers FormatCurrency, the first of six Format entries, all of which
                        // pass 15020. It takes five required parameters: a Currency value, the
                        // only Currency parameter in the catalogue, then Text symbol, Integer
                        // decimal_digits, Text decimal_separator and Text group_separator. The
                        // result is Text, with flags false, false, false, true, true, true on both
                        // sides.
                        functions.Add(new BuiltinFunctionDescriptor("FormatCurrency", "Format", false, false, false, true, true, true,
                          "Builds a Text output of the specified Currency 'value', preceded by the currency 'symbol', using 'decimal_digits' after the decimal point. The decimal point is specified using 'decimal_separator', while the thousands can be separated with the 'group_separator'.<br/><br/>When rounding, the function behaves differently depending on where you use it:<br/><br/>- In the <b>application server</b>, it applies the method round half up (rounds to the nearest integer, 0.5 rounds up).<br/>- In <b>client-side logic</b>, it applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).",
                          "<code>FormatCurrency(1.2, \"$\", 1, \"#\", \".\") = \"$1#2\"<br/>FormatCurrency(1.2, \"$\", 3, \",\", \".\") = \"$1,200\"<br/>FormatCurrency(1.24, \"$\", 1, \",\", \".\") = \"$1,2\"<br/>FormatCurrency(1.25, \"$\", 1, \",\", \".\") = \"$1,3\" (in the application server) or \"$1,2\" (in client-side logic)<br/>FormatCurrency(1.251, \"$\", 1, \",\", \".\") = \"$1,3\"<br/>FormatCurrency(1.35, \"$\", 1, \",\", \".\") = \"$1,4\"<br/>FormatCurrency(12345.67, \"$\", 2, \",\", \".\") = \"$12.345,67\"<br/>FormatCurrency(-12345.67, \"$\", 2, \",\", \".\") = \"$-12.345,67\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The Currency value to be formatted.", "TypeKind.Currency", false),
  new BuiltinFunctionParameterDescriptor("symbol", "The currency symbol.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("decimal_digits", "The number of decimal digits.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("decimal_separator", "The decimal separator symbol.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("group_separator", "The group separator symbol.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Format", "FormatCurrency", "Builds a Text output of the specified Currency 'value', preceded by the currency 'symbol', using 'decimal_digits' after the decimal point. The decimal point is specified using 'decimal_separator', while the thousands can be separated with the 'group_separator'.<br/><br/>When rounding, the function behaves differently depending on where you use it:<br/><br/>- In the <b>application server</b>, it applies the method round half up (rounds to the nearest integer, 0.5 rounds up).<br/>- In <b>client-side logic</b>, it applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.Currency, false, "The Currency value to be formatted.", false),
  new BuiltinFunctionParameter(parent, context, "symbol", TypeKind.Text, false, "The currency symbol.", false),
  new BuiltinFunctionParameter(parent, context, "decimal_digits", TypeKind.Integer, false, "The number of decimal digits.", false),
  new BuiltinFunctionParameter(parent, context, "decimal_separator", TypeKind.Text, false, "The decimal separator symbol.", false),
  new BuiltinFunctionParameter(parent, context, "group_separator", TypeKind.Text, false, "The group separator symbol.", false),
                                },
                                15020, @"<code>FormatCurrency(1.2, ""$"", 1, ""#"", ""."") = ""$1#2""<br/>FormatCurrency(1.2, ""$"", 3, "","", ""."") = ""$1,200""<br/>FormatCurrency(1.24, ""$"", 1, "","", ""."") = ""$1,2""<br/>FormatCurrency(1.25, ""$"", 1, "","", ""."") = ""$1,3"" (in the application server) or ""$1,2"" (in client-side logic)<br/>FormatCurrency(1.251, ""$"", 1, "","", ""."") = ""$1,3""<br/>FormatCurrency(1.35, ""$"", 1, "","", ""."") = ""$1,4""<br/>FormatCurrency(12345.67, ""$"", 2, "","", ""."") = ""$12.345,67""<br/>FormatCurrency(-12345.67, ""$"", 2, "","", ""."") = ""$-12.345,67""</code>")
));

                        // Registers FormatDecimal with four required parameters: Decimal value,
                        // Integer decimal_digits and two Text separators. These are
                        // FormatCurrency's parameters without symbol, and value is Decimal instead
                        // of Currency. The help text describing rounding in the application server
                        // and on the client is copied into both calls.
                        functions.Add(new BuiltinFunctionDescriptor("FormatDecimal", "Format", false, false, false, true, true, true,
                          "Builds a Text output of the specified Decimal 'value', using 'decimal_digits' after the decimal point. The decimal point is specified using 'decimal_separator', while the thousands can be separated with the 'group_separator'.<br/><br/>When rounding, the function behaves differently depending on where you use it:<br/><br/>- In the <b>application server</b>, it applies the method round half up (rounds to the nearest integer, 0.5 rounds up).<br/>- In <b>client-side logic</b>, it applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).",
                          "<code>FormatDecimal(1.2, 1, \"#\", \".\") = \"1#2\"<br/>FormatDecimal(1.2, 3, \",\", \".\") = \"1,200\"<br/>FormatDecimal(1.24, 1, \",\", \".\") = \"1,2\"<br/>FormatDecimal(1.25, 1, \",\", \".\") = \"1,3\" (in the application server) or \"1,2\" (in client-side logic)<br/>FormatDecimal(1.251, 1, \",\", \".\") = \"1,3\"<br/>FormatDecimal(1.35, 1, \",\", \".\") = \"1,4\"<br/>FormatDecimal(12345.67, 2, \",\", \".\") = \"12.345,67\"<br/>FormatDecimal(-12345.67, 2, \",\", \".\") = \"-12.345,67\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The Decimal value to be formatted.", "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("decimal_digits", "The number of decimal digits.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("decimal_separator", "The decimal separator symbol.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("group_separator", "The group separator symbol.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Format", "FormatDecimal", "Builds a Text output of the specified Decimal 'value', using 'decimal_digits' after the decimal point. The decimal point is specified using 'decimal_separator', while the thousands can be separated with the 'group_separator'.<br/><br/>When rounding, the function behaves differently depending on where you use it:<br/><br/>- In the <b>application server</b>, it applies the method round half up (rounds to the nearest integer, 0.5 rounds up).<br/>- In <b>client-side logic</b>, it applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.Decimal, false, "The Decimal value to be formatted.", false),
  new BuiltinFunctionParameter(parent, context, "decimal_digits", TypeKind.Integer, false, "The number of decimal digits.", false),
  new BuiltinFunctionParameter(parent, context, "decimal_separator", TypeKind.Text, false, "The decimal separator symbol.", false),
  new BuiltinFunctionParameter(parent, context, "group_separator", TypeKind.Text, false, "The group separator symbol.", false),
                                },
                                15020, @"<code>FormatDecimal(1.2, 1, ""#"", ""."") = ""1#2""<br/>FormatDecimal(1.2, 3, "","", ""."") = ""1,200""<br/>FormatDecimal(1.24, 1, "","", ""."") = ""1,2""<br/>FormatDecimal(1.25, 1, "","", ""."") = ""1,3"" (in the application server) or ""1,2"" (in client-side logic)<br/>FormatDecimal(1.251, 1, "","", ""."") = ""1,3""<br/>FormatDecimal(1.35, 1, "","", ""."") = ""1,4""<br/>FormatDecimal(12345.67, 2, "","", ""."") = ""12.345,67""<br/>FormatDecimal(-12345.67, 2, "","", ""."") = ""-12.345,67""</code>")
));

                        // Registers FormatPercent with three required parameters: Decimal value,
                        // Integer decimal_digits and Text decimal_separator. It has no group
                        // separator, unlike FormatDecimal. Its flags and 15020 match the other
                        // Format entries.
                        functions.Add(new BuiltinFunctionDescriptor("FormatPercent", "Format", false, false, false, true, true, true,
                          "Builds a Text output of the specified Decimal 'value', followed by '%' using 'decimal_digits' after the decimal point. The decimal point is specified using 'decimal_separator'.<br/><br/>When rounding, the function behaves differently depending on where you use it:<br/><br/>- In the <b>application server</b>, it applies the method round half up (rounds to the nearest integer, 0.5 rounds up).<br/>- In <b>client-side logic</b>, it applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).",
                          "<code>FormatPercent(0.12, 3, \"#\") = \"12#000%\"<br/>FormatPercent(0.124, 0, \",\") = \"12%\"<br/>FormatPercent(0.125, 0, \",\") = \"13%\" (in the application server) or \"12%\" (in client-side logic)<br/>FormatPercent(0.1251, 0, \",\") = \"13%\"<br/>FormatPercent(0.135, 0, \",\") = \"14%\"<br/>FormatPercent(12345.6789, 2, \",\") = \"1234567,89%\"<br/>FormatPercent(-12345.6789, 2, \",\") = \"-1234567,89%\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The Decimal value to format as a percentage.", "TypeKind.Decimal", false),
  new BuiltinFunctionParameterDescriptor("decimal_digits", "The number of decimal digits to use.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("decimal_separator", "The symbol to use as decimal separator.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Format", "FormatPercent", "Builds a Text output of the specified Decimal 'value', followed by '%' using 'decimal_digits' after the decimal point. The decimal point is specified using 'decimal_separator'.<br/><br/>When rounding, the function behaves differently depending on where you use it:<br/><br/>- In the <b>application server</b>, it applies the method round half up (rounds to the nearest integer, 0.5 rounds up).<br/>- In <b>client-side logic</b>, it applies the method round half to even (rounds to the nearest integer, 0.5 rounds to the nearest even integer).", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.Decimal, false, "The Decimal value to format as a percentage.", false),
  new BuiltinFunctionParameter(parent, context, "decimal_digits", TypeKind.Integer, false, "The number of decimal digits to use.", false),
  new BuiltinFunctionParameter(parent, context, "decimal_separator", TypeKind.Text, false, "The symbol to use as decimal separator.", false),
                                },
                                15020, @"<code>FormatPercent(0.12, 3, ""#"") = ""12#000%""<br/>FormatPercent(0.124, 0, "","") = ""12%""<br/>FormatPercent(0.125, 0, "","") = ""13%"" (in the application server) or ""12%"" (in client-side logic)<br/>FormatPercent(0.1251, 0, "","") = ""13%""<br/>FormatPercent(0.135, 0, "","") = ""14%""<br/>FormatPercent(12345.6789, 2, "","") = ""1234567,89%""<br/>FormatPercent(-12345.6789, 2, "","") = ""-1234567,89%""</code>")
));

                        // Registers FormatPhoneNumber with seven required parameters, the most of
                        // any entry: Text value, three Integer digit counts, then three Text
                        // separators. The two arrays must keep this exact order, counts before
                        // separators, because positions are not matched by name anywhere here.
                        functions.Add(new BuiltinFunctionDescriptor("FormatPhoneNumber", "Format", false, false, false, true, true, true,
                          "Builds a Text output of the specified phone number Text 'value', starting with the international separator 'int_separator', followed by the first 'int_code_digits' of 'value', then the 'area_separator', then the following 'area_code_digits' of 'value', then the 'phone_separator' and finally the following 'phone_digits' of 'value'.",
                          "<code>FormatPhoneNumber(\"351214153737\", 3, 2, 7, \"+\", \"-\", \".\") = \"+351-21.4153737\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The phone number to be formatted.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("int_code_digits", "The number of digits composing the international code.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("area_code_digits", "The number of digits composing the area code.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("phone_digits", "The number of digits composing the phone number without international or area codes.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("int_separator", "The symbol for the international code.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("area_separator", "The symbol to use as separator between the international code and the area code.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("phone_separator", "The symbol to use as separator between the area code and the phone number.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Format", "FormatPhoneNumber", "Builds a Text output of the specified phone number Text 'value', starting with the international separator 'int_separator', followed by the first 'int_code_digits' of 'value', then the 'area_separator', then the following 'area_code_digits' of 'value', then the 'phone_separator' and finally the following 'phone_digits' of 'value'.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.Text, false, "The phone number to be formatted.", false),
  new BuiltinFunctionParameter(parent, context, "int_code_digits", TypeKind.Integer, false, "The number of digits composing the international code.", false),
  new BuiltinFunctionParameter(parent, context, "area_code_digits", TypeKind.Integer, false, "The number of digits composing the area code.", false),
  new BuiltinFunctionParameter(parent, context, "phone_digits", TypeKind.Integer, false, "The number of digits composing the phone number without international or area codes.", false),
  new BuiltinFunctionParameter(parent, context, "int_separator", TypeKind.Text, false, "The symbol for the international code.", false),
  new BuiltinFunctionParameter(parent, context, "area_separator", TypeKind.Text, false, "The symbol to use as separator between the international code and the area code.", false),
  new BuiltinFunctionParameter(parent, context, "phone_separator", TypeKind.Text, false, "The symbol to use as separator between the area code and the phone number.", false),
                                },
                                15020, @"<code>FormatPhoneNumber(""351214153737"", 3, 2, 7, ""+"", ""-"", ""."") = ""+351-21.4153737""</code>")
));

                        // Registers FormatText with five required parameters: Text value, Integer
                        // min_chars and max_chars, Boolean left_padding and Text padding_char.
                        // left_padding is the only Boolean among the Format parameters. The result
                        // is Text.
                        functions.Add(new BuiltinFunctionDescriptor("FormatText", "Format", false, false, false, true, true, true,
                          "Builds a Text output of the specified Text 'value', by limiting it to the specified 'max_chars' count. If 'value' has less than the 'min_chars' characters limit, enough 'padding_char' characters are added to expand the length to that limit. In this case, 'left_padding' determines where the padding should be added.",
                          "<code>FormatText(\"123456789\", 3, 9, True, \"#\") = \"123456789\"<br/>FormatText(\"123456789876\", 3, 9, True, \"#\") = \"456789876\"<br/>FormatText(\"123456789876\", 3, 9, False, \"#\") = \"123456789\"<br/>FormatText(\"12345\", 10, 20, True, \"#\") = \"#####12345\"<br/>FormatText(\"12345\", 10, 20, False, \"#\") = \"12345#####\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The Text to be formatted.", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("min_chars", "The minimum number of characters in the output.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("max_chars", "The maximum number of characters in the output.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("left_padding", "Indicates in which side the Text is padded.", "TypeKind.Boolean", false),
  new BuiltinFunctionParameterDescriptor("padding_char", "The character to use for padding the string to the minimum length.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Format", "FormatText", "Builds a Text output of the specified Text 'value', by limiting it to the specified 'max_chars' count. If 'value' has less than the 'min_chars' characters limit, enough 'padding_char' characters are added to expand the length to that limit. In this case, 'left_padding' determines where the padding should be added.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.Text, false, "The Text to be formatted.", false),
  new BuiltinFunctionParameter(parent, context, "min_chars", TypeKind.Integer, false, "The minimum number of characters in the output.", false),
  new BuiltinFunctionParameter(parent, context, "max_chars", TypeKind.Integer, false, "The maximum number of characters in the output.", false),
  new BuiltinFunctionParameter(parent, context, "left_padding", TypeKind.Boolean, false, "Indicates in which side the Text is padded.", false),
  new BuiltinFunctionParameter(parent, context, "padding_char", TypeKind.Text, false, "The character to use for padding the string to the minimum length.", false),
                                },
                                15020, @"<code>FormatText(""123456789"", 3, 9, True, ""#"") = ""123456789""<br/>FormatText(""123456789876"", 3, 9, True, ""#"") = ""456789876""<br/>FormatText(""123456789876"", 3, 9, False, ""#"") = ""123456789""<br/>FormatText(""12345"", 10, 20, True, ""#"") = ""#####12345""<br/>FormatText(""12345"", 10, 20, False, ""#"") = ""12345#####""</code>")
));

                        // Registers FormatDateTime with a DateTime value and a Text format,
                        // returning Text. Its description is a regular literal in both copies and
                        // writes the escape character as a doubled backslash, which gives one
                        // backslash. The example doubles backslashes in the descriptor and writes
                        // single ones in the verbatim factory literal, so both store the same
                        // text.
                        functions.Add(new BuiltinFunctionDescriptor("FormatDateTime", "Format", false, false, false, true, true, true,
                          "Builds a Text output of the specified Date Time 'value' using the specified 'format'. Formatting pattern can be any combination of the following:<br/>Day:<br/>- d: day without leading zero;<br/>- dd: day WITH leading zero;<br/>- ddd: abbreviated day name;<br/>- dddd: full day name;<br/>Month:<br/>- M: month without leading zero;<br/>- MM: month WITH leading zero;<br/>- MMM: abbreviated month name;<br/>- MMMM: full month name;<br/>Year:<br/>- y: last one or two digits of the year;<br/>- yy: last two digits of the year;<br/>- yyyy: year;<br/>Hour:<br/>- h: hour from 0 to 12 without leading zero;<br/>- hh: hour from 0 to 12 WITH leading zero;<br/>- H: hour from 0 to 24 without leading zero;<br/>- HH: hour from 0 to 24 WITH leading zero;<br/>Minute:<br/>- m: minutes without leading zero;<br/>- mm: minutes WITH leading zero;<br/>Second:<br/>- s: seconds without leading zero;<br/>- ss: seconds WITH leading zero;<br/>AM Designator:<br/>- t: first letter of AM or PM;<br/>- tt: AM or PM.<br/><br/>If you want to output any of these characters then precede it with '\\'.<br/>Changing the environment date format does not change the way the FormatDateTime function formats the dates.",
                          "<code>FormatDateTime(#2015-06-09 10:05:20#, \"ddd, dd MMM yyyy\") = \"Tue, 09 Jun 2015\"<br/>FormatDateTime(CurrDateTime(),\"To\\da\\y i\\s: dddd\") = \"Today is: Tuesday\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The Date Time to be formatted.", "TypeKind.DateTime", false),
  new BuiltinFunctionParameterDescriptor("format", "The formatting pattern.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Format", "FormatDateTime", "Builds a Text output of the specified Date Time 'value' using the specified 'format'. Formatting pattern can be any combination of the following:<br/>Day:<br/>- d: day without leading zero;<br/>- dd: day WITH leading zero;<br/>- ddd: abbreviated day name;<br/>- dddd: full day name;<br/>Month:<br/>- M: month without leading zero;<br/>- MM: month WITH leading zero;<br/>- MMM: abbreviated month name;<br/>- MMMM: full month name;<br/>Year:<br/>- y: last one or two digits of the year;<br/>- yy: last two digits of the year;<br/>- yyyy: year;<br/>Hour:<br/>- h: hour from 0 to 12 without leading zero;<br/>- hh: hour from 0 to 12 WITH leading zero;<br/>- H: hour from 0 to 24 without leading zero;<br/>- HH: hour from 0 to 24 WITH leading zero;<br/>Minute:<br/>- m: minutes without leading zero;<br/>- mm: minutes WITH leading zero;<br/>Second:<br/>- s: seconds without leading zero;<br/>- ss: seconds WITH leading zero;<br/>AM Designator:<br/>- t: first letter of AM or PM;<br/>- tt: AM or PM.<br/><br/>If you want to output any of these characters then precede it with '\\'.<br/>Changing the environment date format does not change the way the FormatDateTime function formats the dates.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.DateTime, false, "The Date Time to be formatted.", false),
  new BuiltinFunctionParameter(parent, context, "format", TypeKind.Text, false, "The formatting pattern.", false),
                                },
                                15020, @"<code>FormatDateTime(#2015-06-09 10:05:20#, ""ddd, dd MMM yyyy"") = ""Tue, 09 Jun 2015""<br/>FormatDateTime(CurrDateTime(),""To\da\y i\s: dddd"") = ""Today is: Tuesday""</code>")
));

                        // Registers EmailAddressCreate, the first of three Email entries. These
                        // pass 0 in the slot where other groups pass a category number. It takes
                        // Text name and Text email and returns Text, with flags false, false,
                        // false, true, false, true on both sides, a pattern used only by this
                        // entry and EmailAddressesConcatenate.
                        functions.Add(new BuiltinFunctionDescriptor("EmailAddressCreate", "Email", false, false, false, true, false, true,
                          "Returns a full email address string containing the display name (usually it's the name of the email address owner) and the email address itself. The resulting full email address may then be used in the Send Email element (action flows) or in the Send Email activity (process flows).<br/>To build a list of email addresses use the EmailAddressesConcatenate built-in function.",
                          "<code>EmailAddressCreate(\"John Smith\", \"john.smith@worldmail.example\") = \"John Smith\" &lt;john.smith@worlmail.example&gt;<br/>EmailAddressCreate(\"Mary Jones\", \"mary.jones@company.example\") = \"Mary Jones\" &lt;mary.jones@company.example&gt;</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("name", "The display name of the email address which usually is the name of the email address owner as, for example, \"John Smith\".", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("email", "The email address itself, for example, john.smith@worldmail.example.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Email", "EmailAddressCreate", "Returns a full email address string containing the display name (usually it's the name of the email address owner) and the email address itself. The resulting full email address may then be used in the Send Email element (action flows) or in the Send Email activity (process flows).<br/>To build a list of email addresses use the EmailAddressesConcatenate built-in function.", (RuntimeKind)(-1), false, false, false, true, false, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "name", TypeKind.Text, false, "The display name of the email address which usually is the name of the email address owner as, for example, \"John Smith\".", false),
  new BuiltinFunctionParameter(parent, context, "email", TypeKind.Text, false, "The email address itself, for example, john.smith@worldmail.example.", false),
                                },
                                0, @"<code>EmailAddressCreate(""John Smith"", ""john.smith@worldmail.example"") = ""John Smith"" &lt;john.smith@worlmail.example&gt;<br/>EmailAddressCreate(""Mary Jones"", ""mary.jones@company.example"") = ""Mary Jones"" &lt;mary.jones@company.example&gt;</code>")
));

                        // Registers EmailAddressesConcatenate with two required Text parameters,
                        // address1 and address2, that have the same description, and a Text
                        // result. Its flags and its 0 match EmailAddressCreate. Its example nests
                        // EmailAddressCreate calls inside display text only.
                        functions.Add(new BuiltinFunctionDescriptor("EmailAddressesConcatenate", "Email", false, false, false, true, false, true,
                          "Returns the concatenation of email addresses, or list of email addresses, into a a new list of email addresses separated by a comma (','). The resulting list may then be used in the Send Email element (action flows) or in the Send Email activity (process flows).",
                          "<code>EmailAddressesConcatenate(EmailAddressCreate(\"John Smith\", \"john.smith@worldmail.example\"), EmailAddressCreate(\"Mary Adams\", \"mary.adams@adamsinc.example\")) = \"John Smith\" &lt;john.smith@worldmail.example&gt;, \"Mary Adams\" &lt;mary.adams@adamsinc.example&gt;</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("address1", "The email address or email addresses list", "TypeKind.Text", false),
  new BuiltinFunctionParameterDescriptor("address2", "The email address or email addresses list", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Email", "EmailAddressesConcatenate", "Returns the concatenation of email addresses, or list of email addresses, into a a new list of email addresses separated by a comma (','). The resulting list may then be used in the Send Email element (action flows) or in the Send Email activity (process flows).", (RuntimeKind)(-1), false, false, false, true, false, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "address1", TypeKind.Text, false, "The email address or email addresses list", false),
  new BuiltinFunctionParameter(parent, context, "address2", TypeKind.Text, false, "The email address or email addresses list", false),
                                },
                                0, @"<code>EmailAddressesConcatenate(EmailAddressCreate(""John Smith"", ""john.smith@worldmail.example""), EmailAddressCreate(""Mary Adams"", ""mary.adams@adamsinc.example"")) = ""John Smith"" &lt;john.smith@worldmail.example&gt;, ""Mary Adams"" &lt;mary.adams@adamsinc.example&gt;</code>")
));

                        // Registers EmailAddressValidate with one Text address and a Boolean
                        // result. Its flags differ from the other two Email entries by having the
                        // fifth slot true, and it also passes 0. The empty-string case stated in
                        // the description is help text only.
                        functions.Add(new BuiltinFunctionDescriptor("EmailAddressValidate", "Email", false, false, false, true, true, true,
                          "Returns true if Text 'address' is a valid email address. Note that EmailAddressValidate(\"\") returns True.<br/>This built-in function implements the validation specified by HTML5 (https://html.spec.whatwg.org/multipage/input.html#valid-e-mail-address) which has a practical approach to RFC 5322.",
                          "<code>EmailAddressValidate(EmailAddressCreate(\"John Smith\", \"john.smith@worldmail.example\")) = True<br/>EmailAddressValidate(\"John Smith &lt;john.smith@&gt;\") = False</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("address", "The email address to validate.", "TypeKind.Text", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Email", "EmailAddressValidate", "Returns true if Text 'address' is a valid email address. Note that EmailAddressValidate(\"\") returns True.<br/>This built-in function implements the validation specified by HTML5 (https://html.spec.whatwg.org/multipage/input.html#valid-e-mail-address) which has a practical approach to RFC 5322.", (RuntimeKind)(-1), false, false, false, true, true, true, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "address", TypeKind.Text, false, "The email address to validate.", false),
                                },
                                0, @"<code>EmailAddressValidate(EmailAddressCreate(""John Smith"", ""john.smith@worldmail.example"")) = True<br/>EmailAddressValidate(""John Smith &lt;john.smith@&gt;"") = False</code>")
));

                        // Registers GetApplicationServerType, the first of eight Environment
                        // entries, all of which pass 15022, a value also used by the URL and
                        // Miscellaneous groups. It takes no parameters, returns Text and has all
                        // six flags false. Its trailing flag is false, even though it uses the
                        // overload without a parameter array.
                        functions.Add(new BuiltinFunctionDescriptor("GetApplicationServerType", "Environment", false, false, false, false, false, false,
                          "Returns \".Net\".",
                          "<code>GetApplicationServerType() = \".Net\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetApplicationServerType", "Returns \".Net\".", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Text, false,
                                15022, @"<code>GetApplicationServerType() = "".Net""</code>")
));

                        // Registers GetCurrentLocale with no parameters and a Text result. Its
                        // flags are false, false, false, false, true, false on both sides, a
                        // pattern also used by GetUserAgent, GetEntryEspaceName,
                        // GetBookmarkableURL, GetOwnerURLPath and GetUserId.
                        functions.Add(new BuiltinFunctionDescriptor("GetCurrentLocale", "Environment", false, false, false, false, true, false,
                          "Returns the name of the current language locale of the user session. The name of the language locale is used for presentation purposes and follows the RFC 1766 standard format.",
                          "<code>GetCurrentLocale() = \"en-US\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetCurrentLocale", "Returns the name of the current language locale of the user session. The name of the language locale is used for presentation purposes and follows the RFC 1766 standard format.", (RuntimeKind)(-1), false, false, false, false, true, false, TypeKind.Text, false,
                                15022, @"<code>GetCurrentLocale() = ""en-US""</code>")
));

                        // Registers GetDatabaseProvider with no parameters, a Text result and all
                        // flags false. The three example results are listed inside one example
                        // string, repeated in both literal forms.
                        functions.Add(new BuiltinFunctionDescriptor("GetDatabaseProvider", "Environment", false, false, false, false, false, false,
                          "Returns the type of the Platform Database (SqlServer, Oracle or MySQL) where the module is running.",
                          "<code>GetDatabaseProvider() = \"SqlServer\"<br/>GetDatabaseProvider() = \"Oracle\"<br/>GetDatabaseProvider() = \"MySQL\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetDatabaseProvider", "Returns the type of the Platform Database (SqlServer, Oracle or MySQL) where the module is running.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Text, false,
                                15022, @"<code>GetDatabaseProvider() = ""SqlServer""<br/>GetDatabaseProvider() = ""Oracle""<br/>GetDatabaseProvider() = ""MySQL""</code>")
));

                        // Registers GetUserAgent with no parameters and a Text result, using the
                        // same flag pattern as GetCurrentLocale. The example user-agent strings
                        // contain parentheses and semicolons, which need no escaping in either
                        // literal form; only their quotes are escaped differently.
                        functions.Add(new BuiltinFunctionDescriptor("GetUserAgent", "Environment", false, false, false, false, true, false,
                          "Returns the user agent, as indicated by the header of the HTTP message.",
                          "<code>GetUserAgent() = \"Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/49.0.2623.87 Safari/537.36\"<br/>GetUserAgent() = \"Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetUserAgent", "Returns the user agent, as indicated by the header of the HTTP message.", (RuntimeKind)(-1), false, false, false, false, true, false, TypeKind.Text, false,
                                15022, @"<code>GetUserAgent() = ""Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/49.0.2623.87 Safari/537.36""<br/>GetUserAgent() = ""Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko""</code>")
));

                        // Registers GetOwnerEspaceIdentifier with no parameters. Its return type
                        // is ConstantTypeSignature.SignatureType.EspaceId, given as that string in
                        // the descriptor and as the member in the factory's TypeKind slot, which
                        // therefore also accepts signature types. All its flags are false.
                        functions.Add(new BuiltinFunctionDescriptor("GetOwnerEspaceIdentifier", "Environment", false, false, false, false, false, false,
                          "Returns the identifier of the module that owns the element that is being processed.",
                          "<code>GetOwnerEspaceIdentifier() = 141</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "ConstantTypeSignature.SignatureType.EspaceId",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetOwnerEspaceIdentifier", "Returns the identifier of the module that owns the element that is being processed.", (RuntimeKind)(-1), false, false, false, false, false, false, ConstantTypeSignature.SignatureType.EspaceId, false,
                                15022, @"<code>GetOwnerEspaceIdentifier() = 141</code>")
));

                        // Registers GetEntryEspaceName with no parameters and a Text result, using
                        // the GetCurrentLocale flag pattern. Its partner GetEntryEspaceId follows
                        // with the EspaceId signature type instead of Text.
                        functions.Add(new BuiltinFunctionDescriptor("GetEntryEspaceName", "Environment", false, false, false, false, true, false,
                          "Returns the name of the module that is processing the web request.",
                          "<code>GetEntryEspaceName() = \"MyModule\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetEntryEspaceName", "Returns the name of the module that is processing the web request.", (RuntimeKind)(-1), false, false, false, false, true, false, TypeKind.Text, false,
                                15022, @"<code>GetEntryEspaceName() = ""MyModule""</code>")
));

                        // Registers GetEntryEspaceId with no parameters and the
                        // ConstantTypeSignature.SignatureType.EspaceId return type, like
                        // GetOwnerEspaceIdentifier. All six flags are false on both sides.
                        functions.Add(new BuiltinFunctionDescriptor("GetEntryEspaceId", "Environment", false, false, false, false, false, false,
                          "Returns the identifier of the module that is processing the web request.",
                          "<code>GetEntryEspaceId() = 70</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "ConstantTypeSignature.SignatureType.EspaceId",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetEntryEspaceId", "Returns the identifier of the module that is processing the web request.", (RuntimeKind)(-1), false, false, false, false, false, false, ConstantTypeSignature.SignatureType.EspaceId, false,
                                15022, @"<code>GetEntryEspaceId() = 70</code>")
));

                        // Registers GetObsoleteTenantId with no parameters and the
                        // ConstantTypeSignature.SignatureType.TenantId return type, the only use
                        // of TenantId here. All flags are false, and it is the last Environment
                        // entry.
                        functions.Add(new BuiltinFunctionDescriptor("GetObsoleteTenantId", "Environment", false, false, false, false, false, false,
                          "Method to return a fake tenant identifier for single-tenant modules in order to mimic Site.TenantId semantic from the 6.0 version",
                          "<code>GetObsoleteTenantId() = 30</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "ConstantTypeSignature.SignatureType.TenantId",
                          (parent, context) => new BuiltinFunction(parent, context, "Environment", "GetObsoleteTenantId", "Method to return a fake tenant identifier for single-tenant modules in order to mimic Site.TenantId semantic from the 6.0 version", (RuntimeKind)(-1), false, false, false, false, false, false, ConstantTypeSignature.SignatureType.TenantId, false,
                                15022, @"<code>GetObsoleteTenantId() = 30</code>")
));

                        // Registers AddPersonalAreaToURLPath, the first of five URL entries, which
                        // also pass 15022. It takes one Text parameter named url and returns Text,
                        // with all flags false. Its example text has several HTML code blocks,
                        // repeated in both literal forms.
                        functions.Add(new BuiltinFunctionDescriptor("AddPersonalAreaToURLPath", "URL", false, false, false, false, false, false,
                          "Returns a string where the Personal Area is added (if applicable) to the URL path set in Text 't' input parameter. This function enables you to run any page (or resource) of your module in the Personal Area without having to manually change their paths.<br/>This function adds the Personal Area of the developer that is running the module to the URL path provided by the input parameter.",
                          "Consider that Sam Rivers is running the Customers module in his Personal Area and that his username is 'srivers':<br/><code>AddPersonalAreaToURLPath(\"/Customers/ListCustomers.aspx\") = \"/Customers/srivers/ListCustomers.aspx\"<br/>AddPersonalAreaToURLPath(\"http://myserverat.example/Customers/ListCustomers.aspx\") = \"http://myserverat.example/Customers/srivers/ListCustomers.aspx\"</code><br/><br/>In this next example the same developer is running the module in the public area:<br/><code>AddPersonalAreaToURLPath(\"/Customers/ListCustomers.aspx\") = \"/Customers/ListCustomers.aspx\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("url", "The url to add the personal area path to.", "TypeKind.Text", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "URL", "AddPersonalAreaToURLPath", "Returns a string where the Personal Area is added (if applicable) to the URL path set in Text 't' input parameter. This function enables you to run any page (or resource) of your module in the Personal Area without having to manually change their paths.<br/>This function adds the Personal Area of the developer that is running the module to the URL path provided by the input parameter.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "url", TypeKind.Text, false, "The url to add the personal area path to.", false),
                                },
                                15022, @"Consider that Sam Rivers is running the Customers module in his Personal Area and that his username is 'srivers':<br/><code>AddPersonalAreaToURLPath(""/Customers/ListCustomers.aspx"") = ""/Customers/srivers/ListCustomers.aspx""<br/>AddPersonalAreaToURLPath(""http://myserverat.example/Customers/ListCustomers.aspx"") = ""http://myserverat.example/Customers/srivers/ListCustomers.aspx""</code><br/><br/>In this next example the same developer is running the module in the public area:<br/><code>AddPersonalAreaToURLPath(""/Customers/ListCustomers.aspx"") = ""/Customers/ListCustomers.aspx""</code>")
));

                        // Registers GetBookmarkableURL with no parameters and a Text result, using
                        // the GetCurrentLocale flag pattern. Its description writes an ampersand
                        // as &amp; so that it shows correctly when the help is rendered as HTML.
                        functions.Add(new BuiltinFunctionDescriptor("GetBookmarkableURL", "URL", false, false, false, false, true, false,
                          "Returns the URL of the screen that is currently being processed.<br/>The URL returned by this function is a complete URL with the format http://server/module/personal_area/screen?param1=value&amp;param2=value... <br/>Parameters and their values aren't included when parameters are optional and their values aren't set.",
                          "<code>GetBookmarkableURL() = \"http://myserverat.example/Customers/EditCustomer.aspx?CustomerId=1\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "URL", "GetBookmarkableURL", "Returns the URL of the screen that is currently being processed.<br/>The URL returned by this function is a complete URL with the format http://server/module/personal_area/screen?param1=value&amp;param2=value... <br/>Parameters and their values aren't included when parameters are optional and their values aren't set.", (RuntimeKind)(-1), false, false, false, false, true, false, TypeKind.Text, false,
                                15022, @"<code>GetBookmarkableURL() = ""http://myserverat.example/Customers/EditCustomer.aspx?CustomerId=1""</code>")
));

                        // Registers GetPersonalAreaName with no parameters, a Text result and all
                        // flags false. Its example is prose followed by a code block, in both
                        // copies.
                        functions.Add(new BuiltinFunctionDescriptor("GetPersonalAreaName", "URL", false, false, false, false, false, false,
                          "Returns the name of the Personal Area where the module is currently running.",
                          "Consider that Sam Rivers is running the Customers module in his Personal Area and that his username is 'srivers':<br/><code>GetPersonalAreaName() = \"srivers\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "URL", "GetPersonalAreaName", "Returns the name of the Personal Area where the module is currently running.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Text, false,
                                15022, @"Consider that Sam Rivers is running the Customers module in his Personal Area and that his username is 'srivers':<br/><code>GetPersonalAreaName() = ""srivers""</code>")
));

                        // Registers GetOwnerURLPath with no parameters and a Text result. It is
                        // the only entry whose factory passes (RuntimeKind)(-113) instead of
                        // (RuntimeKind)(-1). Changing the RuntimeKind of other entries therefore
                        // has no model in this catalogue apart from this one. Its flags follow the
                        // GetCurrentLocale pattern.
                        functions.Add(new BuiltinFunctionDescriptor("GetOwnerURLPath", "URL", false, false, false, false, true, false,
                          "Returns the URL path of the module that owns the element that is being processed. Note that this function does not return the complete URL but only the component containing the location of the resource within the domain and, if applicable, the personal area.",
                          "<code>GetOwnerURLPath() = \"/Customers/\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "URL", "GetOwnerURLPath", "Returns the URL path of the module that owns the element that is being processed. Note that this function does not return the complete URL but only the component containing the location of the resource within the domain and, if applicable, the personal area.", (RuntimeKind)(-113), false, false, false, false, true, false, TypeKind.Text, false,
                                15022, @"<code>GetOwnerURLPath() = ""/Customers/""</code>")
));

                        // Registers GetExceptionURL, the last URL entry, with no parameters, a
                        // Text result and all flags false.
                        functions.Add(new BuiltinFunctionDescriptor("GetExceptionURL", "URL", false, false, false, false, false, false,
                          "Returns the absolute URL of the screen where the last exception was raised.",
                          "<code>GetExceptionURL() = \"http://myserverat.example/Customers/ListCustomers.aspx\"</code>",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "URL", "GetExceptionURL", "Returns the absolute URL of the screen where the last exception was raised.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Text, false,
                                15022, @"<code>GetExceptionURL() = ""http://myserverat.example/Customers/ListCustomers.aspx""</code>")
));

                        // Registers GeneratePassword, the first Miscellaneous entry, with Integer
                        // l and Boolean alpha and a Text result. Its flags, false, false, false,
                        // false, false, true on both sides, are used by no other entry. The
                        // example outputs are fixed display strings.
                        functions.Add(new BuiltinFunctionDescriptor("GeneratePassword", "Miscellaneous", false, false, false, false, false, true,
                          "Generates and returns a password string of length 'l'. If 'alpha' is True the string can contain both digits and letters, if False the string can only contain digits. The generated password string is a random combination of letters and digits, or just digits, depending on 'alpha'.",
                          "<code>GeneratePassword(10, True) = \"3fgp7lzmqt\"<br/>GeneratePassword(6, False) = \"038013\"</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("l", "The length of the Text string to be generated.", "TypeKind.Integer", false),
  new BuiltinFunctionParameterDescriptor("alpha", "Indicates if the generated Text string can contain digits and letters or digits only.", "TypeKind.Boolean", false),
                          },
                          "TypeKind.Text",
                          (parent, context) => new BuiltinFunction(parent, context, "Miscellaneous", "GeneratePassword", "Generates and returns a password string of length 'l'. If 'alpha' is True the string can contain both digits and letters, if False the string can only contain digits. The generated password string is a random combination of letters and digits, or just digits, depending on 'alpha'.", (RuntimeKind)(-1), false, false, false, false, false, true, TypeKind.Text, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "l", TypeKind.Integer, false, "The length of the Text string to be generated.", false),
  new BuiltinFunctionParameter(parent, context, "alpha", TypeKind.Boolean, false, "Indicates if the generated Text string can contain digits and letters or digits only.", false),
                                },
                                15022, @"<code>GeneratePassword(10, True) = ""3fgp7lzmqt""<br/>GeneratePassword(6, False) = ""038013""</code>")
));

                        // Registers If with a Boolean value and two parameters, true_return and
                        // false_return. Both are typed
                        // ConstantTypeSignature.SignatureType.Generic, and in the factory they are
                        // the only parameters in the catalogue whose fifth constructor argument is
                        // true. The return type is also Generic. The flags agree at true, true,
                        // false, true, true, true.
                        functions.Add(new BuiltinFunctionDescriptor("If", "Miscellaneous", true, true, false, true, true, true,
                          "Returns 'true_return' if 'value' is True, otherwise returns 'false_return'.<br/>The return data type of the function is the type of 'true_return' unless there's an implicit conversion from 'true_return' type to 'false_return' type.<br/>When there's no implicit type conversion an invalid data type error will occur.",
                          "<code>If(countVar = 0, 0, 1/countVar) = 0 when countVar is 0 or 1/countVar when countVar is different from 0.<br/>If(True, 2.34, \"xpto\") = \"2.34\"<br/>If(False, \"xpto\", #2016-05-02#) = \"2016-05-02\"<br/>If(False, #2015-05-02#, #2016-05-02#) = #2016-05-02#<br/>If(False, 2.34, #2016-05-02#) = Invalid Data Type error.</code>",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("value", "The condition to be evaluated.", "TypeKind.Boolean", false),
  new BuiltinFunctionParameterDescriptor("true_return", "The expression to be evaluated and returned when the condition is true.", "ConstantTypeSignature.SignatureType.Generic", false),
  new BuiltinFunctionParameterDescriptor("false_return", "The expression to be evaluated and returned when the condition is false.", "ConstantTypeSignature.SignatureType.Generic", false),
                          },
                          "ConstantTypeSignature.SignatureType.Generic",
                          (parent, context) => new BuiltinFunction(parent, context, "Miscellaneous", "If", "Returns 'true_return' if 'value' is True, otherwise returns 'false_return'.<br/>The return data type of the function is the type of 'true_return' unless there's an implicit conversion from 'true_return' type to 'false_return' type.<br/>When there's no implicit type conversion an invalid data type error will occur.", (RuntimeKind)(-1), true, true, false, true, true, true, ConstantTypeSignature.SignatureType.Generic, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "value", TypeKind.Boolean, false, "The condition to be evaluated.", false),
  new BuiltinFunctionParameter(parent, context, "true_return", ConstantTypeSignature.SignatureType.Generic, true, "The expression to be evaluated and returned when the condition is true.", false),
  new BuiltinFunctionParameter(parent, context, "false_return", ConstantTypeSignature.SignatureType.Generic, true, "The expression to be evaluated and returned when the condition is false.", false),
                                },
                                15022, @"<code>If(countVar = 0, 0, 1/countVar) = 0 when countVar is 0 or 1/countVar when countVar is different from 0.<br/>If(True, 2.34, ""xpto"") = ""2.34""<br/>If(False, ""xpto"", #2016-05-02#) = ""2016-05-02""<br/>If(False, #2015-05-02#, #2016-05-02#) = #2016-05-02#<br/>If(False, 2.34, #2016-05-02#) = Invalid Data Type error.</code>")
));

                        // Registers IsLoadingScreen with no parameters, a Boolean result, all
                        // flags false and an empty example in both copies.
                        functions.Add(new BuiltinFunctionDescriptor("IsLoadingScreen", "Miscellaneous", false, false, false, false, false, false,
                          "Returns true only when invoked within a screen Preparation execution and only if the screen is loading its content. Otherwise, if the screen is just being redrawn, i.e. posted back, it returns False.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Miscellaneous", "IsLoadingScreen", "Returns true only when invoked within a screen Preparation execution and only if the screen is loading its content. Otherwise, if the screen is just being redrawn, i.e. posted back, it returns False.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Boolean, false,
                                15022, @"")
));

                        // Registers CurrentThemeIsMobile with the same structure as
                        // IsLoadingScreen: no parameters, a Boolean result, all flags false and an
                        // empty example. It is the last Miscellaneous entry.
                        functions.Add(new BuiltinFunctionDescriptor("CurrentThemeIsMobile", "Miscellaneous", false, false, false, false, false, false,
                          "Returns true when the current web screen is using a mobile theme.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Miscellaneous", "CurrentThemeIsMobile", "Returns true when the current web screen is using a mobile theme.", (RuntimeKind)(-1), false, false, false, false, false, false, TypeKind.Boolean, false,
                                15022, @"")
));

                        // Registers CheckRole, the first of two Roles entries, which pass 0. It
                        // takes a RoleId and a UserId, both signature types, and returns Boolean.
                        // Here the descriptor flags are true, true, false, false, false, false,
                        // while the factory's are true, true, true, false, false, false. It is the
                        // only entry whose factory has a true third flag where the descriptor has
                        // false.
                        functions.Add(new BuiltinFunctionDescriptor("CheckRole", "Roles", true, true, false, false, false, false,
                          "Returns true when the given user has the specific role.",
                          "",
                          new BuiltinFunctionParameterDescriptor[] {
  new BuiltinFunctionParameterDescriptor("RoleId", "The identifier of the role to be validated.", "ConstantTypeSignature.SignatureType.RoleId", false),
  new BuiltinFunctionParameterDescriptor("UserId", "The identifier of the user for which to validate if role is granted.", "ConstantTypeSignature.SignatureType.UserId", false),
                          },
                          "TypeKind.Boolean",
                          (parent, context) => new BuiltinFunction(parent, context, "Roles", "CheckRole", "Returns true when the given user has the specific role.", (RuntimeKind)(-1), true, true, true, false, false, false, TypeKind.Boolean, false,
                                new BuiltinFunctionParameter[] {
  new BuiltinFunctionParameter(parent, context, "RoleId", ConstantTypeSignature.SignatureType.RoleId, false, "The identifier of the role to be validated.", false),
  new BuiltinFunctionParameter(parent, context, "UserId", ConstantTypeSignature.SignatureType.UserId, false, "The identifier of the user for which to validate if role is granted.", false),
                                },
                                0, @"")
));

                        // Registers GetUserId, the last entry, with no parameters and the
                        // ConstantTypeSignature.SignatureType.UserId return type, the same type
                        // CheckRole's UserId parameter uses. Its flags follow the GetCurrentLocale
                        // pattern, it passes 0, and its example is empty in both copies.
                        functions.Add(new BuiltinFunctionDescriptor("GetUserId", "Roles", false, false, false, false, true, false,
                          "Returns the identifier of the user that is currently authenticated with the server or 'NullIdentifier()' if the user is not authenticated.",
                          "",
                          new BuiltinFunctionParameterDescriptor[0],
                          "ConstantTypeSignature.SignatureType.UserId",
                          (parent, context) => new BuiltinFunction(parent, context, "Roles", "GetUserId", "Returns the identifier of the user that is currently authenticated with the server or 'NullIdentifier()' if the user is not authenticated.", (RuntimeKind)(-1), false, false, false, false, true, false, ConstantTypeSignature.SignatureType.UserId, false,
                                0, @"")
));
                }
        }
}
