/*
 * Builds the create-or-update wrapper and splices audit-attribute assignments between an incoming
 * flow node and an outgoing action node. Without auto-numbering, one assign node holds both
 * creation and update assignments, with each creation value guarded by an expression built around
 * the attribute's default value. With auto-numbering, an If node tests the identifier against its
 * default: the false branch assigns creation attributes, and when update attributes exist both
 * branches then pass through one assign node for them. GenerateAuditAttributesSnippet returns the
 * last assign node created, or null when the entity has no audit attributes of either kind.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using System.Linq;
using IFolder = BridaNia.Model.IFolder;


namespace ServiceStudio.Presenter.CrudWrappers.Generators
{
    public class CreateOrUpdateWrapperGenerator : AbstractCreateOrUpdateWrapperGenerator
    {
        private static string CreateOrModifyAuditAttribute => "created or modified";
        private static string CreateOrModifyAuditAttributeVariation => "create or modify";

        public CreateOrUpdateWrapperGenerator(IESpace eSpace, IServerEntity entity, IFolder folder)
            : base(eSpace, entity, folder) { }

        public override CrudWrapperKind WrapperKind => CrudWrapperKind.CreateOrUpdate;
        public override string WrapperActionDescriptor => "created or modified";
        public override string WrapperActionDescriptorVariation => "create or modify";

        private bool HasCreateAuditAttributes()
        {
            return entity.Attributes.Any(IsCreateAuditAttribute);
        }

        private bool HasUpdateAuditAttributes()
        {
            return entity.Attributes.Any(IsUpdateAuditAttribute);
        }

        public override IAssignNode GenerateAuditAttributesSnippet(IFlowNode inNode, IActionNode outNode)
        {
            IAssignNode lastAssignNode = null;
            // Here no If node is built; creation and update assignments share one assign node.
            if (entity.IdentifierAttribute.IsAutoNumber == AutoNumber.No)
            {
                bool hasCreationAuditAttributes = HasCreateAuditAttributes();
                bool hasUpdateAuditAttributes = HasUpdateAuditAttributes();

                if (hasCreationAuditAttributes || hasUpdateAuditAttributes)
                {
                    // The assign node points at outNode and outNode is moved below it, then
                    // UpdateInNodeTarget gets inNode and the new node.
                    var outAssignAuditNode = AddAuditAssignNode().Below(inNode);
                    outAssignAuditNode.Target = outNode;
                    outNode.Below(outAssignAuditNode);

                    UpdateInNodeTarget(inNode, outAssignAuditNode);

                    if (hasCreationAuditAttributes)
                        AddAssignCreationAuditAttributesSnippet(outAssignAuditNode);

                    if (hasUpdateAuditAttributes)
                        AddAssignUpdateAuditAttributesSnippet(outAssignAuditNode);

                    lastAssignNode = outAssignAuditNode;
                }
            }
            else
            {
                // With auto-numbering, a non-default identifier means an existing record; creation
                // attributes are set only on the branch where that test is false.
                IIfNode idExistsIfNode = null;
                bool hasCreationAuditAttributes = HasCreateAuditAttributes();
                bool hasUpdateAuditAttributes = HasUpdateAuditAttributes();

                if (hasCreationAuditAttributes)
                {
                    idExistsIfNode = serverAction.CreateNode<IIfNode>().Below(inNode);
                    idExistsIfNode.Label = "Has Identifier?";
                    // The identifier is compared with its type's default expression, and
                    // NullIdentifier() is used if that lookup fails.
                    idExistsIfNode.SetCondition(
                       $"{StringResources.LookupString(239772)}{entity.IdentifierAttribute.Name} <> {SafeGetDefaultValueExpressionText(entity.IdentifierType as AbstractType, "NullIdentifier()")}");

                    var inAssignAuditNode = AddAssignIsNewRecordSnippet(idExistsIfNode);
                    inAssignAuditNode.Target = outNode;
                    // The true branch first goes straight to outNode; it is redirected below when
                    // update attributes exist.
                    idExistsIfNode.FalseTarget = inAssignAuditNode;
                    idExistsIfNode.TrueTarget = outNode;
                    outNode.Below(idExistsIfNode);
                    UpdateInNodeTarget(inNode, idExistsIfNode);

                    lastAssignNode = inAssignAuditNode;
                }

                if (hasUpdateAuditAttributes)
                {
                    // Placed below the If node when one was built, otherwise below inNode.
                    var outAssignAuditNode = AddAssignUpdateAttributesSnippet(serverAction, hasCreationAuditAttributes ? idExistsIfNode : inNode);
                    outAssignAuditNode.Target = outNode;
                    outNode.Below(outAssignAuditNode);

                    // With both kinds, the true branch and the creation assign node both lead to
                    // the update assign node, so every path sets update attributes once before
                    // outNode.
                    if (hasCreationAuditAttributes)
                        idExistsIfNode.TrueTarget = outAssignAuditNode;
                    else
                        UpdateInNodeTarget(inNode, outAssignAuditNode);

                    if (hasCreationAuditAttributes)
                        lastAssignNode.Target = outAssignAuditNode;

                    lastAssignNode = outAssignAuditNode;
                }
            }

            return lastAssignNode;
        }

        /// <summary>
        /// Assigns create audit attributes to be used when a new record is created
        /// </summary>
        private IAssignNode AddAssignIsNewRecordSnippet(IFlowNode outNode)
        {
            // The node passed in is the If node, and this assign node becomes its false-branch
            // target.
            var assignNode = AddAuditAssignNode().ToTheRightOf(outNode);
            AddAssignCreationAuditAttributesSnippet(assignNode);
            return assignNode;
        }

        private void AddAssignCreationAuditAttributesSnippet(IAssignNode assignNode)
        {
            // Creation values are guarded only without auto-numbering; with auto-numbering the If
            // node already limits them to records whose identifier is still default.
            var autoAssignDefaultValues = entity.IdentifierAttribute.IsAutoNumber == AutoNumber.No;
            foreach (var attribute in entity.Attributes.Where(IsCreateAuditAttribute))
            {
                if (autoAssignDefaultValues)
                {
                    // The expression joins looked-up fragments with the attribute name, its type's
                    // default expression and the value chosen by suffix, which throws for an
                    // unrecognised suffix.
                    assignNode.CreateAssignment($"Rec.{attribute.Name}",
                        $"{StringResources.LookupString(239799)}{attribute.Name}{StringResources.LookupString(239820)}{SafeGetDefaultValueExpressionText(attribute.DataType as AbstractType)}{StringResources.LookupString(239808)}{GetAssignValueByAttributeName(attribute.Name)}{StringResources.LookupString(239813)}{attribute.Name}{StringResources.LookupString(239827)}");
                }
                else
                {
                    assignNode.CreateAssignment($"Rec.{attribute.Name}", GetAssignValueByAttributeName(attribute.Name));
                }
            }
        }

        /// <summary>
        /// Assigns update audit attributes to be used when a record is updated
        /// </summary>
        private IAssignNode AddAssignUpdateAttributesSnippet(IServerAction serverAction, IFlowNode inNode)
        {
            var assignNode = AddAuditAssignNode().Below(inNode);
            AddAssignUpdateAuditAttributesSnippet(assignNode);
            return assignNode;
        }

        private void AddAssignUpdateAuditAttributesSnippet(IAssignNode assignNode)
        {
            foreach (var attribute in entity.Attributes.Where(IsUpdateAuditAttribute))
            {
                // Each matching attribute gets the value chosen by its name suffix.
                assignNode.CreateAssignment($"Rec.{attribute.Name}", GetAssignValueByAttributeName(attribute.Name));
            }
        }
    }
}
