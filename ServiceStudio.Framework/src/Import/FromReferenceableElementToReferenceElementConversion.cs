/*
 * Base for conversions that turn a referenceable element into a reference to it. When
 * reference-origin data is present, the conversion is allowed only if that data still resolves to
 * a source object; otherwise the base rule decides.
 */
using ServiceStudio.Model;
using System;

namespace ServiceStudio.Import;

public abstract class FromReferenceableElementToReferenceElementConversion<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
    where ConcreteConversionType: FromReferenceableElementToReferenceElementConversion<ConcreteConversionType>, new()
{
    public override bool IsReferenceConversion => true;
    
    public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        var additionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
        if (additionalData != null)
            return additionalData.GetSourceObject() != null;
        return base.IsAllowed(target, sourceAdditionalData);
    }
}
