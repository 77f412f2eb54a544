/*
 * Builds JavaScript source text as deferred writer callbacks. Most methods return an Expression or
 * Statement whose lambda writes text only when it is flushed, so a composed tree prints by each
 * parent flushing its children in place. Typed operations from the shared code factory map onto
 * runtime helper methods for Decimal, LongInteger, date-time, record and binary values, and onto
 * plain JavaScript operators otherwise. AMD helpers wrap code in define and require calls. Class
 * helpers emit prototype-based classes inside a closure that binds _super. Property helpers emit
 * Object.defineProperty calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// JavaScript flavour of the code factory. Its output runs against a runtime whose DataTypes
    /// module supplies Decimal, LongInteger, DateTime and BinaryData objects, so typed operations
    /// are emitted as method calls on those objects.
    /// </summary>
    public class JsFactory : AbstractCodeFactory
    {

        /// <summary>
        /// Default target for exported classes in DeclarePublicClass, and the dependency
        /// DeclareModule prepends when asked to add the exports module. Its name and alias are both
        /// "exports".
        /// </summary>
        public static readonly JsAmdModule ExportsModule = new JsAmdModule("exports", "exports");

        private const string ModuleDefaultExport = "default";
        /// <summary>
        /// Name of the closure parameter that DeclareClass binds to the base class, and that Super
        /// and DeclareConstructor refer to.
        /// </summary>
        private const string SuperVariable = "_super";

        private static JsFactory instance;

        /// <summary>
        /// Lazily created shared instance: the first read constructs the factory, and later reads
        /// return the same object.
        /// </summary>
        public static JsFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JsFactory();
                }

                return instance;
            }
        }

        #region Utils

        /// <summary>
        /// JavaScript catch clauses bind one untyped variable, so the catch-all clause is the
        /// variable name alone, with no exception type.
        /// </summary>
        protected override string GetCatchAllClause(string exceptionVarName)
        {
            return exceptionVarName;
        }

        /// <summary>
        /// Escapes text for a JavaScript string literal delimited by either quote kind. For
        /// example, the input He said "hi" followed by a line feed becomes He said \"hi\"\n.
        /// Characters not listed, tab among them, are copied unchanged. The input must be non-null,
        /// since its Length is read first.
        /// </summary>
        public static string EscapeStringForJS(string original)
        {
            var sb = new StringBuilder(original.Length);
            foreach (var c in original)
            {
                switch (c)
                {
                    // Both quote kinds and the backslash get a backslash prefix, so the result can
                    // be placed between single or double quotes.
                    case '"':
                    case '\'':
                    case '\\':
                        sb.Append('\\').Append(c);
                        continue;
                    case '\r':
                        sb.Append("\\r");
                        continue;
                    case '\n':
                        sb.Append("\\n");
                        continue;
                    // U+2028 and U+2029 count as line terminators in older JavaScript string
                    // literals, so they are written as escapes rather than raw.
                    case '\u2028':
                        sb.Append("\\u2028");
                        continue;
                    case '\u2029':
                        sb.Append("\\u2029");
                        continue;
                }

                sb.Append(c);
            }

            return sb.ToString();
        }

        #endregion

        #region Expression

        /// <summary>
        /// <para>Returns a JavaScript expression, containing the specified value, that is of type string.</para>
        /// <example>
        /// "All 42 unit tests have passed."
        /// </example>
        /// </summary>
        /// <param name="str">The string value.</param>
        /// <returns>The JavaScript representation of the string that is provided as input to this method.</returns>
        public override Expression String(string str)
        {
            // Escapes the value and wraps it in double quotes. For example, a"b is emitted as
            // "a\"b".
            return ExpressionFromString($"\"{EscapeStringForJS(str)}\"");
        }

        /// <summary>
        /// The pattern text is inserted between the slashes exactly as given, with no escaping. For
        /// example, Regex("a+", Global) yields /a+/g.
        /// </summary>
        public Expression Regex(string regex, JsRegexModifier modifiers)
        {
            return ExpressionFromString($"/{regex}/{RegexModifiersToString(modifiers)}");
        }

        /// <summary>
        /// None maps to no suffix. Any value with the Global flag maps to "g". Every other value
        /// throws NotImplementedException.
        /// </summary>
        private static string RegexModifiersToString(JsRegexModifier modifiers)
        {
            if (modifiers == JsRegexModifier.None)
                return "";

            if (modifiers.HasFlag(JsRegexModifier.Global))
                return "g";

            throw new NotImplementedException("Unknown RegexModifier: " + modifiers);
        }

        /// <summary>
        /// The default decimal is emitted as a reference to a shared defaultValue. Other values
        /// become new Decimal("...") with an invariant-culture string, so 1.5m is written as "1.5"
        /// whatever the machine's culture. Passing a string keeps every digit, which a JavaScript
        /// number literal would round to double precision.
        /// </summary>
        public override Expression Decimal(decimal value)
        {
            if (IsDecimalDefaultValue(value))
            {
                return Identifier(DataTypesModule, Identifier("Decimal", "defaultValue"));
            }

            return New(Identifier(DataTypesModule, Identifier("Decimal")),
                    String(value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Decimal and LongInteger values are runtime objects, so addition becomes a method call on
        /// the left operand, for example a.plus(b) or a.add(b). All other types use the base
        /// factory's operator form.
        /// </summary>
        public override Expression Add(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Decimal:
                    return Call(Identifier(leftSide, Identifier("plus")),
                        rightSide);
                case ExpressionType.LongInteger:
                    return Call(Identifier(leftSide, Identifier("add")),
                        rightSide);

                default:
                    return base.Add(leftSide, rightSide, type);
            }
        }

        /// <summary>
        /// Same dispatch as Add: minus for Decimal, sub for LongInteger, and the base operator
        /// otherwise.
        /// </summary>
        public override Expression Sub(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Decimal:
                    return Call(Identifier(leftSide, Identifier("minus")),
                        rightSide);
                case ExpressionType.LongInteger:
                    return Call(Identifier(leftSide, Identifier("sub")),
                        rightSide);

                default:
                    return base.Sub(leftSide, rightSide, type);
            }
        }

        /// <summary>
        /// Same dispatch as Add: times for Decimal, mul for LongInteger, and the base operator
        /// otherwise.
        /// </summary>
        public override Expression Mul(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Decimal:
                    return Call(Identifier(leftSide, Identifier("times")),
                        rightSide);

                case ExpressionType.LongInteger:
                    return Call(Identifier(leftSide, Identifier("mul")),
                        rightSide);

                default:
                    return base.Mul(leftSide, rightSide, type);
            }
        }

        /// <summary>
        /// Both numeric object types share the method name div, so one branch covers them.
        /// </summary>
        public override Expression Div(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.Decimal:
                case ExpressionType.LongInteger:
                    return Call(Identifier(leftSide, Identifier("div")),
                        rightSide);

                default:
                    return base.Div(leftSide, rightSide, type);
            }
        }

        /// <summary>
        /// The default long is emitted as the shared defaultValue. Others go through
        /// LongInteger.fromString with an invariant-culture string. A JavaScript number cannot hold
        /// every 64-bit value exactly, beyond 2^53, so a string keeps the full value.
        /// </summary>
        public override Expression Long(long value)
        {
            if (IsLongDefaultValue(value))
            {
                return Identifier(DataTypesModule,
                    Identifier("LongInteger", "defaultValue"));
            }

            return Call(Identifier(DataTypesModule, Identifier("LongInteger", "fromString")),
                String(value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// JavaScript variables are untyped, so the type name is dropped and the two-argument
        /// overload emits var name = value.
        /// </summary>
        public override Statement DeclareVar(string type, string varName, Expression value)
        {
            return DeclareVar(varName, value);
        }

        public override Statement DeclareVar(string varName, Expression value)
        {
            // Writes no terminating semicolon itself. The text ends right after the flushed value.
            return new Statement(writer =>
            {
                writer.Write("var {0} = ", varName);
                value.Flush(writer);
            });
        }

        /// <summary>
        /// <para>Declares a JavaScript variable, whose name is specified by the input parameters.</para>
        /// </summary>
        /// <param name="varName">The variable name to use in the declaration</param>
        /// <returns>Returns an AST statement that contains the generated code for the statement that declares a JavaScript variable.</returns>
        /// <example>
        /// var a;
        /// </example>
        public Statement DeclareVar(string varName)
        {
            return new Statement(writer =>
            {
                writer.Write("var {0}", varName);
            });
        }

        /// <summary>
        /// For a child module, yields the parent before the child, so a dependency list names the
        /// parent first. Any other module yields only itself.
        /// </summary>
        private IEnumerable<JsAmdModule> ExpandJsAmdModuleParents(JsAmdModule module)
        {
            if (module is JsAmdChildModule child)
            {
                yield return child.ParentModule;
                yield return child;
            }
            else
            {
                yield return module;
            }
        }

        /// <summary>
        /// Builds the dependency list in four steps: exports first when requested, then every
        /// dependency expanded with its parent, then duplicates removed by JsAmdModule equality,
        /// then a stable sort that moves modules without an alias declaration to the end. Example:
        /// inputs [N, C, A], where C is a child of P and N has no alias, become [N, P, C, A] and
        /// then [P, C, A, N]. AMD passes loaded modules to the factory function by position, and
        /// only aliased modules get a parameter, so aliased modules must come first for each
        /// parameter to receive its own module.
        /// </summary>
        public Statement DeclareModule(string moduleName, bool addExportsModule, IEnumerable<JsAmdModule> moduleDependencies, params Statement[] moduleStatements)
        {
            var dependencies = addExportsModule ? ExportsModule.ToEnumerable() : Enumerable.Empty<JsAmdModule>();
            // ToArray materialises the ordered list once. DeclareModule enumerates it more than
            // once while writing.
            dependencies = dependencies.Concat(moduleDependencies).SelectMany(dep => ExpandJsAmdModuleParents(dep)).Distinct()
                                               .OrderBy(dep => dep.CanGenerateAliasDeclaration ? 0 : 1).ToArray();
            return DeclareModule(moduleName, dependencies, moduleStatements);
        }

        /// <summary>
        /// Defines a named or unnamed module along with its dependencies
        /// </summary>
        /// <see href="http://requirejs.org/docs/api.html#define"/>
        /// <param name="moduleName">string, optional - The name of the module. If unnamed, null.</param>
        /// <param name="moduleDependencies">An array of dependencies of the module.</param>
        /// <param name="moduleStatement">The module definition.</param>
        /// <returns>Returns an AST statement that contains the generated code for the statement that defines a JavaScript module.</returns>
        /// <example>
        /// define("mathUtils", ["numberParser", "mathConstants"], function(numberParser) {
        ///     return {
        ///         sum: function(num1, num2) {
        ///             var value1 = numberParser.parse(num1);
        ///             var value2 = numberParser.parse(num2);
        ///             return value1 + value2;
        ///         }
        ///     }
        /// });
        /// </example>
        public Statement DeclareModule(string moduleName, IEnumerable<JsAmdModule> moduleDependencies, params Statement[] moduleStatements)
        {
            // Emits define("name", ["dep1", "dep2"], function (alias1, alias2) { ... }). The name
            // and its comma are omitted when moduleName is null. The callback parameters are only
            // the aliases of dependencies that can generate an alias declaration, so callers must
            // order those first, as the overload above does.
            return new Statement(writer =>
            {
                writer.Write("define");
                writer.Write("(");
                if (moduleName != null)
                {
                    writer.Write("\"");
                    writer.Write(moduleName);
                    writer.Write("\", ");
                }

                Array(moduleDependencies.Select(req => String(req.Name))).Flush(writer);
                writer.Write(", function (");
                writer.Write(string.Join(", ", moduleDependencies
                    .Where(req => req.CanGenerateAliasDeclaration)
                    .Select(req => req.Alias).ToArray()));
                writer.WriteLine(") {");

                // Adds OutSystemInternal alias var whenever os needs to be imported
                foreach (var aliasStatement in BridaNiaJavascript.ExtraStatementForBridaNiaInternalModuleAliasVar(this, moduleDependencies))
                {
                    // Extra alias statements come from BridaNiaJavascript, which inspects the
                    // dependency list. They are written before the caller's statements so the
                    // alias already exists when those statements run.
                    aliasStatement.Flush(writer);
                }
                foreach (var statement in moduleStatements)
                {
                    statement.Flush(writer);
                }
                // Closes the function body and the define call. No semicolon is added.
                writer.Write("})");
            });
        }

        /// <summary>Declares a JavaScript function</summary>
        /// <param name="name">The name of the function</param>
        /// <param name="arguments">The arguments of the function. These are comma separated in the function declaration</param>
        /// <param name="body">The body of the function. It can contain any valid javascript code</param>
        /// <returns>Returns an AST statement that contains the generated code for the statement that declares a JavaScript function.</returns>
        /// <remarks>
        /// No validation is performed on the arguments so, for example, invalid javascript variable names could be provided.
        /// The code would be generated, but would not run.
        /// </remarks>
        /// <example>
        /// function sum(a, b) { return a + b; }
        /// </example>
        public Statement DeclareFunction(string name, IEnumerable<string> arguments, IEnumerable<Statement> body)
        {
            // The three DeclareFunction overloads differ only in how the body is passed. All of
            // them reach FunctionInternal and turn the resulting expression into a statement.
            return DeclareFunctionInternal(name, arguments, body);
        }

        public Statement DeclareFunction(string name, IEnumerable<string> arguments, params Statement[] body)
        {
            return DeclareFunctionInternal(name, arguments, body);
        }

        public Statement DeclareFunction(string name, params Statement[] body)
        {
            return DeclareFunctionInternal(name, Enumerable.Empty<string>(), body);
        }

        private Statement DeclareFunctionInternal(string name, IEnumerable<string> arguments, IEnumerable<Statement> body)
        {
            return FunctionInternal(name, arguments, body).ToStatement();
        }

        /// <summary>
        /// <para>The Lambda method creates the JavaScript code for a lambda expression. The term lambda refers to what is more usually termed an anonymous function.</para>
        /// <remarks>No validation is performed on the arguments. For example, invalid javascript variable names could be provided. The code would be generated, but would not run.</remarks>
        /// <example>function(a, b) { return a + b; }</example>
        /// </summary>
        /// <param name="arguments">Provides an enumeration of arguments for a delegate (the anonymous function) that are to be used in the lambda expression.</param>
        /// <param name="body">Provides an enumeration of statements that encompass the set of statements that comprise the body of a delegate (the anonymous function) that the lambda expression returns.</param>
        /// <returns>Returns an AST expression that contains the generated code for the lambda expression.</returns>
        public override Expression Lambda(IEnumerable<string> arguments, IEnumerable<Statement> body)
        {
            // A null name makes FunctionInternal emit an anonymous function(...) { ... }.
            return FunctionInternal(null, arguments, body);
        }

        /// <summary>
        /// <para>Creates a statement with the function declaration as expression.</para>
        /// <remarks>No validation is performed on the arguments so, for example, invalid javascript variable names could be provided. The code would be generated, but would not run.</remarks>
        /// <example>function sum(a, b) { return a + b; }</example>
        /// </summary>
        /// <param name="name">The function name.</param>
        /// <param name="arguments">The arguments of the function. These are comma separated in the function declaration.</param>
        /// <param name="body">The body of the function, so it can contain any valid javascript code.</param>
        /// <returns>Returns an AST expression that contains the generated code for the statement that declares a JavaScript function.</returns>
        public Expression Function(string name, IEnumerable<string> arguments, params Statement[] body)
        {
            return FunctionInternal(name, arguments, body);
        }

        public Expression Function(string name, IEnumerable<string> arguments, IEnumerable<Statement> body)
        {
            return FunctionInternal(name, arguments, body);
        }

        /// <summary>
        /// Writes function name(args) { with a line break, then each body statement, then a closing
        /// brace. A null name gives an anonymous function. Null arguments give an empty parameter
        /// list, and otherwise the names are joined with ", ".
        /// </summary>
        private Expression FunctionInternal(string name, IEnumerable<string> arguments, IEnumerable<Statement> body)
        {
            return new Expression(writer =>
            {
                writer.WriteLine(
                    $"function {name ?? string.Empty}({arguments?.StrCat(", ") ?? string.Empty}) {{");
                body.Apply(x => x.Flush(writer));
                writer.Write("}");
            });
        }

        public Expression Array()
        {
            return ArrayInternal(Enumerable.Empty<Expression>(), false);
        }

        public Expression Array(IEnumerable<Expression> values)
        {
            return ArrayInternal(values, false);
        }

        public Expression Array(IEnumerable<Expression> values, bool addNewLinesBetweenElements)
        {
            return ArrayInternal(values, addNewLinesBetweenElements);
        }

        /// <summary>
        /// Writes a bracketed, comma-separated list, skipping NOP elements at write time. For
        /// example, [a, NOP, b] prints as [a, b], and an input of only NOPs prints as []. With the
        /// newline option, a line break follows the opening bracket and each separator, and another
        /// precedes the closing bracket.
        /// </summary>
        private Expression ArrayInternal(IEnumerable<Expression> args, bool addNewLinesBetweenElements)
        {
            return new Expression(writer =>
            {
                writer.Write("[");
                // The filter is lazy, so Any, First and Skip each re-evaluate it against the
                // source sequence during the flush.
                var values = args.Where(a => !a.IsNop);
                if (values.Any())
                {
                    if (addNewLinesBetweenElements)
                    {
                        writer.WriteLine();
                    }

                    values.First().Flush(writer);
                    foreach (var value in values.Skip(1))
                    {
                        writer.Write(", ");

                        if (addNewLinesBetweenElements)
                        {
                            writer.WriteLine();
                        }

                        value.Flush(writer);
                    }

                    if (addNewLinesBetweenElements)
                    {
                        writer.WriteLine();
                    }
                }

                writer.Write("]");
            });
        }

        public Expression Object(IEnumerable<JsObjectProperty> values)
        {
            return ObjectInternal(values);
        }

        public Expression Object(params JsObjectProperty[] values)
        {
            return ObjectInternal(values);
        }

        /// <summary>
        /// With at least one property, writes an opening brace, a line break, the properties' own
        /// ToString text joined by a comma and line break, a line break and a closing brace. An
        /// empty sequence becomes {}. The Any check runs when the expression is built, while the
        /// properties are rendered when it is flushed.
        /// </summary>
        private Expression ObjectInternal(IEnumerable<JsObjectProperty> values)
        {
            return values.Any()
                ? new Expression(writer => writer.Write($"{{\n{string.Join(",\n", values.Select(p => p.ToString()))}\n}}"))
                : ParameterlessObject();
        }

        public override Expression ParameterlessObject()
        {
            return new Expression(writer => writer.Write("{}"));
        }

        /// <summary>
        /// Compares with the Object type, so Eq falls through to a strict === null test.
        /// </summary>
        public override Expression IsNull(Expression leftSide)
        {
            return Eq(leftSide, Null(), ExpressionType.Object);
        }
        /// <summary>
        /// Runtime value types compare through their own equals method, for example a.equals(b).
        /// Binary data goes through the DataTypes helper areBinaryNulls(a, b). Every other type
        /// uses strict ===.
        /// </summary>
        public override Expression Eq(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger ||
                ExpressionTypeExtensions.IsDateTimeKind(type) || type == ExpressionType.Record)
            {
                return Call(Identifier(leftSide, Identifier("equals")), rightSide);
            }

            if (type == ExpressionType.BinaryData)
            {
                return Call(Identifier(BridaNiaJavascript.Identifier(this, JsInternalModules.DataTypes, "areBinaryNulls")), leftSide, rightSide);
            }

            return CreateBinaryOperation(" === ", leftSide, rightSide);
        }

        /// <summary>
        /// For the same object-backed types as Eq, plus binary data, the result is the negation of
        /// the Eq expression. Only plain types use !==, with each side passed through Wrap first.
        /// </summary>
        public override Expression Neq(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger ||
                ExpressionTypeExtensions.IsDateTimeKind(type) || type == ExpressionType.BinaryData ||
                type == ExpressionType.Record)
            {
                return Not(Eq(leftSide, rightSide, type));
            }

            return CreateBinaryOperation(" !== ", Wrap(leftSide), Wrap(rightSide));
        }

        /// <summary>
        /// Decimal, LongInteger and date-time values compare through a.lt(b). Other types use the
        /// JavaScript &lt; operator. Lte, Gt and Gte follow the same split with lte, gt and gte.
        /// </summary>
        public override Expression Lt(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger ||
                ExpressionTypeExtensions.IsDateTimeKind(type))
            {
                return Call(Identifier(leftSide, Identifier("lt")),
                    rightSide);
            }

            return CreateBinaryOperation(" < ", leftSide, rightSide);
        }

        public override Expression Lte(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger ||
                ExpressionTypeExtensions.IsDateTimeKind(type))
            {
                return Call(Identifier(leftSide, Identifier("lte")),
                    rightSide);
            }

            return CreateBinaryOperation(" <= ", leftSide, rightSide);
        }

        public override Expression Gt(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger ||
                ExpressionTypeExtensions.IsDateTimeKind(type))
            {
                return Call(Identifier(leftSide, Identifier("gt")),
                    rightSide);
            }

            return CreateBinaryOperation(" > ", leftSide, rightSide);
        }

        public override Expression Gte(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger ||
                ExpressionTypeExtensions.IsDateTimeKind(type))
            {
                return Call(Identifier(leftSide, Identifier("gte")),
                    rightSide);
            }

            return CreateBinaryOperation(" >= ", leftSide, rightSide);
        }

        /// <summary>
        /// For Decimal and LongInteger, negation is a neg call on the operand with an empty
        /// argument list. Other types use the base factory's negation.
        /// </summary>
        public override Expression Neg(Expression operand, ExpressionType type)
        {
            if (type == ExpressionType.Decimal || type == ExpressionType.LongInteger)
            {
                return Call(Identifier(operand, Identifier("neg")), new Expression[0]);
            }
            else
            {
                return base.Neg(operand, type);
            }
        }

        #endregion

        #region Javascript specific

        public Expression BuildCallToLocaleLowerCase(Expression variable)
        {
            // Calls toLocaleLowerCase on the given value with no arguments, so the conversion
            // follows the JavaScript runtime's locale rules.
            return Call(Identifier(variable), "toLocaleLowerCase");
        }

        public Expression UndefinedValue()
        {
            return ExpressionFromString("undefined");
        }

        public Expression TypeOf(Expression expression)
        {
            // Emits a space, typeof, a space and the operand. The leading space keeps the keyword
            // apart from whatever text precedes it.
            return new Expression(writer =>
            {
                writer.Write(" typeof ");
                expression.Flush(writer);
            });
        }

        public Expression InstanceOf(Expression expression, Expression obj)
        {
            return new Expression(writer =>
            {
                expression.Flush(writer);
                writer.Write(" instanceof ");
                obj.Flush(writer);
            });
        }

        #endregion

        #region AMD

        public Statement Require(JsAmdModule module, params Statement[] statements)
        {
            return RequireInternal(module.ToEnumerable(), statements);
        }

        public Statement Require(JsAmdModule module, IEnumerable<Statement> statements)
        {
            return RequireInternal(module.ToEnumerable(), statements);
        }

        public Statement Require(IEnumerable<JsAmdModule> modules, params Statement[] statements)
        {
            return RequireInternal(modules, statements);
        }

        public Statement Require(IEnumerable<JsAmdModule> modules, IEnumerable<Statement> statements)
        {
            return RequireInternal(modules, statements);
        }

        /// <summary>
        /// Emits require(["name1", "name2"], function (alias1, alias2) { ... }). Unlike
        /// DeclareModule, every module's alias becomes a parameter, in the same order as the names.
        /// </summary>
        private Statement RequireInternal(IEnumerable<JsAmdModule> modules, IEnumerable<Statement> statements)
        {
            var modulesNames = modules.Select(m => String(m.Name));
            var variables = modules.Select(m => m.Alias);

            //Adds OutSystemInternal alias var whenever os needs to be imported
            // Prepended so the internal alias exists before any of the caller's statements run.
            statements = BridaNiaJavascript.ExtraStatementForBridaNiaInternalModuleAliasVar(this, modules).Concat(statements);
            // Lambda produces the anonymous callback, and ToStatement turns the call into a
            // statement.
            return Call("require", Array(modulesNames), Lambda(variables, statements)).ToStatement();
        }

        /// <summary>
        /// Adds a module to the requires list
        /// </summary>
        /// <example>jquery = require('jquery')</example>
        /// <param name="module">The module which is required</param>
        /// <returns>Returns an AST statement where a JavaScript module is imported.</returns>
        public Statement Require(JsAmdModule module)
        {
            // Synchronous form: emits alias = require("name") for a single module, with no
            // callback.
            return Assign(Identifier(module.Alias), Call("require", String(module.Name)));
        }

        /// <summary>
        /// Calls the 'then' method of a lambda that represents the promise
        /// </summary>
        /// <example>
        /// promiseLambda.then(function() {...})
        /// </example>
        /// <param name="promise">The expression that represents the promise</param>
        /// <param name="thenLambda">The lambda expression that is called on method success</param>
        /// <returns>Returns an AST expression that contains the generated code for the statement that invokes the then method of a JavaScript lambda (promise object).</returns>
        public Expression CallThen(Expression promise, Expression thenLambda)
        {
            return CallThen(promise, thenLambda, null);
        }

        public Expression CallThen(Expression promise, Expression thenLambda, Expression rejectLambda)
        {
            return CallThenInternal(promise, thenLambda, rejectLambda);
        }

        /// <summary>
        /// A null or NOP success handler leaves the promise expression untouched, with no then
        /// call. A missing reject handler is passed as Expression.NOP in the argument list.
        /// </summary>
        private Expression CallThenInternal(Expression promise, Expression thenLambda, Expression rejectLambda)
        {
            return thenLambda.IsNullOrNop() ? promise : Call(promise, "then", thenLambda, rejectLambda ?? Expression.NOP);
        }

        public Expression CallCatch(Expression promise, Expression catchLambda)
        {
            return Call(promise, "catch", catchLambda);
        }

        #endregion
               
        #region Declarations

        public override Statement DeclareProperty(string className, string type, string name, string backingField, IEnumerable<Statement> getter, IEnumerable<Statement> setter)
        {
            return InnerDeclareProperty(className, type, name, backingField, getter, setter, false);
        }

        public Statement DeclareStaticProperty(string className, string name, IEnumerable<Statement> getter, IEnumerable<Statement> setter)
        {
            return InnerDeclareProperty(className, null, name, null, getter, setter, true);
        }

        /// <summary>
        /// Builds up to two statements. The first, present when a backing field is named,
        /// initialises that field to null, on the constructor for static properties and on the
        /// prototype otherwise. The second is Object.defineProperty(target, "name", descriptor),
        /// where the target is the class itself for static properties and its prototype otherwise.
        /// The descriptor marks the property enumerable and configurable and holds a parameterless
        /// getter.
        /// </summary>
        private Statement InnerDeclareProperty(string className, string type, string name, string backingField, IEnumerable<Statement> getter, IEnumerable<Statement> setter, bool isStatic)
        {
            var declaration = new List<Statement>();

            if (!backingField.IsEmpty())
            {
                declaration.Add(isStatic? 
                    DeclareStaticField(className, backingField, Null()) : 
                    DeclareField(className, backingField, Null()));
            }

            ICollection<JsObjectProperty> paramsProperties = new List<JsObjectProperty>();

            paramsProperties.Add(new JsObjectProperty("enumerable", True()));
            paramsProperties.Add(new JsObjectProperty("configurable", True()));
            // The getter sequence is copied into an array immediately, so it must be non-null when
            // the property is declared.
            paramsProperties.Add(new JsObjectProperty("get", Lambda(getter.ToArray())));

            // If there are no statements, we can't generate a valid declare property because the 
            // set lambda function can't have 0 statements
            if (setter != null)
            {
                Statement[] setterArray = setter.ToArray();
                if (setterArray.Length > 0)
                {
                    // The setter takes a single parameter named by PROPERTY_SETTER_ARGUMENT_NAME,
                    // which the setter statements use to read the assigned value.
                    paramsProperties.Add(new JsObjectProperty("set",
                        Lambda(PROPERTY_SETTER_ARGUMENT_NAME.ToEnumerable(), setterArray)));
                }
            }

            declaration.Add(Call(Identifier("Object", "defineProperty"),
                isStatic ? Identifier(className) : ClassTypeIdentifier(Identifier(className)),
                String(name), Object(paramsProperties)).ToStatement(true));

            // Flushes the collected statements in order, field first, so the backing field exists
            // before the accessors that use it are defined.
            return new Statement(writer =>
            {
                foreach (var d in declaration)
                {
                    d.Flush(writer);
                }
            }, false);
        }

        /// <summary>
        /// Defines an accessor on any object expression. Unlike InnerDeclareProperty, the
        /// descriptor sets neither enumerable nor configurable, and the property name is an
        /// expression passed through unchanged rather than a quoted string.
        /// </summary>
        public Statement DeclareObjectProperty(Expression objectName, Expression name, IEnumerable<Statement> getter,
            IEnumerable<Statement> setter)
        {
            var declaration = new List<Statement>();

            ICollection<JsObjectProperty> paramsProperties = new List<JsObjectProperty>();

            paramsProperties.Add(new JsObjectProperty("get", Lambda(getter.ToArray())));

            // If there are no statements, we can't generate a valid declare property because the 
            // set lambda function can't have 0 statements
            if (setter != null)
            {
                Statement[] setterArray = setter.ToArray();
                if (setterArray.Length > 0)
                {
                    paramsProperties.Add(new JsObjectProperty("set",
                        Lambda(PROPERTY_SETTER_ARGUMENT_NAME.ToEnumerable(), setterArray)));
                }
            }

            declaration.Add(Call(Identifier("Object", "defineProperty"),
                Identifier(objectName), name, Object(paramsProperties)).ToStatement(true));

            return new Statement(writer =>
            {
                foreach (var d in declaration)
                {
                    d.Flush(writer);
                }
            }, false);
        }

        public override Statement For(string indexVariable, Expression enumerableCondition, IEnumerable<Statement> body)
        {
            return For(indexVariable, enumerableCondition, body.ToArray());
        }

        /// <summary>
        /// Emits a counting loop, for (let i = 0; i &lt; limit; i++) { ... }. The condition
        /// expression is the upper bound written after &lt;, so it must evaluate to a number such
        /// as an array's length. A null body produces an empty loop.
        /// </summary>
        public override Statement For(string indexVariable, Expression enumerableCondition, params Statement[] body)
        {
            return new Statement(writer =>
            {
                writer.Write($"for (let {indexVariable} = 0; " +
                             $"{indexVariable} < ");
                enumerableCondition.Flush(writer);
                writer.WriteLine($"; {indexVariable}++) {{");
                foreach (var s in body ?? Enumerable.Empty<Statement>())
                {
                    s.Flush(writer);
                }

                writer.WriteLine("}");
            }, false);
        }

        /// <summary>
        /// Emits for (let x in collection) { ... }. In JavaScript, for...in visits enumerable
        /// property keys, not element values, so itemVariable receives keys or indices.
        /// </summary>
        public override Statement ForEach(string itemVariable, Expression enumerable, params Statement[] body)
        {
            return new Statement(writer =>
            {
                writer.Write($"for (let {itemVariable} in ");
                enumerable.Flush(writer);
                writer.WriteLine(") {");
                foreach (var s in body ?? Enumerable.Empty<Statement>())
                {
                    s.Flush(writer);
                }

                writer.WriteLine("}");
            }, false);
        }

        public Expression Super()
        {
            return Identifier(SuperVariable);
        }

        /// <summary>
        /// Emits var Name = (function (_super) { ... return Name; })(base). With a base class, the
        /// closure first calls __extends(Name, _super), so an __extends function must be in scope
        /// when the generated code runs. Without a base class, the closure is invoked with no
        /// arguments and _super is undefined. The body statements sit between the extends call and
        /// the return, so the constructor and members declared there attach to Name before it is
        /// returned.
        /// </summary>
        public override Statement DeclareClass(string name, Expression extends, params Statement[] body)
        {
            var className = Identifier(name);
            IList<Statement> internalBodyClosure = new List<Statement>();

            if (extends != null)
            {
                internalBodyClosure.Add(Call(Identifier("__extends"), className, Super()).ToStatement(true));
            }

            internalBodyClosure.AddRange(body);
            internalBodyClosure.Add(Return(className));

            if (extends != null)
            {
                return DeclareVar(name, Call(Wrap(Lambda(SuperVariable.ToEnumerable(), internalBodyClosure.ToArray())), extends));
            }
            else
            {
                return DeclareVar(name, Call(Wrap(Lambda(SuperVariable.ToEnumerable(), internalBodyClosure.ToArray()))));
            }
        }

        public override Statement DeclarePublicClass(string name, Expression extends, params Statement[] body)
        {
            return DeclarePublicClass(name, extends, null, body);
        }

        /// <summary>
        /// Declares the class and then assigns it onto the exports alias, as exports.Name = Name
        /// when no module is given. The order matters because the assignment reads the variable the
        /// declaration creates.
        /// </summary>
        public Statement DeclarePublicClass(string name, Expression extends, JsAmdModule exportsModule, params Statement[] body)
        {
            var declareClass = DeclareClass(name, extends, body);
            var assignClassToExports = Assign(Identifier((exportsModule ?? ExportsModule).Alias, name), Identifier(name));

            return Sequence(declareClass, assignClassToExports);
        }

        public override Statement DeclareStaticMethod(string className, string methodName, IEnumerable<string> arguments,
            params Statement[] body)
        {
            // Static methods are assigned on the constructor function itself, as ClassName.method
            // = function (...) { ... }.
            return Assign(Identifier(className, methodName), Lambda(arguments, body));
        }

        /// <summary>
        /// Instance methods are assigned on the prototype, as ClassName.prototype.method = function
        /// (...) { ... }, so every instance shares one function.
        /// </summary>
        public override Statement DeclareMethod(string className, string methodName, IEnumerable<string> arguments, params Statement[] body)
        {
            var classIdentifier = ClassTypeIdentifier(Identifier(className));
            var methodIdentifier = Identifier(methodName);

            return Assign(Identifier(classIdentifier, methodIdentifier), Lambda(arguments, body));
        }

        public Statement DeclareField(string className, string fieldName, Expression value)
        {
            return DeclareField(className, Identifier(fieldName), value);
        }

        /// <summary>
        /// Fields are assigned on the prototype, so the value is a shared default that instances
        /// see until they assign their own.
        /// </summary>
        public override Statement DeclareField(string className, Expression fieldName, Expression value)
        {
            var classIdentifier = ClassTypeIdentifier(Identifier(className));

            return Assign(Identifier(classIdentifier, fieldName), value);
        }

        public Statement DeclareStaticField(string className, string fieldName, Expression value)
        {
            return Assign(Identifier(className, fieldName), value);
        }

        /// <summary>
        /// Emits function ClassName(args) { _super.apply(this, arguments); ... }. The base
        /// constructor runs first with the same arguments, before the caller's body. The generated
        /// code expects _super to be a function when the constructor runs, which holds inside a
        /// DeclareClass closure given a base class.
        /// </summary>
        public override Statement DeclareConstructor(string className, IEnumerable<string> arguments, params Statement[] body)
        {
            var internalBody = new List<Statement>();
            internalBody.Add(Call(Super(), "apply", Identifier("this"), Identifier("arguments")).ToStatement(true));
            internalBody.AddRange(body);

            return DeclareFunction(className, arguments, internalBody.ToArray());
        }
        #endregion


        #region Expressions
        public Expression In(Expression searchItem, Expression searchTarget)
        {
            return new Expression(writer =>
            {
                searchItem.Flush(writer);
                writer.Write(" in ");
                searchTarget.Flush(writer);
            });
        }

        /// <summary>
        /// Emits collection.getItem(index), or a bare getItem(index) when the collection is NOP,
        /// which is how the single-argument overload below uses it.
        /// </summary>
        public override Expression Index(Expression collection, Expression index)
        {
            return new Expression(writer =>
            {
                if (!collection.IsNop)
                {
                    collection.Flush(writer);
                    writer.Write(".");
                }

                writer.Write("getItem(");
                index.Flush(writer);
                writer.Write(")");
            });
        }

        public override Expression Index(Expression index)
        {
            return Index(Expression.NOP, index);
        }

        /// <summary>
        /// Emits a receiverless setItem(index,value) call, with no object prefix.
        /// </summary>
        public override Statement IndexSetter(Expression index, Expression value)
        {
            return new Statement(writer =>
            {
                writer.Write("setItem(");
                index.Flush(writer);
                writer.Write(",");
                value.Flush(writer);
                writer.Write(")");
            });
        }

        public Statement ListCurrentSetter(Expression iterationContextVar, Expression value)
        {
            return new Statement(writer =>
            {
                writer.Write("setCurrent(");
                iterationContextVar.Flush(writer);
                writer.Write(", ");
                value.Flush(writer);
                writer.Write(")");
            });
        }

        /// <summary>
        /// Emits "name" in obj. The property name is placed between quotes as given, without the
        /// escaping that String applies.
        /// </summary>
        public Expression ObjectPropertyExists(Expression objectId, string propertyName)
        {
            return new Expression(writer =>
            {
                writer.Write($"\"{propertyName}\" in ");
                objectId.Flush(writer);
            });
        }

        #endregion
        #region Builtin

        /// <summary>
        /// The default date-time is emitted as DateTime.defaultValue. Any other value becomes new
        /// DateTime(year, month, day, hours, minutes, seconds), with the components passed as the
        /// integers given.
        /// </summary>
        public override Expression DateTime(int year, int month, int day, int hours, int minutes, int seconds)
        {
            if (IsDefaultDateTime(year, month, day, hours, minutes, seconds))
            {
                return Identifier(DataTypesModule, Identifier("DateTime", "defaultValue"));
            }

            return New(Identifier(DataTypesModule, Identifier("DateTime")), Integer(year), Integer(month),
                    Integer(day), Integer(hours), Integer(minutes), Integer(seconds));
        }

        /// <summary>
        /// Checks the date against the default with a midnight time. A non-default date passes only
        /// three components to the DateTime constructor.
        /// </summary>
        public override Expression Date(int year, int month, int day)
        {
            if (IsDefaultDateTime(year, month, day, 0, 0, 0))
            {
                return Identifier(DataTypesModule, Identifier("DateTime", "defaultValue"));
            }

            return New(Identifier(DataTypesModule, Identifier("DateTime")), Integer(year), Integer(month), Integer(day));
        }
        public override Expression BinaryData()
        {
            return Identifier(DataTypesModule, Identifier("BinaryData", "defaultValue"));
        }

        /// <summary>
        /// Emits left || right. JavaScript yields the right side whenever the left is falsy, which
        /// includes 0, an empty string and false as well as null and undefined.
        /// </summary>
        public override Expression Coalesce(Expression leftSide, Expression rightSide)
        {
            return ChainExpressions(" || ", leftSide, rightSide);
        }

        #endregion Builtin

        /// <summary>
        /// JavaScript arrays are untyped, so the element type name is ignored.
        /// </summary>
        public override Expression NewArray(string type, IEnumerable<Expression> values)
        {
            return Array(values);
        }

        /// <summary>
        /// Bracket access, dict[key], so the key expression is evaluated as a property name.
        /// </summary>
        public override Expression DictionaryGet(Expression dict, Expression key)
        {
            return new Expression(writer =>
            {
                dict.Flush(writer);
                writer.Write("[");
                key.Flush(writer);
                writer.Write("]");
            });
        }

        public override Statement DictionaryPut(Expression dict, Expression key, Expression val)
        {
            return new Statement(writer =>
            {
                dict.Flush(writer);
                writer.Write("[");
                key.Flush(writer);
                writer.Write("]=");
                val.Flush(writer);
            });
        }

        /// <summary>
        /// The unboxing cast succeeds only when the enum's underlying type is int. Other underlying
        /// types throw InvalidCastException.
        /// </summary>
        private int GetEnumOrdinalValue<T>(T value)
        {
            return (int) (object) value;
        }

        /// <summary>
        /// Emits an enum as its numeric value preceded by a comment holding the member name, for
        /// example Red with ordinal 2 prints the comment, a space and 2. Enum.GetName returns null
        /// for a value that matches no named member. Non-enum types throw InvalidOperationException
        /// when the expression is built.
        /// </summary>
        public Expression Enumerate<T>(T value)
        {
            if (!typeof(T).IsEnum)
            {
                throw new InvalidOperationException($"{value} must be of Enum type!");
            }

            var displayName = Enum.GetName(typeof(T), value);
            return new Expression(writer =>
                {
                    InnerWriteMultiLineComment(writer, displayName);
                    writer.Write($" {GetEnumOrdinalValue(value)}");
                });
        }

        /// <summary>
        /// Prefixes the parts with the module's alias, so a module aliased m with parts ("a", "b")
        /// gives an identifier built from m, a and b.
        /// </summary>
        public Expression Identifier(JsAmdModule module, params string[] identifierParts)
        {
            return this.Identifier(module.Alias.ToEnumerable().Concat(identifierParts));
        }

        /// <summary>
        /// Instance members live on the prototype, so a class's member target is
        /// ClassName.prototype.
        /// </summary>
        public override Expression ClassTypeIdentifier(Expression className)
        {
            return Identifier(className, Identifier("prototype"));
        }

        public Expression DataTypesModule => BridaNiaJavascript.Identifier(this, JsInternalModules.DataTypes);

        /// <summary>
        /// Refers to the module's default export, written as alias.default.
        /// </summary>
        public Expression DefaultExport(JsAmdModule module)
        {
            return Identifier(module.Alias, ModuleDefaultExport);
        }

        public Expression Bind(Expression bindable, Expression bindTo)
        {
             return Bind(bindable, bindTo, Enumerable.Empty<Expression>());
        }

        /// <summary>
        /// Emits fn.bind(target, arg1, ...). The bound target comes first, followed by any
        /// arguments fixed in front of the call's own arguments.
        /// </summary>
        public Expression Bind(Expression bindable, Expression bindTo, IEnumerable<Expression> args)
        {
            return Call(Identifier(bindable, Identifier("bind")), bindTo.ToEnumerable().Concat(args));
        }
    }
}
