/*
 * Builds IDiffTextService instances for merge diffs, and every overload ends in the one that wraps
 * two sequence getters in a DiffMatchPatchAdapter. Each getter takes a detail level instead of
 * returning a fixed sequence, so atoms are built only when a getter is called, and only for the
 * level passed in. The granularity passed here goes to the adapter alongside the getters.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Framework.Merge.LCS.Implementations;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Merge.LCS {
    public static class DiffTextServiceProvider {
        public static IDiffTextService CreateDiffTextService(Match match, PropertyDescriptor prop, MergeSource left, MergeSource right,
            Func<AbstractObject, PropertyDescriptor, object> leftValueGetter, Func<AbstractObject, PropertyDescriptor, object> rightValueGetter,
            LCSStringMinimumDetailLevel granularity) {
            // Each side reads its own object from the match and the property matching prop in that
            // source, using that side's value getter. Nothing is read until a getter is invoked.
            return CreateDiffTextService(
                level => match.GetObject(left).AsLCSAtomEnumerable(prop.GetMatchingProperty(left), leftValueGetter, level),
                level => match.GetObject(right).AsLCSAtomEnumerable(prop.GetMatchingProperty(right), rightValueGetter, level), granularity);
        }

        public static IDiffTextService CreateDiffTextService(string localValue, string foreignValue,
            LCSStringMinimumDetailLevel granularity = LCSStringMinimumDetailLevel.Line) {
            // String overload: both texts are split into atoms by AsLCSAtomEnumerable at whatever
            // level each getter receives. Granularity defaults to Line.
            return CreateDiffTextService(
                level => localValue.AsLCSAtomEnumerable(level),
                level => foreignValue.AsLCSAtomEnumerable(level),
                granularity);
        }

        public static IDiffTextService CreateDiffTextService(Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> localSequenceGetter,
            Func<LCSStringMinimumDetailLevel, IEnumerable<LCSAtom>> foreignSequenceGetter,
            LCSStringMinimumDetailLevel granularity = LCSStringMinimumDetailLevel.Line) {
            return new DiffMatchPatchAdapter(localSequenceGetter, foreignSequenceGetter, granularity);
        }
    }
}
