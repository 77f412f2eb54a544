/*
 * Builds pieces of C-like source code as deferred Expression and Statement objects. Each factory
 * method wraps a callback over a TextWriter, and nothing is written until Flush is called on the
 * outermost piece, which then flushes the pieces nested in it in order. Larger constructs are
 * built from smaller ones: calls from Identifier and ChainExpressions, operators from
 * CreateBinaryOperation and Wrap, and blocks from WriteBlockBody. So overriding one virtual member
 * changes every construct built on it. Because the callbacks capture their arguments, NewArray,
 * Call, Lambda and the enumerable Identifier read those sequences at flush time, not when the
 * method is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// Base of the language specific code factories (<see cref="JsFactory"/>, <see cref="HtmlFactory"/>).
    /// It builds the code fragments that are common to the C-like languages; each factory overrides what its
    /// language writes differently.
    /// </summary>
    public abstract class AbstractCodeFactory
    {
        /// <summary>
        /// Name of the argument that holds the assigned value inside a property setter.
        /// </summary>
        protected const string PROPERTY_SETTER_ARGUMENT_NAME = "value";

        /// <summary>
        /// The default date of the platform (1900-01-01 00:00:00).
        /// </summary>
        private static readonly System.DateTime DefaultDateTime = new System.DateTime(1900, 1, 1, 0, 0, 0);

        protected AbstractCodeFactory()
        {
        }

        #region Utils

        /// <summary>
        /// The text is written verbatim at flush time, with no quoting or escaping, so it must
        /// already be valid code in the target language.
        /// </summary>
        protected Expression ExpressionFromString(string code)
        {
            return new Expression(writer => writer.Write(code));
        }

        /// <summary>
        /// The text between the parentheses of a catch that takes every exception.
        /// </summary>
        protected virtual string GetCatchAllClause(string exceptionVarName)
        {
            // With the name ex this gives Exception ex, which TryCatch places between the
            // parentheses of its catch, so overriding this changes every catch that TryCatch
            // writes.
            return "Exception " + exceptionVarName;
        }

        protected static bool IsDecimalDefaultValue(decimal value)
        {
            // Decimal equality ignores scale, so 0.00m counts as the default here just as 0m does.
            return value == 0m;
        }

        protected static bool IsLongDefaultValue(long value)
        {
            return value == 0L;
        }

        protected static bool IsDefaultDateTime(int year, int month, int day, int hours, int minutes, int seconds)
        {
            // Compares each part with the stored default and a zero time: (1900, 1, 1, 0, 0, 0) is
            // the default, while (1900, 1, 1, 0, 0, 1) is not.
            return year == DefaultDateTime.Year && month == DefaultDateTime.Month && day == DefaultDateTime.Day &&
                   hours == 0 && minutes == 0 && seconds == 0;
        }

        protected static void InnerWriteMultiLineComment(TextWriter writer, string comment)
        {
            // A "*/" inside the text would end the comment early.
            writer.Write("/* {0} */", (comment ?? string.Empty).Replace("*/", "* /"));
        }

        /// <summary>
        /// Writes the expressions separated by <paramref name="separator"/>, leaving out the NOP ones.
        /// </summary>
        protected Expression ChainExpressions(string separator, params Expression[] expressions)
        {
            return new Expression(writer =>
            {
                // The flag puts the separator only between written items, never before the first,
                // so (", ", a, NOP, b) writes a, b.
                var first = true;
                // Filtering happens at flush time over the captured array, so an element for which
                // IsNullOrNop is true leaves neither text nor a separator.
                foreach (var expression in expressions.Where(e => !e.IsNullOrNop()))
                {
                    if (!first)
                    {
                        writer.Write(separator);
                    }

                    expression.Flush(writer);
                    first = false;
                }
            });
        }

        /// <summary>
        /// Writes "(leftSide operator rightSide)"; the parentheses keep the operation whole inside a larger
        /// expression.
        /// </summary>
        protected Expression CreateBinaryOperation(string op, Expression leftSide, Expression rightSide)
        {
            // Because ChainExpressions drops NOP operands, (" + ", a, b) writes (a + b), but (" +
            // ", a, NOP) writes just (a).
            return Wrap(ChainExpressions(op, leftSide, rightSide));
        }

        #endregion

        #region Literals

        /// <summary>
        /// Each language quotes and escapes string literals its own way, so every factory has to
        /// supply this.
        /// </summary>
        public abstract Expression String(string str);

        public Expression Null()
        {
            return ExpressionFromString("null");
        }

        public Expression True()
        {
            return ExpressionFromString("true");
        }

        public Expression False()
        {
            return ExpressionFromString("false");
        }

        public Expression Boolean(bool value)
        {
            return value ? True() : False();
        }

        public Expression Integer(int value)
        {
            // InvariantCulture keeps the machine's culture out of the output, so a negative number
            // always gets the plain minus sign.
            return ExpressionFromString(value.ToString(CultureInfo.InvariantCulture));
        }

        public virtual Expression Long(long value)
        {
            return ExpressionFromString(value.ToString(CultureInfo.InvariantCulture));
        }

        public virtual Expression Decimal(decimal value)
        {
            // Invariant formatting always uses a dot, so 1.5m writes 1.5, and decimal keeps its
            // scale, so 1.50m writes 1.50.
            return ExpressionFromString(value.ToString(CultureInfo.InvariantCulture));
        }

        public virtual Expression DateTime(int year, int month, int day, int hours, int minutes, int seconds)
        {
            // The base form is a constructor call, e.g. (1900, 1, 1, 0, 0, 0) writes new
            // DateTime(1900, 1, 1, 0, 0, 0); factories whose language differs override it.
            return New(Identifier("DateTime"), Integer(year), Integer(month), Integer(day), Integer(hours),
                Integer(minutes), Integer(seconds));
        }

        public virtual Expression Date(int year, int month, int day)
        {
            // Same constructor form with only the three date parts and no time arguments.
            return New(Identifier("DateTime"), Integer(year), Integer(month), Integer(day));
        }

        public virtual Expression BinaryData()
        {
            // The base form writes the null literal for binary data.
            return Null();
        }

        public virtual Expression ParameterlessObject()
        {
            // Goes through New with no arguments, writing new object().
            return New(Identifier("object"));
        }

        public virtual Expression NewArray(string type, IEnumerable<Expression> values)
        {
            return new Expression(writer =>
            {
                // The braces are doubled because this is a format string; NewArray("int", [1, 2])
                // writes new int[] {1, 2}.
                writer.Write("new {0}[] {{", type);
                // values is enumerated again at each flush, and NOP values are dropped together
                // with their separators.
                ChainExpressions(", ", values.ToArray()).Flush(writer);
                writer.Write("}");
            });
        }

        #endregion

        #region Identifiers and calls

        /// <summary>
        /// Joins the parts with dots, e.g. ("a", "b") gives a.b.
        /// </summary>
        public Expression Identifier(params string[] identifierParts)
        {
            // The cast selects the IEnumerable<string> overload; without it the string[] argument
            // would bind back to this same method.
            return Identifier((IEnumerable<string>)identifierParts);
        }

        public Expression Identifier(IEnumerable<string> identifierParts)
        {
            // Parts are joined as plain text at flush time, so an empty list writes nothing.
            return new Expression(writer => writer.Write(string.Join(".", identifierParts)));
        }

        /// <summary>
        /// Joins the expressions with dots, leaving out the NOP ones.
        /// </summary>
        public Expression Identifier(params Expression[] identifierParts)
        {
            // Unlike the string form, NOP parts are skipped, so (NOP, x) writes x with no leading
            // dot.
            return ChainExpressions(".", identifierParts);
        }

        public virtual Expression ClassTypeIdentifier(Expression className)
        {
            // The base returns the name unchanged; overrides can write a class used as a type in
            // another form.
            return className;
        }

        public Expression Wrap(Expression expression)
        {
            return new Expression(writer =>
            {
                writer.Write("(");
                expression.Flush(writer);
                writer.Write(")");
            });
        }

        /// <summary>
        /// Writes function(arg1, arg2); NOP arguments are left out.
        /// </summary>
        public Expression Call(Expression function, params Expression[] arguments)
        {
            // The cast selects the IEnumerable<Expression> overload, for the same reason as in
            // Identifier.
            return Call(function, (IEnumerable<Expression>)arguments);
        }

        public Expression Call(Expression function, IEnumerable<Expression> arguments)
        {
            return new Expression(writer =>
            {
                function.Flush(writer);
                writer.Write("(");
                // Arguments are read at flush time; an empty list writes f().
                ChainExpressions(", ", arguments.ToArray()).Flush(writer);
                writer.Write(")");
            });
        }

        public Expression Call(string function, params Expression[] arguments)
        {
            // The name goes through Identifier, so a dotted string is kept as is: Call("Math.Max",
            // a, b) writes Math.Max(a, b).
            return Call(Identifier(function), arguments);
        }

        /// <summary>
        /// Calls the method <paramref name="methodName"/> of <paramref name="target"/>: target.methodName(args).
        /// </summary>
        public Expression Call(Expression target, string methodName, params Expression[] arguments)
        {
            // Builds target.methodName through the expression Identifier, so a NOP target drops
            // the dot and only methodName(args) is written.
            return Call(Identifier(target, Identifier(methodName)), arguments);
        }

        public Expression New(Expression type, params Expression[] arguments)
        {
            return new Expression(writer =>
            {
                writer.Write("new ");
                // Reuses Call, so the type is followed by its argument list:
                // New(Identifier("List")) writes new List().
                Call(type, arguments).Flush(writer);
            });
        }

        public virtual Expression Index(Expression collection, Expression index)
        {
            return new Expression(writer =>
            {
                collection.Flush(writer);
                writer.Write("[");
                index.Flush(writer);
                writer.Write("]");
            });
        }

        public virtual Expression Index(Expression index)
        {
            // Passes Expression.NOP as the collection, so only the bracketed index comes from this
            // call.
            return Index(Expression.NOP, index);
        }

        public virtual Statement IndexSetter(Expression index, Expression value)
        {
            // Assigns to that collection-less index.
            return Assign(Index(index), value);
        }

        public virtual Expression DictionaryGet(Expression dict, Expression key)
        {
            // The base form is indexer syntax, dict[key], and DictionaryPut uses the same shape to
            // give dict[key] = val.
            return Index(dict, key);
        }

        public virtual Statement DictionaryPut(Expression dict, Expression key, Expression val)
        {
            return Assign(Index(dict, key), val);
        }

        #endregion

        #region Operators

        public Expression Not(Expression operand)
        {
            return new Expression(writer =>
            {
                writer.Write("!");
                // The operand is always wrapped, so Not(a) writes !(a) and the negation cannot
                // bind to only part of a compound operand.
                Wrap(operand).Flush(writer);
            });
        }

        public virtual Expression Neg(Expression operand, ExpressionType type)
        {
            return new Expression(writer =>
            {
                writer.Write("-");
                // Same wrapping as Not: Neg(a) writes -(a).
                Wrap(operand).Flush(writer);
            });
        }

        public virtual Expression Add(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            // Add(a, b) writes (a + b); the spaces come from the operator string.
            return CreateBinaryOperation(" + ", leftSide, rightSide);
        }

        public virtual Expression Sub(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" - ", leftSide, rightSide);
        }

        public virtual Expression Mul(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" * ", leftSide, rightSide);
        }

        public virtual Expression Div(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" / ", leftSide, rightSide);
        }

        public virtual Expression Eq(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" == ", leftSide, rightSide);
        }

        public virtual Expression Neq(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" != ", leftSide, rightSide);
        }

        public virtual Expression Lt(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" < ", leftSide, rightSide);
        }

        public virtual Expression Lte(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" <= ", leftSide, rightSide);
        }

        public virtual Expression Gt(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" > ", leftSide, rightSide);
        }

        public virtual Expression Gte(Expression leftSide, Expression rightSide, ExpressionType type)
        {
            return CreateBinaryOperation(" >= ", leftSide, rightSide);
        }

        public virtual Expression IsNull(Expression leftSide)
        {
            // Goes through the virtual Eq, so IsNull(x) writes (x == null) here and follows any
            // override of Eq.
            return Eq(leftSide, Null(), ExpressionType.Object);
        }

        public virtual Expression Coalesce(Expression leftSide, Expression rightSide)
        {
            // Writes (a ?? b) in the base form.
            return CreateBinaryOperation(" ?? ", leftSide, rightSide);
        }

        #endregion

        #region Statements

        public Statement Assign(Expression target, Expression value)
        {
            return new Statement(writer =>
            {
                target.Flush(writer);
                // Writes target = value; no terminator is added here.
                writer.Write(" = ");
                value.Flush(writer);
            });
        }

        public Statement Return(Expression value)
        {
            return new Statement(writer =>
            {
                writer.Write("return ");
                value.Flush(writer);
            });
        }

        /// <summary>
        /// The statements one after the other, as one statement.
        /// </summary>
        public Statement Sequence(params Statement[] statements)
        {
            // The statements are flushed one after another with no braces, so the sequence merges
            // into the enclosing block.
            return new Statement(writer => WriteBlockBody(writer, statements), false);
        }

        public Statement TryCatch(IEnumerable<Statement> tryBody, string exceptionVarName, IEnumerable<Statement> catchBody)
        {
            return new Statement(writer =>
            {
                writer.WriteLine("try {");
                WriteBlockBody(writer, tryBody);
                // The braces are doubled because of the format string; with ex this line reads }
                // catch (Exception ex) {.
                writer.WriteLine("}} catch ({0}) {{", GetCatchAllClause(exceptionVarName));
                WriteBlockBody(writer, catchBody);
                writer.WriteLine("}");
            }, false);
        }

        public virtual Statement DeclareVar(string type, string varName, Expression value)
        {
            return new Statement(writer =>
            {
                writer.Write("{0} {1} = ", type, varName);
                value.Flush(writer);
            });
        }

        public virtual Statement DeclareVar(string varName, Expression value)
        {
            // Uses var as the type text, e.g. DeclareVar("x", v) writes var x = v.
            return DeclareVar("var", varName, value);
        }

        public Expression Lambda(params Statement[] body)
        {
            return Lambda(Enumerable.Empty<string>(), body);
        }

        public Expression Lambda(IEnumerable<string> arguments, params Statement[] body)
        {
            return Lambda(arguments, (IEnumerable<Statement>)body);
        }

        public virtual Expression Lambda(IEnumerable<string> arguments, IEnumerable<Statement> body)
        {
            return new Expression(writer =>
            {
                // A null argument list gives () => {. The opening line ends with a line break but
                // the closing brace does not, so the enclosing expression can carry on right after
                // the lambda.
                writer.WriteLine("({0}) => {{", string.Join(", ", arguments ?? Enumerable.Empty<string>()));
                WriteBlockBody(writer, body);
                writer.Write("}");
            });
        }

        public virtual Statement For(string indexVariable, Expression enumerableCondition, IEnumerable<Statement> body)
        {
            // A null body becomes a null array, which WriteBlockBody treats as empty.
            return For(indexVariable, enumerableCondition, body?.ToArray());
        }

        public virtual Statement For(string indexVariable, Expression enumerableCondition, params Statement[] body)
        {
            return new Statement(writer =>
            {
                // enumerableCondition is the upper bound: For("i", n) writes for (int i = 0; i <
                // n; i++) {.
                writer.Write("for (int {0} = 0; {0} < ", indexVariable);
                enumerableCondition.Flush(writer);
                writer.WriteLine("; {0}++) {{", indexVariable);
                WriteBlockBody(writer, body);
                writer.WriteLine("}");
            }, false);
        }

        public virtual Statement ForEach(string itemVariable, Expression enumerable, params Statement[] body)
        {
            return new Statement(writer =>
            {
                // ForEach("x", items) writes foreach (var x in items) {.
                writer.Write("foreach (var {0} in ", itemVariable);
                enumerable.Flush(writer);
                writer.WriteLine(") {");
                WriteBlockBody(writer, body);
                writer.WriteLine("}");
            }, false);
        }

        #endregion

        #region Declarations

        public virtual Statement DeclareClass(string name, Expression extends, params Statement[] body)
        {
            return InnerDeclareClass(string.Empty, name, extends, body);
        }

        public virtual Statement DeclarePublicClass(string name, Expression extends, params Statement[] body)
        {
            // The modifier text carries its own trailing space, so the empty modifier of
            // DeclareClass writes class Name directly.
            return InnerDeclareClass("public ", name, extends, body);
        }

        private Statement InnerDeclareClass(string modifiers, string name, Expression extends, Statement[] body)
        {
            return new Statement(writer =>
            {
                writer.Write("{0}class {1}", modifiers, name);
                // A null or NOP base leaves out the : clause entirely.
                if (!extends.IsNullOrNop())
                {
                    writer.Write(" : ");
                    extends.Flush(writer);
                }

                writer.WriteLine(" {");
                WriteBlockBody(writer, body);
                writer.WriteLine("}");
            }, false);
        }

        public virtual Statement DeclareConstructor(string className, IEnumerable<string> arguments, params Statement[] body)
        {
            // A constructor uses the class name as its name and has no return type.
            return InnerDeclareMethod("public ", className, arguments, body);
        }

        public virtual Statement DeclareMethod(string className, string methodName, IEnumerable<string> arguments, params Statement[] body)
        {
            // Methods are written as public void in the base form, and only methodName appears in
            // the output.
            return InnerDeclareMethod("public void ", methodName, arguments, body);
        }

        public virtual Statement DeclareStaticMethod(string className, string methodName, IEnumerable<string> arguments, params Statement[] body)
        {
            return InnerDeclareMethod("public static void ", methodName, arguments, body);
        }

        private Statement InnerDeclareMethod(string modifiers, string name, IEnumerable<string> arguments, Statement[] body)
        {
            return new Statement(writer =>
            {
                // Argument strings are joined as given, so each must already be in the target
                // language's form; a null list gives ().
                writer.WriteLine("{0}{1}({2}) {{", modifiers, name, string.Join(", ", arguments ?? Enumerable.Empty<string>()));
                WriteBlockBody(writer, body);
                writer.WriteLine("}");
            }, false);
        }

        public virtual Statement DeclareField(string className, Expression fieldName, Expression value)
        {
            // The base form writes the field as an assignment, fieldName = value, with no type or
            // modifier.
            return Assign(fieldName, value);
        }

        public virtual Statement DeclareProperty(string className, string type, string name, string backingField,
            IEnumerable<Statement> getter, IEnumerable<Statement> setter)
        {
            return new Statement(writer =>
            {
                // Writes public Type Name {, then the get block, then the optional set block
                // before the closing brace.
                writer.WriteLine("public {0} {1} {{", type, name);
                writer.WriteLine("get {");
                WriteBlockBody(writer, getter);
                writer.WriteLine("}");
                // With no setter statements the property is read-only.
                var setterStatements = setter?.ToArray() ?? new Statement[0];
                if (setterStatements.Length > 0)
                {
                    writer.WriteLine("set {");
                    WriteBlockBody(writer, setterStatements);
                    writer.WriteLine("}");
                }

                writer.WriteLine("}");
            }, false);
        }

        private static void WriteBlockBody(TextWriter writer, IEnumerable<Statement> body)
        {
            // A null body writes nothing, and no separator is added between statements here.
            foreach (var statement in body ?? Enumerable.Empty<Statement>())
            {
                statement.Flush(writer);
            }
        }

        #endregion
    }
}
