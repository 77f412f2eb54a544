/*
 * Removes one invalid argument with a given name from a call whose display name matches a given
 * function name, then stops the whole walk. Valid arguments with that name are left in place.
 */
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    sealed internal class RemoveInvalidParameterVisitor : ExpressionElementVisitor
    {
        private readonly string functionName;
        private readonly string parameterName;

        public RemoveInvalidParameterVisitor(string functionName, string parameterName)
        {
            this.functionName = functionName;
            this.parameterName = parameterName;
        }

        public override VisitorResult OnEnter(CallFunction callFunction)
        {
            if (callFunction.Reference.DisplayValue == functionName)
            {
                foreach (ArgumentExpression arg in callFunction.Arguments)
                {
                    // Only arguments holding an invalid reference can match. The method returns
                    // right after the removal, so the loop never goes on over the changed argument
                    // list.
                    if (arg.Reference is InvalidElementReference && arg.Reference.DisplayValue == parameterName)
                    {
                        callFunction.RemoveInvalidArgument(arg);
                        // Aborting the walk means at most one argument is removed per visit of the
                        // tree.
                        return VisitorResult.Abort;
                    }
                }
            }
            return VisitorResult.Continue;
        }
    }
}
