/*
 * Splits a property's string value into an ordered list of lightweight elements. The owning node
 * finds the expression matches in the value, and each match becomes its own element. The text
 * before, between and after the matches becomes TextElement pieces.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.LightweightExpressions {
    public class AbstractLightweightExpressionParser {
        /// <summary>
        /// GetElements keeps all its state in locals, so a single shared instance serves every call
        /// to ParseElements.
        /// </summary>
        private static readonly AbstractLightweightExpressionParser Instance = new AbstractLightweightExpressionParser();

        
        /// <summary>
        /// Walks the matches in the order given, keeping currentIndex at the end of the previous
        /// match. The output is in text order only if the matches are sorted by Start and do not
        /// overlap. For example, "Hi {a} there" with one match at Start 3, Length 3 gives
        /// TextElement "Hi ", then the match's element, then TextElement " there", because 6 is
        /// below 12.
        /// </summary>
        IList<LightweightElement> GetElements(IObjectWithLightweightExpressions node, ILightweightExpressionPropertyDescriptor associatedProperty, string value) {
            int currentIndex;

            PropertyDescriptor property = associatedProperty.AsPropertyDescriptor;
            IEnumerable<IExpressionMatch> matches = node.GetMatches(property, value);

            List<LightweightElement> expressionElements = new List<LightweightElement>();
            // With no matches, the whole value becomes one text piece, and an empty or null value
            // gives an empty list.
            if (!matches.Any()) {
                if (!string.IsNullOrEmpty(value)) {
                    expressionElements.Add(new TextElement(value));
                }
            }
            else {
                currentIndex = 0;
                matches.Apply(delegate(IExpressionMatch match) {
                    // Adjacent matches leave no gap, so no empty text piece is added between them.
                    if (match.Start > currentIndex && match.Start - currentIndex >= 1) {
                        expressionElements.Add(new TextElement(value.Substring(currentIndex, match.Start - currentIndex)));
                    }
                    expressionElements.Add(match.ExpressionMatchToLightweightElement());
                    currentIndex = match.Start + match.Length;
                });
                IExpressionMatch lastMatch = matches.Last();
                int lastMatchIndex = lastMatch.Start + lastMatch.Length;
                // Text after the last match is added only when some remains.
                if (lastMatchIndex < value.Length) {
                    expressionElements.Add(new TextElement(value.Substring(lastMatchIndex, value.Length - lastMatchIndex)));
                }
            }
            return expressionElements;
        }

        public static IList<LightweightElement> ParseElements(IObjectWithLightweightExpressions node, ILightweightExpressionPropertyDescriptor associatedProperty, string value) {
            return Instance.GetElements(node, associatedProperty, value);
        }
    }
}
