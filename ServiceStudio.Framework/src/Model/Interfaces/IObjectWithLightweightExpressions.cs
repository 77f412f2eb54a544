using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.LightweightExpressions;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithLightweightExpressions : IObject
    {
        string DisplayName { get; }
        bool IsValidObjectForRebind(PropertyDescriptor associatedProperty, AbstractObject obj);
        IEnumerable<IExpressionMatch> GetMatches(PropertyDescriptor associatedProperty, string value);
        /// <summary>
        /// Updates the suffixes that tie the element's text to the object it now refers to.
        /// </summary>
        void ReplaceSuffixes(LightweightReferenceElement element, AbstractObject newObject);
        /// <summary>
        /// Calls replacement for each other object whose reference follows the move from
        /// previousObject to newObject.
        /// </summary>
        void ReplaceExtraReferences(AbstractObject previousObject, AbstractObject newObject, System.Action<AbstractObject, AbstractObject> replacement);
    }
}
