/*
 * Converts a custom action into a service API method: the base conversion runs first, then the
 * object is taken as a ServiceAPIMethod and marked public.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;

namespace ServiceStudio.Conversions
{
    public abstract class ConversionFromCustomActionToServiceAPIMethod<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
        where ConcreteConversionType : ConversionFromCustomActionToServiceAPIMethod<ConcreteConversionType>, new()
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            // The cast throws InvalidCastException if the object is not a ServiceAPIMethod at this
            // point.
            var action = (ServiceAPIMethod)obj;
            action.Public = true;
        }
    }
}
