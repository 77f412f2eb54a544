namespace ServiceStudio.Framework.Expressions.Visitors
{
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.Expressions.Visitors;
    using ServiceStudio.Model;

    /// <summary>
    /// This is a visitor that checks if an expression contains the Replace function.
    /// </summary>
    internal sealed class ExpressionContainingReplaceVisitor : ExpressionElementVisitor
    {
        /// <summary>
        /// Indicates if a match was found or not.
        /// </summary>
        public bool FoundMatch { get; private set; } = false;

        /// <summary>
        /// This event handler is executed when entering the VisitCallFunction.
        /// </summary>
        /// <param name="element">Element represents the ExpressionElement to visit.</param>
        /// <returns>The visitor result.</returns>
        public override VisitorResult OnEnter(CallFunction element)
        {
            // The match is on the reference's display text, ignoring case, so any called function
            // shown as "Replace" counts regardless of where it is defined.
            if(element.Reference.DisplayValue.Equals("Replace", System.StringComparison.InvariantCultureIgnoreCase))
            {
                this.FoundMatch = true;
                // Aborting stops the walk at the first hit; FoundMatch then stays true for the
                // life of this visitor.
                return VisitorResult.Abort;
            }
            return VisitorResult.Continue;
        }
    }
}
