/*
 * Fluent wrappers that let a promise expression be chained with Then or Catch, each delegating to
 * the shared JsFactory instance's CallThen or CallCatch.
 */
namespace BridaNia.CodeGeneration
{
    public static class JsExpressionExtensions
    {
        public static Expression Then(this Expression promise, Expression acceptLambda)
        {
            return JsFactory.Instance.CallThen(promise, acceptLambda);
        }

        /// <summary>
        /// This overload passes both the accept and the reject lambdas.
        /// </summary>
        public static Expression Then(this Expression promise, Expression acceptLambda, Expression rejectLambda)
        {
            return JsFactory.Instance.CallThen(promise, acceptLambda, rejectLambda);
        }

        public static Expression Catch(this Expression promise, Expression catchLambda)
        {
            return JsFactory.Instance.CallCatch(promise, catchLambda);
        }
    }
}
