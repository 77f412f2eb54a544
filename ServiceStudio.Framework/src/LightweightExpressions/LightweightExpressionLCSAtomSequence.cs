/*
 * Turns a list of lightweight expression elements into the atom stream used by the
 * longest-common-subsequence merge. Text elements are split into several atoms at the requested
 * detail level. Every other element contributes its single AsLCSAtom. An empty list yields no
 * atoms. The list is read lazily, so changes made to it before enumeration are seen.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.LightweightExpressions
{
    class LightweightExpressionLCSAtomSequence : ILCSAtomSequence
    {
        private IList<LightweightElement> lightweightElements;
        internal LightweightExpressionLCSAtomSequence(IList<LightweightElement> lightweightElements)
        {
            this.lightweightElements = lightweightElements;
        }

        public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            if (lightweightElements.IsEmpty())
            {
                yield break;
            }
            else
            {
                foreach (var element in lightweightElements)
                {
                    if (element is TextElement)
                    {
                        foreach (var atom in ((TextElement)element).Text.AsLCSAtomEnumerable(detailLevel))
                        {
                            yield return atom;
                        }
                    }
                    else
                    {
                        yield return element.AsLCSAtom;
                    }
                }
            }
        }
    }
}
