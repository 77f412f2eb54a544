using BridaNia.Model;
using BridaNia.Model.Types;
using ServiceStudio.Expressions;

namespace ServiceStudio.AI.Model.DataTypes
{
    /// <summary>
    /// Gives expression text for the serializers in this namespace.
    /// </summary>
    public static class ExpressionSerializer
    {
        /// <summary>
        /// Retrieves the source code text of the expression
        /// </summary>
        /// <returns>Expression source text</returns>
        public static string Serialize(this IExpression expression) =>
            expression != null && (expression is not AbstractExpression abstractExpression || abstractExpression.IsLoaded)
                ? expression.Text
                : string.Empty;
    }
}
