/*
 * Converts a client-side execute action node into an execute action node. The inherited conversion
 * runs first. The override then reads the execute-action additional data from the source and, when
 * that data carries a server builtin action key, points the converted node's Action at the
 * matching server builtin action.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNRNodes_ExecuteClientActionToNodes_ExecuteAction : AutoRegistryKindConversion<ConversionFromNRNodes_ExecuteClientActionToNodes_ExecuteAction>
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            // The base conversion completes before Action is assigned.
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            // Get takes the source's additional-data lookup and may return null when no such data
            // exists.
            var additionalData = AbstractExecuteActionAdditionalData.Get(sourceAdditionalData);
            // If the data is missing or its key is null, Action keeps whatever value base.Convert
            // left. The hard cast throws InvalidCastException if obj is not an ExecuteAction. The
            // key is resolved against the node's OwnerESpace.
            if (additionalData is not null && additionalData.ServerBuiltinActionKey != null)
                ((ExecuteAction)obj).Action = ServiceStudio.Model.Signatures.References.GetServerBuiltinAction(obj.OwnerESpace, additionalData.ServerBuiltinActionKey);
        }

        public override AbstractObjectKind SourceKind => AbstractExecuteActionKind<ServiceStudio.Model.NRNodes.ExecuteClientAction.Kind>.Instance;

        public override AbstractObjectKind TargetKind => AbstractExecuteActionKind<ExecuteAction.Kind>.Instance;
        public override int Order => 507;
    }
}
