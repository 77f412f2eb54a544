using Antlr4.Runtime.Tree;
namespace ServiceStudio.ExpressionParser
{
    /// <summary>
    /// A missing subtree counts the same as an error node, so callers need no separate null check.
    /// </summary>
    public static class TreeExtensions
    {
        ///<summary>Returns true if element is 'null' or is ErrorNode</summary>
        public static bool IsError(this ITree element) => element == null || element is IErrorNode;
    }
}
