/*
 * Base for conversions whose result is built from the parent of a top-level referenceable element.
 * It is allowed only when reference-origin data resolves to a source object. Convert loads default
 * data from that object's parent, then converts again for the new parent, and children are
 * skipped.
 */
using ServiceStudio.Model;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Import;

public abstract class FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
    where ConcreteConversionType : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<ConcreteConversionType>, new()
{
    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        var additionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
        // Relies on IsAllowed: both the additional data and its source object are assumed to be
        // non-null here.
        converter.LoadDefaultDataFromDifferentSource(this, obj, additionalData.GetSourceObject().GetParent());
        converter.ConvertAgainToNewParent(this, obj);
    }

    public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        var additionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
        // Missing additional data also yields false through the null-conditional.
        return additionalData?.GetSourceObject() != null;
    }

    public override bool SkipChildren => true;

    public override bool IsReferenceConversion => true;
}
