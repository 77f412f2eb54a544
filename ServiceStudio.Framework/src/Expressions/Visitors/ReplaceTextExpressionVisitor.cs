/*
 * Generates expression text as GenerateTextVisitor does, but substitutes text for selected
 * compound identifiers. Each dictionary entry pairs a replacement string with an optional element
 * to resume at. When a resume element is given, output is suppressed through skip until that
 * compound identifier is reached, and then only its indexer and rest are emitted. An identifier
 * met while skipping also ends the skip.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Scope;

namespace ServiceStudio.Expressions.Visitors
{
    /// <summary>
    /// Visitor that replaces a Compound identifier for a specified string.
    /// </summary>
    public class ReplaceTextExpressionVisitor : GenerateTextVisitor
    {
        /// <summary>
        /// True while text is being suppressed after a replacement; skipToElement marks the
        /// compound identifier that ends it.
        /// </summary>
        private bool skip;
        private ReferenceExpressionElement skipToElement;

        private readonly IDictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>> compoundIdentifierExpressions;

        public ReplaceTextExpressionVisitor(ScopeEntryRoot ownerScope, IDictionary<ReferenceExpressionElement, Pair<ReferenceExpressionElement, string>> compoundIdentifierExpressions)
            : base(ownerScope, false, false, false)
        {
            this.compoundIdentifierExpressions = compoundIdentifierExpressions;
        }

        public override VisitorResult OnEnter(CompoundIdentifier element)
        {
            Pair<ReferenceExpressionElement, string> compoundIdentifierData;
            if (!skip &&
                compoundIdentifierExpressions.TryGetValue(element, out compoundIdentifierData))
            {
                // The element's leading formatting is kept in front of the replacement text.
                var formattingBefore = element.FormattingBefore ?? string.Empty;
                Append(formattingBefore + compoundIdentifierData.Second);
                // With a resume element, the walk continues into the children so that the element
                // can be found there. Without one, the children are skipped and only the
                // replacement remains.
                if (compoundIdentifierData.First != null)
                {
                    skip = true;
                    skipToElement = compoundIdentifierData.First;
                    return VisitorResult.Continue;
                }
                else
                {
                    return VisitorResult.SkipChildren;
                }
            }
            else if (skip && element == skipToElement)
            {
                // The resume element's own name is dropped. Its indexer is visited, and its rest
                // is appended after a dot.
                skip = false;
                Indexer nextIndexer = element.Indexer;
                if (nextIndexer != null)
                {
                    nextIndexer.Accept(this);
                }
                if (element.Rest != null)
                {
                    Append(".");
                    element.Rest.Accept(this);
                }
                return VisitorResult.SkipChildren;
            }
            else if(!skip)
            {
                return base.OnEnter(element);
            }
            else
            {
                // While skipping, other compound identifiers emit nothing but are still descended
                // into, so the resume element can be reached.
                return VisitorResult.Continue;
            }
        }

        public override VisitorResult OnEnter(Identifier element)
        {
            // An identifier met while skipping ends the skip, and its own text is dropped.
            if(skip)
            {
                skip = false;
                return VisitorResult.SkipChildren;
            }
            else
            {
                return base.OnEnter(element);
            }
        }
    }
}
