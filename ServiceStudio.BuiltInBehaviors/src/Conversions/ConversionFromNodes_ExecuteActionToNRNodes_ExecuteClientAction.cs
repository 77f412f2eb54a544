/*
 * Converts an Execute Action node into an Execute Client Action node. After the base conversion it
 * reads the execute-action additional data. When that data carries a client built-in action key,
 * the node's target is set to that built-in action, looked up in the node's own eSpace.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Signatures;
using System;
using System.Collections.Generic;
using static ServiceStudio.Model.NRNodes;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromNodes_ExecuteActionToNRNodes_ExecuteClientAction : AutoRegistryKindConversion<ConversionFromNodes_ExecuteActionToNRNodes_ExecuteClientAction>
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            var additionalData = AbstractExecuteActionAdditionalData.Get(sourceAdditionalData);

            // With no additional data, or no key in it, the node keeps whatever target the base
            // conversion left.
            if (additionalData != null && additionalData.ClientBuiltinActionKey != (ObjectKey)null)
            {
                ((ExecuteClientAction)obj).Action = (IExecuteActionTarget)References.GetClientBuiltinAction(
                    obj.OwnerESpace, additionalData.ClientBuiltinActionKey);
            }
        }

        /// <summary>
        /// Source and target kinds are the ExecuteAction and ExecuteClientAction kinds, which makes
        /// the cast below match the converted object.
        /// </summary>
        public override AbstractObjectKind SourceKind => AbstractExecuteActionKind<ExecuteAction.Kind>.Instance;
        public override AbstractObjectKind TargetKind => AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance;

        public override int Order => 508;
    }
}
