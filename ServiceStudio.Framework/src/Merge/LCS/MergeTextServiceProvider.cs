/*
 * Builds the text merge service for one property of a matched object. Each of the three sources
 * (left, right and base) gets a getter. The getter takes the matched object and the corresponding
 * property from that source and turns the value into atoms at a requested detail level. The
 * getters run only when the service calls them. The second overload accepts any getters and pairs
 * them with a new diff mapping service.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Framework.Merge.LCS.Implementations;
using ServiceStudio.Model.PropertyDescriptors;
using AbstractObject = ServiceStudio.Model.AbstractObject;

namespace ServiceStudio.Merge.LCS {

    public class MergeTextServiceProvider {
        public static Framework.Merge.LCS.IMergeTextService CreateMergeTextService(Match match, PropertyDescriptor prop, MergeSource leftSource, MergeSource rightSource, MergeSource baseSource) {
            // Reads the raw property value; AsLCSAtomEnumerable decides how to split it.
            Func<AbstractObject, PropertyDescriptor, object> valueGetter = (o, p) => p.GetValue(o);

            // Each source may hold its own descriptor for the property, so GetMatchingProperty
            // picks the one for that source. A missing object or property yields no atoms.
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> leftSequenceGetter = (level) => match.GetObject(leftSource).AsLCSAtomEnumerable(prop.GetMatchingProperty(leftSource), valueGetter, level);
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> rightSequenceGetter = (level) => match.GetObject(rightSource).AsLCSAtomEnumerable(prop.GetMatchingProperty(rightSource), valueGetter, level);
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> baseSequenceGetter = (level) => match.GetObject(baseSource).AsLCSAtomEnumerable(prop.GetMatchingProperty(baseSource), valueGetter, level);
            return CreateMergeTextService(leftSequenceGetter, rightSequenceGetter, baseSequenceGetter);
        }

        public static Framework.Merge.LCS.IMergeTextService CreateMergeTextService(Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> leftSequenceGetter,
                                                                                   Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> rightSequenceGetter,
                                                                                   Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> baseSequenceGetter) {
            var diffMappingService = Framework.Merge.LCS.DiffMappingServiceProvider.CreateDiffMappingService();
            return new MergeTextService(leftSequenceGetter, rightSequenceGetter, baseSequenceGetter, diffMappingService);
        }
    }
}
