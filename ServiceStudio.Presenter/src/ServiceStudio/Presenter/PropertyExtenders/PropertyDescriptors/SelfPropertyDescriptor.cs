/*
 * Describes an element as a whole rather than one of its properties. The row uses the element's
 * icon and a fixed label, taken either from the element's display name or from the caller.
 * Equality is keyed on that label and on an optional owner, so descriptors built for the same
 * label under the same owner compare equal.
 */
using System;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public class SelfPropertyDescriptor : DummyPropertyDescriptor
    {
        /// <summary>
        /// This constructor leaves Owner null, so such descriptors are equal whenever their labels
        /// match.
        /// </summary>
        public SelfPropertyDescriptor(AbstractObject obj, MergeContext mergeContext, string name) : base(name, null, obj.Icon.ImageFile)
        {
            // The label is the element's display name; it carries no public or private marker.
            _displayName = obj.DisplayName;
        }

        public SelfPropertyDescriptor(AbstractObject obj, MergeContext mergeContext, string name, string displayName, AbstractObject owner = null) : base(name, null, obj.Icon.ImageFile)
        {
            _displayName = displayName;
            Owner = owner;
        }

        private readonly string _displayName;

        public AbstractObject Owner { get; }

        public override string GetDisplayName(IObject obj)
        {
            return _displayName;
        }

        public virtual ServiceStudio.Merge.Match GetMatchObject(AbstractObject obj)
        {
            // The `as` cast yields null when the element's forced match, or its regular match, is
            // not a Merge.Match.
            return obj.ForcedMatchOrMatch as ServiceStudio.Merge.Match;
        }

        public override ILCSAtomSequence GetLCSAtomSequence(IObject obj, string propValue)
        {
            //The objects that assume that the property will not be used to compute its LCS atom sequence.
            throw new InvalidOperationException();
        }

        public override int GetHashCode()
        {
            return ObjectUtils.GetHashCodeBasedOnParts(DisplayName, Owner);
        }

        /// <summary>
        /// Two descriptors are equal only when both the stored labels and the owners match under
        /// the `==` operator; the other object must also be a SelfPropertyDescriptor.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SelfPropertyDescriptor other)
            {
                if (_displayName == other._displayName)
                {
                    return Owner == other.Owner;
                }
            }
            return false;
        }
    }
}
