/*
 * Base for conversions from a top-level referenceable element to a top-level reference element,
 * building on the user-visible reference conversion. Convert maps between the original-name and
 * name properties and then runs the base conversion. When pending-hidden-status data is present,
 * the critical-property step also carries that status over.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Import;

public abstract class FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<ConcreteConversionType> : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<ConcreteConversionType>
    where ConcreteConversionType: FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<ConcreteConversionType>, new()
{
    public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        // The mapping is registered before base.Convert runs.
        converter.MapProperty(FrameworkConstants.Properties.OriginalName, FrameworkConstants.Properties.Name);
        base.Convert(obj, converter, sourceAdditionalData, warnings);
    }

    public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        // If this top level reference is not in the additional data for CreateReference conversion, a property will remain missing.
        return ReferenceOriginAdditionalData.Get(sourceAdditionalData) != null;
    }

    public override void ConvertCriticalPropertyAttributes(AbstractObject obj, IObjectCriticalPropertiesConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData)
    {
        base.ConvertCriticalPropertyAttributes(obj, converter, sourceAdditionalData);
        // Runs after the base critical-property conversion, so the status is set on the already
        // converted object.
        var additionalData = PendingHiddenStatusAdditionalData.Get(sourceAdditionalData);
        if (additionalData != null)
        {
            // The cast throws if the converted object is not a top-level reference element.
            var topLevelReferenceElement = (ITopLevelReferenceElement)obj;
            // A pending status is accepted only for objects that are hidden when indirectly
            // referenced.
            topLevelReferenceElement.HiddenWhenIndirectlyReferenced.MustBeTrue();
            topLevelReferenceElement.PendingHiddenStatus = additionalData.Status;
        }
    }
}
