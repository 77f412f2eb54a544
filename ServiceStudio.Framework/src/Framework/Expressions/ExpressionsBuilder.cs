/*
 * Builds expression source text for a singleton builder: dotted identifier paths, quoted text
 * literals and built-in function calls, plus a check for whether a parsed expression is a text
 * literal. Every identifier method goes through CompoundIdentifier, so each one skips empty parts
 * in the same way.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Framework.Expressions.Visitors;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Framework.Expressions
{
    /// <summary>
    /// Implements IExpressionsBuilder from ServiceStudio.PluginAPI.Model
    /// </summary>
    public class ExpressionsBuilder : IExpressionsBuilder
    {
        /// <summary>
        /// Gets the singleton instance of this class.
        /// </summary>
        public static readonly ExpressionsBuilder Instance = new ExpressionsBuilder();

        private ExpressionsBuilder()
        {
        }

        /// <summary>
        /// Joins the parts with "." and drops any part for which IsEmpty is true, so a missing
        /// field never leaves a doubled or trailing dot.
        /// </summary>
        private static string CompoundIdentifier(IEnumerable<string> parts)
        {
            return parts.Where(p => !p.IsEmpty()).StrCat(".");
        }

        public string Current_Field(string listIdentifier, params string[] fields)
        {
            // For example, Current_Field("Orders", "Name", "Id") gives "Orders.Current.Name.Id".
            return CompoundIdentifier(
                listIdentifier.ToEnumerable()
                .Concat(new[] { "Current" })
                .Concat(fields)
            );
        }

        public string List_Current_Field(string listIdentifier, params string[] fields)
        {
            // Inserts the two fixed segments "List.Current" after the identifier, so ("Orders",
            // "Name") gives "Orders.List.Current.Name".
            return CompoundIdentifier(
                listIdentifier.ToEnumerable()
                .Concat(new[] { "List", "Current" })
                .Concat(fields)
            );
        }

        public string List(string listIdentifier, params string[] fields)
        {
            return CompoundIdentifier(
                listIdentifier.ToEnumerable()
                .Concat(new[] { "List" })
                .Concat(fields)
            );
        }

        public string Record(string identifier, params string[] fields)
        {
            // Puts the fixed "Record" segment after the identifier and before the fields.
            return CompoundIdentifier(
                identifier.ToEnumerable()
                .Concat(new[] { "Record" })
                .Concat(fields)
            );
        }

        public string Structure_Attribute(string identifier, params string[] fields)
        {
            // Adds no fixed segment, so ("Customer", "Name") gives "Customer.Name".
            return CompoundIdentifier(identifier.ToEnumerable().Concat(fields));
        }

        public string Literal(string text)
        {
            // Doubles each embedded quote before wrapping the text in quotes, so the input a"b
            // becomes "a""b".
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        public bool IsLiteral(IExpression expr )
        {
            // The ?. yields null when expr is null or is not an AbstractExpression, and null is
            // not a TextLiteral, so both cases return false.
            return (expr as AbstractExpression)?.RootExpressionElement is TextLiteral;
        }

        public string CallBuiltinFunction(BuiltinFunctions function, params string[] args)
        {
            // Uses the text that ToString gives for function as the call name. The args are joined
            // with ", " without quoting, so callers pass already-formed expressions, for example
            // the output of Literal.
            return function.ToString() + "(" + args.StrCat(", ") + ")";
        }
    }
}
