/*
 * Builds the delete wrapper: an Id input parameter, a start node, an If node checking that the
 * identifier differs from its type's default, then on true an execute node for the entity's delete
 * action and an end node. On false the flow raises an IdentifierIsRequired user exception, reusing
 * one of that name if the eSpace already has it. All nodes are created and positioned first, and
 * the links between them are set at the end.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using IFolder = BridaNia.Model.IFolder;

namespace ServiceStudio.Presenter.CrudWrappers.Generators
{
    public class DeleteWrapperGenerator : AbstractWrapperGenerator
    {
        private static string DeleteCrudWrapperActionText => "deleted";
        private static string DeleteCrudWrapperActionVariationText => "delete";

        public DeleteWrapperGenerator(IESpace eSpace, IServerEntity entity, IFolder folder)
            : base(eSpace, entity, folder) { }

        public override CrudWrapperKind WrapperKind => CrudWrapperKind.Delete;
        public override string WrapperActionDescriptor => "deleted";
        public override string  WrapperActionDescriptorVariation => "delete";

        protected sealed override IServerAction GenerateScreenActionModel()
        {
            IInputParameter idParameter = GenerateInputParameter("Id", entity.IdentifierType);
            // Both names refer to the same object, so the description lands on the Id parameter,
            // for example "Customer to be delete" for entity Customer.
            IInputParameter entityRecordParameter = idParameter;
            entityRecordParameter.Description = entityName + " to be " + WrapperActionDescriptorVariation;

            IStartNode startNode = GenerateStartNodeWithComment();
            IIfNode ifNode = GenerateDeleteValidationIfNode(startNode, idParameter);

            var isMissingIdException = GetOrCreateUserException("IdentifierIsRequired");
            var raiseIdExceptionNode = GenerateRaiseException(isMissingIdException, "\"Identifier is mandatory\"");
            raiseIdExceptionNode.ToTheRightOf(ifNode);
            
            IEntityActionSignature deleteAction = entity.DeleteAction;
            IExecuteServerActionNode executeDeleteActionNode =
                GenerateEntityActionNode(ifNode, deleteAction, idParameter.Name);
            IEndNode endNode = serverAction.CreateNode<IEndNode>().Below(executeDeleteActionNode);

            startNode.Target = ifNode;
            ifNode.TrueTarget = executeDeleteActionNode;
            ifNode.FalseTarget = raiseIdExceptionNode;
            executeDeleteActionNode.Target = endNode;

            return serverAction;
        }

        private IIfNode GenerateDeleteValidationIfNode(IStartNode startNode, IInputParameter idParameter)
        {
            IIfNode entityHasIdentifierIfNode = serverAction.CreateNode<IIfNode>().Below(startNode);
            // No fallback is given here, so a failed default lookup leaves an empty string after
            // "<>".
            entityHasIdentifierIfNode.SetCondition($"{idParameter.Name} <> {SafeGetDefaultValueExpressionText(entity.IdentifierType as AbstractType)}");
            entityHasIdentifierIfNode.Label = "Has Identifier?";

            return entityHasIdentifierIfNode;
        }
    }
}
