/*
 * Helpers for building expression XML trees in which an element named Error stops construction.
 * The add helpers return whichever side is already an error instead of attaching it, so an error
 * passes upward unchanged. The leftmost and rightmost helpers descend through nested
 * BinaryOperation elements by their first or last child.
 */
using System.Xml.Linq;
using System.Linq;
using static ServiceStudio.ExpressionParser.SSExpressionsVisitor;
namespace ServiceStudio.ExpressionParser
{
    public static class XElementExtensions
    {
        public static bool IsErrorElement(this XElement element) => element.Name.LocalName == "Error";

        public static XElement LeftmostElement(this XElement root)
        {
            if (root.Name.LocalName == "BinaryOperation")
                return root.Elements().First().LeftmostElement();
            return root;
        }

        public static XElement RightmostElement(this XElement root)
        {
            if (root.Name.LocalName == "BinaryOperation")
                return root.Elements().Last().RightmostElement();
            return root;
        }

        /// <summary>
        /// A root error wins over a child error. When neither is an error, the root comes back with
        /// the child appended, so calls can be chained.
        /// </summary>
        public static XElement AddOrFail(this XElement root, XElement child)
        {
            if (root.IsErrorElement()) return root;
            if (child.IsErrorElement()) return child;
            root.Add(child);
            return root;
        }
        public static XElement AddFirstOrFail(this XElement root, XElement child)
        {
            if (root.IsErrorElement()) return root;
            if (child.IsErrorElement()) return child;
            root.AddFirst(child);
            return root;
        }
    }
}
