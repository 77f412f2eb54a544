/*
 * A match covering one span of text that is made of several sub-matches. Start and Length give the
 * whole span, which the parser uses to cut the surrounding text. The element it produces is a
 * compound reference holding one element per sub-match, in list order.
 */
using System.Collections.Generic;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.LightweightExpressions {
    public class CompoundExpressionMatch : IExpressionMatch {
        public List<IExpressionMatch> Expressions;
        public int Start { get; private set; }

        public int Length { get; private set; }

        public string Match { get; private set; }

        public CompoundExpressionMatch(int start, int length, string match, List<IExpressionMatch> expressions) {
            this.Start = start;
            this.Length = length;
            this.Match = match;
            this.Expressions = expressions;
        }

        public LightweightElement ExpressionMatchToLightweightElement() {
            List<LightweightElement> lightweightExpressions = new List<LightweightElement>();
            foreach (IExpressionMatch match in Expressions) {
                lightweightExpressions.Add(match.ExpressionMatchToLightweightElement());
            }
            return new LightweightCompoundReferenceElement(lightweightExpressions);
        }
    }
}
