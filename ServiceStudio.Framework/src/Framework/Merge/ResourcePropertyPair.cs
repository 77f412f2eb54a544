/*
 * Shows a change in a resource's content as a property named after the object's kind display name
 * plus "Content". For objects that are Resource instances, MergeState comes from the match's
 * Binary property pair, so the entry follows the merge state of the binary data. When there is no
 * such pair, or the object is not a Resource, it falls back to the base state.
 */
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Merge
{
    public sealed class ResourcePropertyPair: MergeExtraPropertyPair
    {
        const string ResourcePropName = "{0} Content";
        const string ResourcePropValue = "The {0} Content has changed";

        public ResourcePropertyPair(Match match, DifferenceType difference)
            : base(match, PropName(match.AnyObject), DifferenceTypeHelper.HasLocalDifferences(difference) ? PropValue(match.AnyObject) : string.Empty,
                DifferenceTypeHelper.HasForeignDifferences(difference) ? PropValue(match.AnyObject) : string.Empty, difference, false)
        {
        }

        public override MergeState MergeState
        {
            get
            {
                if(Match.AnyObject is Resource)
                {
                    PropertyPair binaryPair = GetBinaryPropertyPair(Match);
                    if(binaryPair != null)
                    {
                        return binaryPair.MergeState;
                    }
                }

                return base.MergeState;
            }
        }

        public override bool IsActualObjectProperty
        {
            get { return true; }
        }

        internal static string PropName(AbstractObject obj) => string.Format(ResourcePropName, GetDisplayName(obj));

        internal static string PropValue(AbstractObject obj) => string.Format(ResourcePropValue, GetDisplayName(obj));

        /// <summary>
        /// Returns null when there is no Binary property. SingleOrDefault throws if more than one
        /// property has that name.
        /// </summary>
        internal static PropertyPair GetBinaryPropertyPair(Match match) => match.Properties.SingleOrDefault(p => p.Property?.Name == "Binary");

        /// <summary>
        /// The name is returned as object, which string.Format accepts for its placeholder.
        /// </summary>
        private static object GetDisplayName(AbstractObject obj) => obj.AbstractObjectKind.GetDisplayName(obj);
    }
}
