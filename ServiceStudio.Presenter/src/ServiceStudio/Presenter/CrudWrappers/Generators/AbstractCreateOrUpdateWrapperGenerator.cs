using System;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using Boolean = ServiceStudio.Model.BasicTypes.Boolean;
using DateTime = ServiceStudio.Model.BasicTypes.DateTime;
using Decimal = ServiceStudio.Model.BasicTypes.Decimal;
using IFolder = BridaNia.Model.IFolder;

namespace ServiceStudio.Presenter.CrudWrappers.Generators
{
    public abstract class AbstractCreateOrUpdateWrapperGenerator : AbstractWrapperGenerator
    {
        public AbstractCreateOrUpdateWrapperGenerator(IESpace eSpace, IServerEntity entity, IFolder folder) :
            base(eSpace, entity, folder)
        {
        }

        //==================================================
        // CreateOrUpdate, Create or Update action generate
        //==================================================

        protected sealed override IServerAction GenerateScreenActionModel()
        {
            switch (WrapperKind)
            {
                case CrudWrapperKind.CreateOrUpdate: return GenerateCreateOrUpdateAction(entity.CreateOrUpdateAction);
                case CrudWrapperKind.Create: return GenerateCreateOrUpdateAction(entity.CreateAction);
                case CrudWrapperKind.Update: return GenerateCreateOrUpdateAction(entity.UpdateAction);
                default: throw new InvalidOperationException(
                    Constants.WrapperApiWasTooSmartForItself);
            }
        }

        /// <summary>
        /// Flow order: start, optional key check, optional mandatory-field check, optional audit
        /// assign, entity action call, then an assign of the key to the output and the end node.
        /// Each optional step rewires the node before it, so the later steps must run after the
        /// earlier ones.
        /// </summary>
        private IServerAction GenerateCreateOrUpdateAction(IEntityActionSignature entityAction)
        {
            var (inputParameter, outputParameter) = GenerateCreateOrUpdateActionParameters();

            var startNode = GenerateStartNodeWithComment();
            var inNode = startNode as IFlowNode;

            //| sprint : 104.3
            //| jira_number : FTWEB-4712
            //| comment : Update actions always validate the identifier.
            var isUpdateActionToIgnore = entity.UpdateAction == entityAction;
            //| sprint : 118.2
            //| jira_number : FTWEB-6996
            //| comment : Now autoNumber are not 0 neither 1 but can have different values.
            if (entity.IdentifierAttribute.IsAutoNumber == AutoNumber.No || isUpdateActionToIgnore)
            {
                //| sprint : 98
                //| jira_number : FTWEB-4468
                //| comment : Adding the identifier validation node.
                inNode = AddIdentifierValidationNode(startNode, inputParameter);
            }

            //| sprint : 98
            //| jira_number : FTWEB-4664
            //| comment : Adding the action node with the underling action call
            var actionNode =
                GenerateEntityActionNode(inNode, entityAction, inputParameter.Name);

            //| sprint : 98
            //| jira_number : FTWEB-4380
            //| comment : Adding the if node with the entity conditions (Generate Create or Update WrapperAction - 12)
            var ifNode = AddEntityConditionsIfNode(inNode, actionNode);

            //| sprint : 107.2
            //| jira_number : FTWEB-5385
            //| comment : Adding Assign node to handle the audit date snippet for each wrapper type.
            GenerateAuditAttributesSnippet(ifNode ?? inNode, actionNode);

            // Update keeps the caller's key: the record already exists, so the key is read back
            // from the input record rather than from an output of the entity action.
            if (isUpdateActionToIgnore)
            {
                GenerateIdentifierAssign(actionNode, outputParameter, inputParameter.Name + Constants.Dot + entity.IdentifierAttribute.Name);
            }
            else
            {
                // Single() throws unless the entity action declares exactly one output parameter;
                // Create and CreateOrUpdate are expected to return the new key there.
                var output = ((IActionSignature)entityAction).OutputParameters.Single();
                GenerateIdentifierAssign(actionNode, outputParameter, entityAction.Name + Constants.Dot + ((ServiceStudio.Model.AbstractObject)output).Name);
            }

            return serverAction;
        }

        private (IInputParameter InputParameter, IOutputParameter OutputParameter) GenerateCreateOrUpdateActionParameters()
        {
            //| comment : Adding input parameter to the action.
            var inputParameter = GenerateInputParameter(Constants.Entity, (BridaNia.Model.Types.ITypeSignature)entity);
            inputParameter.Description = entityName + Constants.BridaNiaFramework_Wrapper_InputParameterDescr_11_3 + WrapperActionDescriptorVariation;

            //| comment : Adding output parameter to the action and set the identifier variable.
            var outputParameter = serverAction.CreateOutputParameter(Constants.EntityIdentifier, default);
            ((BridaNia.Model.IParameter)outputParameter).DataType = entity.IdentifierType;
            outputParameter.Description = entityName + Constants.BridaNiaFramework_Wrapper_OutputParameterDescr_11_3 + WrapperActionDescriptor;
            return (InputParameter: inputParameter, OutputParameter: outputParameter);
        }

        /// <summary>
        /// The key check raises the user exception on its false branch, so the condition must be
        /// true for a valid key. The condition compares the input record's key with the key type's
        /// default value.
        /// </summary>
        private IIfNode AddIdentifierValidationNode(IStartNode inNode, IInputParameter actionInput)
        {
            var identifierValidNode = serverAction.CreateNode<IIfNode>().Below(inNode);

            //| comment : Set the exception message input text 
            var userException = GetOrCreateUserException(Constants.UserExceptionGen_Or_Upd_Entity);

            //| comment : Set the exception message input text and Add an exception node with the specific exception
            IRaiseExceptionNode identifierExceptionNode =
                    GenerateRaiseException(userException, Constants.UserExceptionGen_Or_Upd_Entity_Message);

            // Assigned straight from identifierValidNode, so this is never null when FalseTarget
            // is set.
            IIfNode? validIdentifierWithDefaultValueIfNode = null;
            validIdentifierWithDefaultValueIfNode = identifierValidNode;
            validIdentifierWithDefaultValueIfNode.FalseTarget = identifierExceptionNode;
            identifierExceptionNode.ToTheRightOf(identifierValidNode);
            // The start node must point at the new check, or the check would be left disconnected
            // from the flow.
            inNode.Target = identifierValidNode;

            // Add the identifier validation
            validIdentifierWithDefaultValueIfNode.SetCondition($"{actionInput.Name}.{entity.IdentifierAttribute.Name} <> {SafeGetDefaultValueExpressionText(entity.IdentifierType as AbstractType, 
                Constants.DenToIdentifierUserString)}");
            validIdentifierWithDefaultValueIfNode.Label = Constants.GenerateUpdate_if_entity_identifier;

            return identifierValidNode;
        }

        /// <summary>
        /// Returns null when no mandatory attribute needs checking; the start or key-check node
        /// then links straight to targetNode.
        /// </summary>
        private IIfNode? AddEntityConditionsIfNode(IFlowNode inNode, IActionNode targetNode)
        {
            IIfNode? entityConditionIfNode = CreateMandatoryConditionsIfNode();

            if (entityConditionIfNode != null)
            {
                //| comment : Set the exception message input text 
                var userException = GetOrCreateUserException(Constants.UserExceptionGen_Or_Upd_Mandatory);

                //| comment : Set the exception message input text and add an exception node with the specific exception 
                var conditionExceptionNode =
                    GenerateRaiseException(userException, Constants.UserExceptionGen_Or_Upd_Mandatory_Message);

                // The layout puts the check under the previous node and the action under the
                // check, so the canvas follows the execution order.
                entityConditionIfNode.Below<IIfNode>(inNode);
                targetNode.Below<IActionNode>(entityConditionIfNode);

                conditionExceptionNode.ToTheRightOf(entityConditionIfNode);

                //| Update inNode to point to the new mandatory validations node when it exists
                UpdateInNodeTarget(inNode, entityConditionIfNode);

                entityConditionIfNode.FalseTarget = conditionExceptionNode;
                entityConditionIfNode.TrueTarget = targetNode;

                // An invalid mandatory condition is reported through silent error handling and
                // replaced with a constant condition, so the wrapper is still produced but without
                // a working mandatory check.
                if (!entityConditionIfNode.IsValid)
                {
                    Safe.Action(() => { 
                            throw new InvalidOperationException($"{Constants.INVALID_MANDATORY_VALIDATION}{entityConditionIfNode.Condition?.Text}{Constants.INVALID_MANDATORY_VALIDATION_CONDITION}"); 
                        }).OnError(error => { 
                            entityConditionIfNode.SetCondition(Constants.TRUE_COND); 
                        }).ExecuteWithSilentErrorHandling(Constants.VALIDATE_MANDATORY);
                }
            }
            else
            {
                //| Connect the in node to the target node directly (no mandatory validation)
                UpdateInNodeTarget(inNode, targetNode);
            }
            return entityConditionIfNode;
        }

        private IIfNode? CreateMandatoryConditionsIfNode()
        {
            if (HasValidInputsMandatoryAttribute())
            {
                //| comment : Adding an if node with conditions according to the entity's mandatory attributes
                var mandatoryConditionsIfNode = serverAction.CreateNode<IIfNode>();

                string condition = GetMandatoryAttributesCondition();
                mandatoryConditionsIfNode.SetCondition(condition);
                mandatoryConditionsIfNode.Label = Constants.GenerateUpdate_if_mandatory_conditions;
                return mandatoryConditionsIfNode;
            }
            return null;
        }

        //| sprint : 100
        //| jira_number : FTWEB-2797
        //| comment : Update the inputNode with the Create or Update new target.
        private protected void UpdateInNodeTarget(IFlowNode inNode, IActionNode targetNode)
        {
            // For an if node only the true branch is replaced; the false branch keeps its
            // exception node.
            if (inNode is IStartNode startNode) startNode.Target = targetNode;
            else if (inNode is IIfNode ifNode) ifNode.TrueTarget = targetNode;
        }

        /// <summary>
        /// The output gets its value after the entity action runs and the flow ends at a new end
        /// node, so this must be the last step that is built.
        /// </summary>
        private IAssignNode GenerateIdentifierAssign(IExecuteServerActionNode target, IOutputParameter outputParameter, string sourceExpression)
        {
            var assignNode = serverAction.CreateNode<IAssignNode>().Below(target);
            assignNode.Label = Constants.GenerateUpdate_Assign_node_label_2;
            assignNode.CreateAssignment(((BridaNia.Model.IParameter)outputParameter).Name, sourceExpression);
            var endNode = serverAction.CreateNode<IEndNode>().Below(assignNode);
            target.Target = assignNode;
            assignNode.Target = endNode;

            return assignNode;
        }

        /// <summary>
        /// Whether the entity has any mandatory attribute that needs validation.
        /// </summary>
        private bool HasValidInputsMandatoryAttribute()
        {
            return entity.Attributes.Any(a => IsValidInputMandatoryAttribute(a));
        }

        /// <summary>
        /// Form the condition according to the mandatory attributes of the entity.
        /// Optionals automatically excluded.
        /// </summary>
        private string GetMandatoryAttributesCondition()
        {
            // Conditions are joined with the logic-and constant. For two fields A and B the result
            // is " A = <defA>" + and + " B = <defB>". If no attribute qualifies the string stays
            // empty, which is why HasValidInputsMandatoryAttribute is checked first.
            string condition = string.Empty;
            foreach (var attribute in entity.Attributes)
            {
                if (IsValidInputMandatoryAttribute(attribute))
                {
                    //| sprint : 108
                    //| jira_number : FTWEB-5239
                    //| comment : Adding support for Default values when creating a Create or Update wrapper
                    condition += $"{PrefixIfNotEmpty(condition)} {attribute.Name} = {SafeGetDefaultValueExpressionText(attribute.DataType as AbstractType)}";
                }
            }

            return condition;
        }

        /// <summary>
        /// Returns true if the attribute is a mandatory attribute to validate.
        /// The identifier, auto number, boolean, numeric and audit attributes are excluded.
        /// </summary>
        private bool IsValidInputMandatoryAttribute(IEntityAttribute attribute)
        {
            // Numeric and Boolean types are skipped because their default value is a valid value.
            // The key, auto numbers and audit fields are skipped because the wrapper fills them or
            // the key check covers them.
            return attribute.IsMandatory
                && attribute != entity.IdentifierAttribute
                && attribute.IsAutoNumber == AutoNumber.No
                && !(attribute.DataType is Boolean
                    || attribute.DataType is Currency
                    || attribute.DataType is Decimal
                    || attribute.DataType is Integer
                    || attribute.DataType is LongInteger)
                && !IsCreateOrUpdateAuditAttribute(attribute);
        }

        private bool IsCreateOrUpdateAuditAttribute(IEntityAttribute attribute)
        {
            return IsCreateAuditAttribute(attribute) || IsUpdateAuditAttribute(attribute);
        }

        //| jira_number : FTWEB-5157
        //| comment : Consider audit attributes with different name variations.
        public virtual bool IsAuditAttribute(IEntityAttribute attribute)
        {
            return (IsCreateAuditAttribute(attribute) || IsUpdateAuditAttribute(attribute));
        }

        private protected bool IsCreateAuditAttribute(IEntityAttribute attribute)
        {
            // The "by" audit fields must have the user identifier type; a field with a matching
            // name but another type is treated as ordinary data. The cast to ESpace throws if
            // eSpace is some other implementation.
            return (attribute.Name.ContainsIgnoreCase("Created") &&
                    attribute.Name.EndsWithIgnoreCase("By") &&
                    attribute.DataType == ((ESpace)eSpace).GetUserIdentifierType())
                    || IsCreateAttributeOnlyRule(attribute);
        }

        public bool IsUpdateAuditAttribute(IEntityAttribute attribute)
        {
            // The name must contain "ChangedBy" or "ModifiedBy" and also end in "By"; for example
            // "LastModifiedBy" qualifies.
            return ((attribute.Name.ContainsIgnoreCase("ChangedBy") ||
                    attribute.Name.ContainsIgnoreCase("ModifiedBy")) &&
                    attribute.Name.EndsWithIgnoreCase("By") &&
                    attribute.DataType == ((ESpace)eSpace).GetUserIdentifierType())
                    || IsUpdateAttributeOnlyRule(attribute);
        }

        public bool HasAuditAttributes()
        {
            return entity.Attributes.Any(a => IsAuditAttribute(a));
        }

        //| sprint : 105.2
        //| jira_number : FTWEB-5386
        //| comment : Create the assign node with the respective audit attribute assignments.
        public virtual IAssignNode? GenerateAuditAttributesSnippet(IFlowNode inNode, IActionNode outNode)
        {
            IAssignNode? outAuditAssign = null;
            // Without audit attributes no assign node is created and null is returned, leaving the
            // existing wiring as it is.
            if (HasAuditAttributes())
            {
                outAuditAssign = AddAuditAssignNode(serverAction, inNode);
                UpdateInNodeTarget(inNode, outAuditAssign);
                // The assign is placed between inNode and outNode, and outNode is moved under it
                // on the canvas.
                outAuditAssign.Target = outNode;
                outNode.Below<IActionNode>(outAuditAssign);
            }

            return outAuditAssign;
        }

        private protected IAssignNode AddAuditAssignNode()
        {
            var assignNode = serverAction.CreateNode<IAssignNode>();
            assignNode.Label = Constants.GenerateUpdateAssignAuditDatesLabel;
            return assignNode;
        }

        private protected IAssignNode AddAuditAssignNode(IServerAction serverAction, IFlowNode inNode)
        {
            // The label set by the parameterless overload is replaced here, so only the second
            // label remains.
            var auditAssignNode = AddAuditAssignNode().Below(inNode);
            auditAssignNode.Label = Constants.GenerateUpdateNonEntityAuditAssignLabel;
            SetAuditAssignments(auditAssignNode);

            return auditAssignNode;
        }

        //| sprint : 105.2
        //| jira_number : FTWEB-5386
        //| comment : Create the assign node with the respective audit attribute assignments.
        private void SetAuditAssignments(IAssignNode auditAssignNode)
        {
            // Each audit attribute gets one assignment. Its target is a looked-up prefix plus the
            // attribute name, and its value is chosen by the attribute name alone.
            entity.Attributes.Where(a => IsAuditAttribute(a)).Apply(an => auditAssignNode.CreateAssignment(
                StringResources.LookupString(241599) + an.Name,
                AbstractWrapperGenerator.GetAssignValueByAttributeName(an.Name)));
        }

        internal static string PrefixIfNotEmpty(string condition)
        {
            // The first condition gets no "and" in front of it; each later one does.
            return string.IsNullOrEmpty(condition) ? string.Empty : Constants.LogicAnd;
        }

        private static bool IsCreateAttributeOnlyRule(IEntityAttribute attribute)
        {
            return attribute.Name.ContainsIgnoreCase(StringResources.LookupString(241540)) &&
                   (attribute.Name.EndsWithIgnoreCase("Date") ||
                   attribute.Name.EndsWithIgnoreCase("DateTime")) && 
                   attribute.DataType is DateTime;
        }

        private static bool IsUpdateAttributeOnlyRule(IEntityAttribute attribute)
        {
            // Date audit fields must contain "Changed" or "Modified", end in "Date" or "DateTime",
            // and have the DateTime type; for example "ModifiedDateTime" qualifies.
            return (attribute.Name.ContainsIgnoreCase("Changed") ||
                    attribute.Name.ContainsIgnoreCase("Modified"))
                    && (attribute.Name.EndsWithIgnoreCase("Date") ||
                    attribute.Name.EndsWithIgnoreCase("DateTime"))
                    && attribute.DataType is DateTime;
        }
    }
}
