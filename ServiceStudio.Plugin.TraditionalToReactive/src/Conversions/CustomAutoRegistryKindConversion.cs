/*
 * Base for the migration conversions that gates each conversion. A conversion is allowed only when
 * the migration feature flag is on, the inherited check passes, and the target's module contains a
 * client action flow named "Conversion_Widget_Copy_Allowed".
 */
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using System;
using System.Linq;

namespace ServiceStudio.Conversions
{
    internal abstract class CustomAutoRegistryKindConversion<TServiceStudioConversions>
        : AutoRegistryKindConversion<TServiceStudioConversions>
        where TServiceStudioConversions : AutoRegistryKindConversion<TServiceStudioConversions>, new()
    {
        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            // The flag and inherited check come first, so the module's flows are only scanned when
            // both pass.
            if (!FeaturesProvider.Values.EnableTraditionalToReactiveMigration
                || !base.IsAllowed(target, sourceAdditionalData))
            {
                return false;
            }
        
            return target.Object.OwnerESpace.ClientActionFlows
                .Any(x => x.Name == "Conversion_Widget_Copy_Allowed");
        }
    }
}
