/*
 * Sets a pasted query record's Record to the simple record resolved from the source data in the
 * object's own module. It is allowed only where that record is available.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Conversions
{
    public abstract class FromSimpleRecordToQueryRecordConversion<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType> where ConcreteConversionType : FromSimpleRecordToQueryRecordConversion<ConcreteConversionType>, new()
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            ((AbstractQueryRecord)obj).Record = SimpleRecordOriginAdditionalData.Get(sourceAdditionalData).GetSimpleRecord(obj.OwnerESpace, converter.Importer);
        }

        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            return SimpleRecordOriginAdditionalData.Get(sourceAdditionalData).SimpleRecordAvailable(target.Object.OwnerESpace);
        }

        /// <summary>
        /// Marks the result as a reference to an existing record, not a copy.
        /// </summary>
        public override bool IsReferenceConversion => true;
    }
}
