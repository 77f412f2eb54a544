/*
 * Base for conversions that turn a top-level referenceable element into a reference. IsAllowed
 * requires the source kind to be allowed under the target object and reference-origin data whose
 * source eSpace can be found. Convert depends on those checks: it loads default data from the
 * object that the stored global key resolves to in that eSpace, then converts again for the new
 * parent.
 */
using ServiceStudio.Model;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Import;

public abstract class FromTopLevelReferenceableElementToReferenceConversion<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
    where ConcreteConversionType: FromTopLevelReferenceableElementToReferenceConversion<ConcreteConversionType>, new()
{
    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        var additionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
        // The additional data is not null-checked here, so IsAllowed must have returned true
        // first.
        converter.LoadDefaultDataFromDifferentSource(this, obj, additionalData.SourceObjectGlobalCompoundKey.Root.GetObject(additionalData.GetSourceESpace()));
        // Runs after the defaults are loaded, so the object is re-converted against its new
        // parent.
        converter.ConvertAgainToNewParent(this, obj);
    }

    public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        // The kind check runs before the additional data is looked up.
        if (!SourceKind.IsAllowedInRuntimeKind(target.Object))
            return false;

        var additionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
        return additionalData != null && additionalData.GetSourceESpace() != null;
    }

    /// <summary>
    /// Children of the source are not converted separately.
    /// </summary>
    public override bool SkipChildren => true;

    public override bool IsReferenceConversion => true;
}
