/*
 * Maps a child object kind to the WaitForMessage collection that holds children of that kind. The
 * lookup tries the node's own collections first and leaves any other kind to the base
 * AbstractNode.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.Implementation;
    using BridaNia.MetaModel;
    using ServiceStudio.Model.Interfaces;

    public static partial class Nodes
    {
        public sealed partial class WaitForMessage : AbstractNode,
            ISMSDestinationWithUrl,
            IObjectWithChangeTracking,
            IObjectWithDescription,
            IObjectWithWritableName
        {
            /// <summary>
            /// Six checks compare against singleton kind instances by reference, so only that exact
            /// instance matches. The first check that succeeds decides the result.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance)
                {
                    return InputParametersCollectionMetadata;
                }

                if (kind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance) {
                    return LocalVariablesCollectionMetadata;
                }

                if (kind == Flows.AbstractSMSPreparationFlowKind<Flows.NonQueueSMSPreparation.Kind>.Instance)
                {
                    return PreparationCollectionMetadata;
                }

                if (kind == Flows.AbstractScreenActionFlowKind<Flows.SMSScreenAction.Kind>.Instance)
                {
                    return ScreenActionsCollectionMetadata;
                }

                if (kind == AbstractObjectKind<SMSPattern.Kind>.Instance)
                {
                    return SMSPatternsCollectionMetadata;
                }

                if (kind == AbstractObjectKind<Permission.Kind>.Instance)
                {
                    return PermissionsCollectionMetadata;
                }

                // This is a type test rather than an instance comparison, so every
                // AbstractMetadataKind subtype maps to the single metadata collection.
                if (kind is AbstractMetadataKind) 
                {
                    return MetadataCollectionMetadata;
                }
                
                // Kinds that match none of the checks above, and a null kind, which fails every
                // comparison and the is test, go to the base implementation.
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    }
}
