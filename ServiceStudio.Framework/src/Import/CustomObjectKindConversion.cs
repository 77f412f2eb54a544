/*
 * A kind conversion that only relabels an object from one kind to another. It is always allowed,
 * changes no properties, remaps no collection indexes and still lets children be processed. Unlike
 * the auto-registry conversions, it receives its source and target kinds through the constructor,
 * and its perceived target kind equals its real one.
 */
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using Enumerable = System.Linq.Enumerable;

namespace ServiceStudio.Import;

internal class CustomObjectKindConversion : IKindConversion, IConversionToObject
{
    /// <summary>
    /// Assigned once in the constructor and never changed afterwards.
    /// </summary>
    private AbstractObjectKind sourceKind;
    private AbstractObjectKind targetKind;

    /// <inheritdoc/>
    public AbstractObjectKind SourceKind => sourceKind;

    /// <inheritdoc/>
    public AbstractObjectKind TargetKind => targetKind;

    /// <inheritdoc/>
    public AbstractObjectKind PerceivedTargetKind => TargetKind;

    /// <inheritdoc/>
    public int Order => 0;

    /// <inheritdoc/>
    public bool SkipChildren => false;

    /// <inheritdoc/>
    public bool IsReferenceConversion => false;

    public CustomObjectKindConversion(AbstractObjectKind sourceKind, AbstractObjectKind targetKind)
    {
        this.sourceKind = sourceKind;
        this.targetKind = targetKind;
    }

    /// <inheritdoc/>
    public bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        // Every target and all source data pass this check.
        return true;
    }

    /// <inheritdoc/>
    public void ConvertCriticalPropertyAttributes(AbstractObject obj, IObjectCriticalPropertiesConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
    }

    /// <inheritdoc/>
    public void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
    }

    /// <inheritdoc/>
    public IEnumerable<Pair<CollectionIndex, CollectionIndex>> GetCollectionIndexMappings()
    {
        // Empty sequence, so no collection positions are remapped.
        yield break;
    }
}
