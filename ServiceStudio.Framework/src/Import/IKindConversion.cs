/*
 * Converts an imported object from one kind to another. IsAllowed checks a target,
 * GetCollectionIndexMappings pairs source and target collection indexes, and two conversion calls
 * handle the critical property attributes and the full object, the latter also collecting
 * warnings.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Import
{
    public interface IKindConversion : IConversionToObject
    {
        AbstractObjectKind SourceKind { get; }
        AbstractObjectKind PerceivedTargetKind { get; }
        int Order { get; }
        bool SkipChildren { get; }
        bool IsReferenceConversion { get; }
        /// <summary>
        /// The additional-data lookup has the same type as the IImportAdditionalDataGetter indexer
        /// result, so it can be passed straight here.
        /// </summary>
        bool IsAllowed(IImportTarget target, System.Func<string, IImportAdditionalData> sourceAdditionalData);
        IEnumerable<BridaNia.RuntimeCommon.Pair<CollectionIndex, CollectionIndex>> GetCollectionIndexMappings();
        void ConvertCriticalPropertyAttributes(AbstractObject obj, IObjectCriticalPropertiesConverter converter, System.Func<string, IImportAdditionalData> sourceAdditionalData);
        void Convert(AbstractObject obj, IObjectConverter converter, System.Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings);
    }
}
