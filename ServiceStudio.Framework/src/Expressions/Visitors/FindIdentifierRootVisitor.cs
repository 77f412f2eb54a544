using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Opportunist visitor that finds the root identifier for a given element in an expression or null.
    /// It's opportunist because, for example, if it finds in a ParenthesisExpression or any other
    /// element in which we still don't know its scope, it will directly use then as the root identifier.
    /// It's expected this visitor to stop traversing the expression when it has found the targetElem.
    /// </summary>
    /// <remarks>
    /// Please don't use this as a replacement not even a fallback to an ExpressionElementScopeFinder.
    /// ExpressionElementScopeFinder is the only way to know which object (if any) owns a given element in an expression.
    /// </remarks>
    internal sealed class FindIdentifierRootVisitor : ExpressionElementVisitor
    {
        private readonly ExpressionElement targetElem;
        private bool foundTarget;
        private ExpressionElement candidateRootElem;


        public ExpressionElement IdentifierRootElement => foundTarget ? candidateRootElem : null;


        public FindIdentifierRootVisitor(ExpressionElement targetElement)
        {
            targetElem = targetElement;
        }


        /// <summary>
        /// Reached through the typed OnEnter of the element kinds that this visitor does not
        /// override (literals, unary operations), so such an element resets the candidate to
        /// null; the identifier-like kinds below skip it and keep their candidate.
        /// </summary>
        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            candidateRootElem = null;
            return base.OnEnterExpressionElement(element);
        }


        /// <summary>
        /// The first identifier-like element seen since the last reset is kept as the candidate.
        /// Reaching the target by reference ends the whole traversal with that candidate as the
        /// root.
        /// </summary>
        private VisitorResult UpdateCandidateElem(ExpressionElement elem)
        {
            if (ReferenceEquals(elem, targetElem))
            {
                foundTarget = true;

                return VisitorResult.Abort;
            }

            if (candidateRootElem == null)
            {
                candidateRootElem = elem;
            }

            return VisitorResult.Continue;
        }


        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            return UpdateCandidateElem(element);
        }


        public override VisitorResult OnEnter(Identifier element)
        {
            return UpdateCandidateElem(element);
        }


        public override VisitorResult OnEnter(CompoundCall element)
        {
            return UpdateCandidateElem(element);
        }


        public override VisitorResult OnEnter(CallFunction element)
        {
            return UpdateCandidateElem(element);
        }


        /// <summary>
        /// Runs a separate visitor over a sub-expression that starts a new scope. If the target is
        /// inside it, that visitor's root is taken and the traversal aborts. Otherwise the children
        /// are skipped, because this visitor has already searched them. A null element is skipped
        /// without searching.
        /// </summary>
        private VisitorResult OnEnterNewIdentifierRoot(ExpressionElement element)
        {
            if (element != null)
            {
                // if we were in the middle of the search and found that this is another identifier root,
                // then visit it to prevent false positives
                var fRootV = new FindIdentifierRootVisitor(targetElem);

                element.Accept(fRootV);

                if (fRootV.IdentifierRootElement != null)
                {
                    foundTarget = true;
                    candidateRootElem = fRootV.IdentifierRootElement;

                    return VisitorResult.Abort;
                }
            }

            return VisitorResult.SkipChildren;
        }


        public override VisitorResult OnEnter(Indexer element)
        {
            return OnEnterNewIdentifierRoot(element.IndexerExpressionElement);
        }


        public override VisitorResult OnEnter(ArgumentWithValueExpression element)
        {
            return OnEnterNewIdentifierRoot(element.ArgumentExpressionElement);
        }


        public override VisitorResult OnEnter(EmptyArgumentExpression element)
        {
            return OnEnterNewIdentifierRoot(element.ArgumentExpressionElement);
        }


        /// <summary>
        /// Both operands are searched as separate roots, the left first. The right side is searched
        /// only when the left did not contain the target.
        /// </summary>
        public override VisitorResult OnEnter(BinaryOperation element)
        {
            OnEnterNewIdentifierRoot(element.LeftSide);

            if (foundTarget)
            {
                return VisitorResult.Abort;
            }

            return OnEnterNewIdentifierRoot(element.RightSide);
        }


        public override VisitorResult OnEnter(RecordLiteralFieldElement element)
        {
            return OnEnterNewIdentifierRoot(element.Value);
        }
    }
}
