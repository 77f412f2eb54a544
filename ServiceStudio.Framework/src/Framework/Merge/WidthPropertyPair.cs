/*
 * Shows a width change as a Width merge property, using the local, foreign and base values
 * supplied by the caller.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Framework.Merge
{
    public sealed class WidthPropertyPair: MergeExtraPropertyPair
    {
        const string WidthChangedPropName = "Width";

        public WidthPropertyPair(Match match, DifferenceType difference, string localValue, string foreignValue, string baseValue)
            : base(match, WidthChangedPropName, localValue, foreignValue, baseValue, difference, false)
        {
        }

        /// <summary>
        /// Returning false for every descriptor means no real property descriptor is ever tied to
        /// this pair.
        /// </summary>
        public override bool CorrespondsTo(PropertyDescriptor propDesc)
        {
            // Always represent this change as a CSS Property
            return false;
        }

    }
}
