/*
 * Writes a value as an XML Expression element that holds both the source text and a single typed
 * literal child.
 */
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal static class ExpressionExtensions {

        private static bool IsTextType(this IType type) {
            return type is BasicType bt && bt.CSharpType == typeof(string);
        }

        private static string Unescape(this string exprText, IType type)
        {
            // Null text becomes an empty value, and text of a string-typed basic type loses every
            // leading and trailing double quote, so "abc" with its quotes becomes abc.
            if (exprText == null)
                return "";

            if (IsTextType(type)) {
                return exprText.Trim('"');
            }
            return exprText;
        }

        public static void CreateExpression(this XElement elem, string exprName, string exprText, IType type) {
            if (type == null) {
                return;
            }

            var type2 = (Type)type;
            var exprElem = elem.AddElement("Expression");
            exprElem.CreateAttribute("Name", exprName);
            exprElem.CreateAttribute("StringText", exprText);
            // The literal element is named after the XIF type minus its first two characters, so
            // that type string must be at least two characters long.
            var litElem = exprElem.AddElement(type2.XifType.Substring(2));
            litElem.CreateAttribute("position", 1);
            litElem.CreateAttribute("value", exprText.Unescape(type));
            litElem.CreateAttribute("Type", type2.XifType);
        }
    }
}
