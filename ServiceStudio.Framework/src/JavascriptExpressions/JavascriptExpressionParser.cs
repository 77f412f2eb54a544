/*
 * Splits JavaScript source into text fragments and references to parameters, actions and roles of
 * the given node, in source order. One shared instance keeps the compiled regex; ParseElements
 * delegates to it. A reference whose name does not resolve is still emitted, with a null object.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.JavascriptExpressions
{
    public class JavascriptExpressionParser
    {
        /// <summary>
        /// A reference is "$parameters.", "$actions." or "$roles." followed by a name of letters,
        /// digits and underscores, so "$parameters.A.B" matches only "$parameters.A". The named
        /// group shows which kind matched.
        /// </summary>
        private readonly Regex scopeReferenceRegex = new Regex(
            Regex.Escape("$parameters") + @"\.(?<paramelement>[0-9a-zA-Z_]+)" +
            "|" +
            Regex.Escape("$actions") + @"\.(?<actionelement>[0-9a-zA-Z_]+)" +
            "|" +
            Regex.Escape("$roles") + @"\.(?<roleelement>[0-9a-zA-Z_]+)",
            RegexOptions.Multiline);

        private IList<JavascriptElement> GetElements(JavascriptNode jsNode, string value)
        {
            var matches = scopeReferenceRegex.Matches(value);
			var jsElements = new List<JavascriptElement>();

            // No match, including an empty string, gives a single TextElement holding the whole
            // value.
            if (matches.Count == 0)
            {
				jsElements.Add(new TextElement(value));
            }
            else
            {
	            int lastOffset = 0;
	            TextElement frag;
	            foreach (Match m in matches)
	            {
		            // Text between the previous match and this one becomes its own fragment.
		            // Example: in "a $parameters.X + b" the match sits at index 2 with length 13,
		            // so "a " is emitted, then the parameter reference for X, then lastOffset
		            // becomes 15.
		            if (m.Index > lastOffset)
		            {
			            if (m.Index - lastOffset >= 1)
			            {
							frag = new TextElement(value.Substring(lastOffset, m.Index - lastOffset));
							jsElements.Add(frag);
						}
					}

		            // we have a match...
		            // check if arguments are found...
		            Group g;
		            g = m.Groups["paramelement"];
		            if (g.Success)
		            {
						string referedElement = g.Value;
						// A name with no matching parameter gives null, which the element turns
						// into an invalid reference.
						IInputOrOutputParameter parameter = jsNode.GetParameter(referedElement);

						jsElements.Add(new ParameterReferenceElement(referedElement, parameter == null ? null : parameter.AsAbstractObject));
		            }
		            else
		            {
						g = m.Groups["actionelement"];
						if (g.Success)
						{
							string referedElement = g.Value;
							// Action names are compared exactly, case included; more than one
							// match only raises a debug assertion, and SingleOrDefault then
							// decides.
							IAction[] actions = jsNode.GetAvailableActions().Where(act => act.AsAbstractObject.Name == referedElement).ToArray();
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(actions.Count() <= 1, "Was not expecting more than one action with the same name.");
							AbstractObject action = actions.SingleOrDefault()?.AsAbstractObject;

							jsElements.Add(new ActionReferenceElement(referedElement, action == null ? null : action));
						}
						else
						{
							g = m.Groups["roleelement"];
							if (g.Success)
							{
								string referedElement = g.Value;
								// Roles are looked up among the module's roles excluding system
								// ones, again by exact name.
								AbstractRole[] roles = jsNode.OwnerESpace.AllRolesExcludingSystem.Where(r => r.Name == referedElement).ToArray();
								global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(roles.Count() <= 1, "Was not expecting more than one role with the same name.");
								AbstractObject role = roles.SingleOrDefault().AsAbstractObject();

								jsElements.Add(new RoleReferenceElement(referedElement, role == null ? null : role));
							}
						}
					}

		            lastOffset = m.Index + m.Length;
	            }
	            // Trailing text after the last match is added here. In the example, index 15 of 19
	            // leaves " + b".
	            Match lastMatch = matches[matches.Count - 1];
	            int lastMatchEndIndex = lastMatch.Index + lastMatch.Length;
	            if (lastMatchEndIndex < value.Length)
	            {
					jsElements.Add(new TextElement(value.Substring(lastMatchEndIndex, value.Length - lastMatchEndIndex)));
	            }
            }

			return jsElements;
        }

		#region Default instance

		private static readonly JavascriptExpressionParser Instance = new JavascriptExpressionParser();

		public static IList<JavascriptElement> ParseElements(JavascriptNode jsNode, string value)
		{
			return Instance.GetElements(jsNode, value);
		}

		#endregion

    }
}
