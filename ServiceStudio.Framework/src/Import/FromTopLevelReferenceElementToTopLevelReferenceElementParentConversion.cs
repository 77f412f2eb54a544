/*
 * Builds an element from the parent of the object that a top-level reference element refers to.
 * The converter loads default data from the source object's parent, which is found through the
 * reference-origin additional data. It then converts the object again under its new parent.
 */
namespace ServiceStudio.Import
{
    using System;
    using System.Collections.Generic;


    using ServiceStudio.Model;

    public abstract class FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
        where ConcreteConversionType : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<ConcreteConversionType>, new()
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
                referenceOriginAdditionalData.GetSourceObject().GetParent());
            converter.ConvertAgainToNewParent(this, obj);
        }

        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            // Allowed only when origin data exists and resolves a source object, because Convert
            // reads both with no null checks.
            return ReferenceOriginAdditionalData.Get(sourceAdditionalData)?.GetSourceObject() != null;
        }

        /// <summary>
        /// Child objects are not converted one by one.
        /// </summary>
        public override bool SkipChildren => true;
    }
}
