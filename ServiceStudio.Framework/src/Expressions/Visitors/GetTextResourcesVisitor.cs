/*
 * Walks an expression and reports each non-empty text literal to a callback, together with a
 * resource name built from the expression index, the literal text and a suffix dictionary. The
 * dictionary lives for the visitor's lifetime, so every name lookup in one walk shares it.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Expressions.Visitors
{
    sealed internal class GetTextResourcesVisitor : ExpressionElementVisitor
    {
        #region Private Members

        private readonly LocalKeyValue expressionIndex;
        private readonly VisitTextResource action;
        private Dictionary<int, int> suffixes;

        #endregion

        /// <summary>
        /// The dictionary is created lazily, so a walk that meets no non-empty literal never
        /// allocates it.
        /// </summary>
        private Dictionary<int, int> Suffixes
        {
            get
            {
                if (suffixes == null)
                    suffixes = new Dictionary<int,int>();
                return suffixes;
            }
        }

        public override VisitorResult OnEnter(TextLiteral element)
        {
            if (!StringUtils.IsEmpty(element.Value))
            {
                var resourceName = Localization.GetExpressionTextLiteralResourceName(expressionIndex, element.Value, Suffixes);
                action(resourceName, TextResourceType.ExpressionTextLiteral, element.Value);
            }

            // The walk always continues, so literals anywhere in the tree are reported.
            return VisitorResult.Continue;
        }

        #region Constructors

        public GetTextResourcesVisitor(CollectionIndex expressionIndex, VisitTextResource action)
        {
            this.expressionIndex = (LocalKeyValue)expressionIndex;
            this.action = action;
        }

        #endregion
    }
}
