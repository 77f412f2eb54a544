/*
 * Provides a generic base for converting a user action into a service API method. It runs the
 * inherited conversion and then always marks the resulting method as Public.
 */
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Signatures;

namespace ServiceStudio.Conversions
{
    public abstract class ConversionFromUserActionToServiceAPIMethod<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
    where ConcreteConversionType : ConversionFromUserActionToServiceAPIMethod<ConcreteConversionType>, new()
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, System.Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            // Public is set only after base.Convert returns. The cast throws InvalidCastException
            // if obj is not a ServiceAPIMethod.
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            ((ServiceAPIMethod)obj).Public = true;
        }
    }
}
