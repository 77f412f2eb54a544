/*
 * Adds one key mapping to the critical-property conversion inherited for
 * referenceable-to-reference elements, then lets the base class convert the rest.
 */
namespace ServiceStudio.Import
{
    using System;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Model;

    public abstract class FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<ConcreteConversionType>
        : FromReferenceableElementToReferenceElementConversion<ConcreteConversionType>
        where ConcreteConversionType : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<ConcreteConversionType>, new()
    {
        public override void ConvertCriticalPropertyAttributes(
            AbstractObject obj,
            IObjectCriticalPropertiesConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            // This pair is mapped before the base class maps its own critical properties.
            converter.MapProperty(
                FrameworkConstants.Properties.OriginalKey,
                FrameworkConstants.Properties.Key);
            base.ConvertCriticalPropertyAttributes(obj, converter, sourceAdditionalData);
        }
    }
}
