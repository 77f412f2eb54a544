/*
 * Turns a pasted named record into a variable whose type is that record and whose name, where the
 * object allows renaming, is the record's name. A feature flag gates it, and it is refused for
 * top-level widget parents.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Conversions
{
    public abstract class FromAbstractNamedRecordToVariable<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType> where ConcreteConversionType : FromAbstractNamedRecordToVariable<ConcreteConversionType>, new()
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            // The null-conditional leaves the object untouched when no simple-record data was
            // supplied or no record resolves.
            AbstractNamedRecord namedRecord = SimpleRecordOriginAdditionalData.Get(sourceAdditionalData)?.GetSimpleRecord(obj.OwnerESpace, converter.Importer);
            if (namedRecord != null)
            {
                // Each assignment applies only if the object implements the matching interface, so
                // an object may get a type, a name, both or neither.
                if (obj is IObjectWithTypeProperty)
                    ((IObjectWithTypeProperty)obj).Type = namedRecord;

                if (obj is IObjectWithWritableName)
                    ((IObjectWithWritableName)obj).SetName(namedRecord.Name);
            }
        }

        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            // Checks run cheapest first: the feature flag, then the target kind, then the base
            // rules and record availability.
            if (!FeaturesProvider.Values.PasteNamedRecordAsParameter)
                return false;

            if (target is ITopLevelWidgetParent)
                return false;

            return base.IsAllowed(target, sourceAdditionalData) && SimpleRecordOriginAdditionalData.Get(sourceAdditionalData).SimpleRecordAvailable(target.Object.OwnerESpace);
        }
    }
}
