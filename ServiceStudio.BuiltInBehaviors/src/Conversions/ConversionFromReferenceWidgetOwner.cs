/*
 * Provides a generic base for conversions whose source owns a widget reference collection. Each
 * concrete subclass inherits a collection index mapping that pairs that reference index with the
 * scripting output index.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Conversions
{
    /// <summary>
    /// The self-referencing constraint requires every concrete type to derive from this class and
    /// to have a parameterless constructor.
    /// </summary>
    public abstract class ConversionFromReferenceWidgetOwner<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
    where ConcreteConversionType : ConversionFromReferenceWidgetOwner<ConcreteConversionType>, new()
    {
        public override IEnumerable<Pair<CollectionIndex, CollectionIndex>> GetCollectionIndexMappings()
        {
            // Returns a one-element sequence holding the pair of
            // WebWidgets.RuntimeTags.ReferenceIndex and ScriptingTags.OutputIndex.
            return Pair.Create(ServiceStudio.Model.WebWidgets.RuntimeTags.ReferenceIndex, ScriptingTags.OutputIndex).ToEnumerable();
        }
    }
}
