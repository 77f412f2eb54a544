/*
 * Turns a JavaScript expression's element list into atoms for longest-common-subsequence merging.
 * Text elements are split into finer atoms according to the requested detail level, while each
 * reference element stays one atom, so a reference is matched or replaced whole.
 */
using System.Collections.Generic;
using ServiceStudio.Merge.LCS;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.JavascriptExpressions
{
    internal class JavascriptExpressionLCSAtomSequence : ILCSAtomSequence
    {
        private IList<JavascriptElement> jsElements;

        public JavascriptExpressionLCSAtomSequence(IList<JavascriptElement> jsElements)
	    {
		    this.jsElements = jsElements;
	    }

        public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            // An empty list yields no atoms.
            if (jsElements.IsEmpty())
                yield break;

            foreach (JavascriptElement jsElem in this.jsElements)
            {
                if (jsElem is TextElement)
                {
                    // Splitting text lets the merge align edits inside free text between
                    // references.
                    foreach (LCSAtom atom in jsElem.Text.AsLCSAtomEnumerable(detailLevel))
                        yield return atom;
                }
                else
                    yield return jsElem.AsLCSAtom;
            }
        }
    }
}
