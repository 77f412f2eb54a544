/*
 * Builds a reference element from the top-level object it points at. The converter first loads
 * default data from the source object, which is found through the reference-origin additional
 * data, the source eSpace's compound-key root and that root's lookup in the source eSpace. It then
 * converts the object again under its new parent.
 */
namespace ServiceStudio.Import
{
    using System;
    using System.Collections.Generic;


    using ServiceStudio.Model;

    public abstract class FromTopLevelReferenceElementToReferenceConversion<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
        where ConcreteConversionType : FromTopLevelReferenceElementToReferenceConversion<ConcreteConversionType>, new()
    {
        public override void Convert(
            AbstractObject obj,
            IObjectConverter converter,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            ICollection<string> warnings)
        {
            var referenceOriginAdditionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
            converter.LoadDefaultDataFromDifferentSource(
                this,
                obj,
                referenceOriginAdditionalData.SourceObjectGlobalCompoundKey.Root.GetObject(
                    referenceOriginAdditionalData.GetSourceESpace()));
            // Runs after the defaults have been loaded from the source object.
            converter.ConvertAgainToNewParent(this, obj);
        }

        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            var referenceOriginAdditionalData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
            // Convert relies on this check, since it reads the origin data and the source eSpace
            // with no null checks of its own.
            return referenceOriginAdditionalData != null && referenceOriginAdditionalData.GetSourceESpace() != null;
        }

        /// <summary>
        /// Child objects are not converted one by one.
        /// </summary>
        public override bool SkipChildren => true;
    }
}
