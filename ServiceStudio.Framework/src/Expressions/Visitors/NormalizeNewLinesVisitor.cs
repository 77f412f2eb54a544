using ServiceStudio.Expressions.ExpressionElements;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Visitor singleton class that replaces the CR+LF character sequence by the LF character combinations
    /// </summary>
    sealed internal class NormalizeNewLinesVisitor : ExpressionElementVisitor
    {
        /// <summary>
        /// The private constructor makes the shared Instance the only way to get this visitor; it
        /// keeps no state, so reuse is possible.
        /// </summary>
        private NormalizeNewLinesVisitor() { }

        public static readonly NormalizeNewLinesVisitor Instance = new NormalizeNewLinesVisitor();

        /// <summary>
        /// Normalizing on exit means every child has already been normalized before its parent.
        /// </summary>
        public override void OnExitExpressionElement(ExpressionElement element)
        {
            element.NormalizeNewLines();
            base.OnExitExpressionElement(element);
        }
    }
}
