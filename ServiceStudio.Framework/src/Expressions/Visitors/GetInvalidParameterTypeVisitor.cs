/*
 * Walks an expression looking for a call whose reference text equals the given function name.
 * Inside it, it looks for the first argument whose invalid reference shows the given parameter
 * name, and records that argument's type in Result.
 */
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;


namespace ServiceStudio.Expressions.Visitors
{
    public sealed partial class GetInvalidParameterTypeVisitor : ExpressionElementVisitor
    {
        private readonly string functionName;
        private readonly string parameterName;

        /// <summary>
        /// The type of the argument found, or null when none was found or it has no type.
        /// </summary>
        public AbstractType Result { get; private set; }


        public GetInvalidParameterTypeVisitor(string functionName, string parameterName)
        {
            this.functionName = functionName;
            this.parameterName = parameterName;
        }


        public override VisitorResult OnEnter(CallFunction callFunction)
        {
            // Comparison is ordinal and case-sensitive, so "Func" does not match "func".
            if (callFunction.Reference.DisplayValue == functionName)
            {
                foreach (ArgumentExpression argument in callFunction.Arguments)
                {
                    if (argument.Reference is InvalidElementReference &&
                        argument.Reference.DisplayValue == parameterName)
                    {
                        if (argument.Type != null)
                        {
                            Result = argument.Type.Type;
                        }

                        // Traversal stops at the first match even without a type, leaving Result
                        // null.
                        return VisitorResult.Abort;
                    }
                }
            }

            return VisitorResult.Continue;
        }
    }
}
