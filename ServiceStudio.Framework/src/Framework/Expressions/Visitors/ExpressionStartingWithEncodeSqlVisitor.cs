/*
 * Decides whether an expression starts with an EncodeSql call and records the answer in
 * FoundMatch. The walk goes top-down and aborts at the first element it cannot read. A call to
 * EncodeSql matches. An If call matches when either of its branch children starts with EncodeSql.
 * A binary operation matches only through its first child. Nested checks use fresh visitor
 * instances, so their results never mix with this one's FoundMatch until they are merged with |=.
 */
using System;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Expressions.Visitors
{
    internal sealed class ExpressionStartingWithEncodeSqlVisitor : ExpressionElementVisitor
    {
        /// <summary>
        /// This value starts false and is only ever raised, never reset. Reusing one instance for a
        /// second expression keeps the earlier true result.
        /// </summary>
        public bool FoundMatch
        {
            get;
            private set;
        }

        public override VisitorResult OnEnter(CallFunction element)
        {
            string referenceString = element.Reference.DisplayValue;

            if (referenceString.Equals("If", StringComparison.InvariantCultureIgnoreCase))
            {
                // An If call with fewer than three children ends the walk with no match.
                if (element.ChildElements.Count() < 3)
                {
                    return VisitorResult.Abort;
                }

                ExpressionStartingWithEncodeSqlVisitor visitor1 = new ExpressionStartingWithEncodeSqlVisitor();
                ExpressionStartingWithEncodeSqlVisitor visitor2 = new ExpressionStartingWithEncodeSqlVisitor();

                // Only the children at positions 1 and 2 are inspected; the child at position 0 is
                // not checked.
                ExpressionElement expression1 = element.ChildElements.ElementAt(1);
                ExpressionElement expression2 = element.ChildElements.ElementAt(2);

                expression1.Accept(visitor1);
                expression2.Accept(visitor2);

                FoundMatch |= visitor1.FoundMatch || visitor2.FoundMatch;

                if (FoundMatch)
                {
                    return VisitorResult.Abort;
                }

                // SkipChildren is used because the branches were already visited by the nested
                // visitors.
                return VisitorResult.SkipChildren;
            }

            if (referenceString.Equals("EncodeSql", StringComparison.InvariantCultureIgnoreCase))
            {
                FoundMatch = true;
                return VisitorResult.Abort;
            }

            // Any call other than If or EncodeSql stops the walk without a match.
            return VisitorResult.Abort;
        }

        public override VisitorResult OnEnter(BinaryOperation element)
        {
            if (element.ChildElements.Count() < 2)
            {
                return VisitorResult.Abort;
            }

            ExpressionStartingWithEncodeSqlVisitor visitor = new ExpressionStartingWithEncodeSqlVisitor();

            // Only the first child decides the result, because that is where the operation's text
            // begins; a match in a later operand is ignored.
            ExpressionElement expression = element.ChildElements.ElementAt(0);

            expression.Accept(visitor);

            FoundMatch |= visitor.FoundMatch;

            if (FoundMatch)
            {
                return VisitorResult.Abort;
            }

            return VisitorResult.SkipChildren;
        }

        public override VisitorResult OnEnter(ArgumentWithValueExpression element)
        {
            // Continue lets the traversal descend into the argument's value.
            return VisitorResult.Continue;
        }

        public override VisitorResult OnEnterExpressionElement(ExpressionElement element)
        {
            // Every element type without its own handler stops the walk, leaving FoundMatch
            // unchanged.
            return VisitorResult.Abort;
        }
    }
}
