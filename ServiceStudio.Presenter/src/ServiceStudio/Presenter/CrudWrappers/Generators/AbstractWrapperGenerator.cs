/*
 * Base for generators that build a server action wrapping one entity action. The constructor
 * creates that action and puts it in the given folder, so every node the helpers make lands in the
 * same serverAction. GenerateWrapper sets the description and public flag, then hands over to the
 * subclass's GenerateScreenActionModel to build the flow. Helpers create mandatory input
 * parameters, a start node with a comment, an execute node for an entity action, raise-exception
 * nodes and user exceptions; they mostly only place nodes, leaving the links between them to the
 * subclass.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using IFolder = BridaNia.Model.IFolder;

namespace ServiceStudio.Presenter.CrudWrappers.Generators
{
    public abstract class AbstractWrapperGenerator
    {
        protected readonly IServerAction serverAction;
        protected readonly IServerEntity entity;
        protected readonly IESpace eSpace;
        protected readonly string entityName;

        public abstract CrudWrapperKind WrapperKind { get; }
        public abstract string WrapperActionDescriptor { get; }
        public abstract string WrapperActionDescriptorVariation { get; }

        protected abstract IServerAction GenerateScreenActionModel();

        /// <summary>
        /// Chooses the value by the name's suffix, compared case-insensitively: one suffix gives
        /// one value, either of two others gives a second, and any other name throws
        /// InvalidOperationException, so callers must pass only matching names.
        /// </summary>
        protected internal static string GetAssignValueByAttributeName(string attributeName)
        {
            if (StringUtils.EndsWithIgnoreCase(attributeName, StringResources.LookupString(241622)))
            {
                return StringResources.LookupString(241643);
            }

            if (StringUtils.EndsWithIgnoreCase(attributeName, StringResources.LookupString(241639))
                || StringUtils.EndsWithIgnoreCase(attributeName, StringResources.LookupString(241636)))
            {
                return StringResources.LookupString(241657);
            }

            throw new InvalidOperationException(StringResources.LookupString(241162));
        }

        protected AbstractWrapperGenerator(IESpace eSpace, IServerEntity entity, IFolder folder)
        {
            DebugExtensions.MustBeSet(eSpace, nameof(eSpace));
            DebugExtensions.MustBeSet(entity, nameof(entity));
            DebugExtensions.MustBeSet(folder, nameof(folder));
            // WrapperKind is an abstract property read in the base constructor, before the
            // subclass constructor body runs, so overrides must not depend on subclass fields.
            DebugExtensions.MustBeSet(WrapperKind, nameof(WrapperKind));

            this.entity = entity;
            this.eSpace = eSpace;
            entityName = entity.Name;
            // For an entity named Customer and kind Delete, the action is named CustomerDelete.
            serverAction = eSpace.CreateServerAction($"{entityName}{WrapperKind}", null);
            serverAction.Folder = folder;
        }

        public IServerAction GenerateWrapper()
        {
            SetWrapperDescriptionAndVisibility();
            return GenerateScreenActionModel();
        }

        public IInputParameter GenerateInputParameter(string name, ITypeSignature type)
        {
            IInputParameter inputParameter = serverAction.CreateInputParameter(name, null);
            inputParameter.DataType = type;
            // Every parameter made here is mandatory; the type comes from the caller unchanged.
            inputParameter.IsMandatory = true;

            return inputParameter;
        }

        protected IStartNode GenerateStartNodeWithComment()
        {
            // Create Start Node
            IStartNode startNode = serverAction.CreateNode<IStartNode>();

            //Create comment node
            ICommentNode commentNode = serverAction.CreateNode<ICommentNode>().ToTheRightOf(startNode);
            // The comment sits to the right of the start node and is not linked into the flow;
            // only the start node is returned for wiring.
            commentNode.Text = WrapperStrings.BuildActionComment(WrapperKind, WrapperActionDescriptor, WrapperStrings.CrudWrappersHelpTopic);

            return startNode;
        }

        protected IExecuteServerActionNode GenerateEntityActionNode(IFlowNode inNode, IEntityActionSignature entityAction, string argumentValue)
        {
            IExecuteServerActionNode executeServerActionNode = serverAction.CreateNode<IExecuteServerActionNode>();
            executeServerActionNode.Action = (IActionSignature)entityAction;
            executeServerActionNode.Name = entityAction.Name;
            // The argument goes to the entity action's first input parameter, which FirstOrDefault
            // picks.
            executeServerActionNode.SetArgumentValue(((IActionSignature)entityAction).InputParameters.FirstOrDefault(), argumentValue);
            // This only positions the node; callers set its Target and point the previous node at
            // it.
            executeServerActionNode.Below(inNode);

            return executeServerActionNode;
        }

        protected IRaiseExceptionNode GenerateRaiseException(IUserException exception, string exceptionMessage)
        {
            IRaiseExceptionNode raiseExceptionNode = serverAction.CreateNode<IRaiseExceptionNode>();
            raiseExceptionNode.SetExceptionMessage(exceptionMessage);
            raiseExceptionNode.Exception = (IException)exception;
            // Returned unplaced and unlinked; the caller positions it and points a branch at it.
            return raiseExceptionNode;
        }

        protected IUserException GetOrCreateUserException(string name)
        {
            IUserException exception = eSpace.UserExceptions.Where(userException => userException.Name == name).FirstOrDefault();
            // Reuses the first user exception whose name matches exactly, case-sensitively;
            // otherwise a new UserException is built for the eSpace.
            return exception != null ? exception : new UserException((ESpace)eSpace, name);
        }

        protected string SafeGetDefaultValueExpressionText(AbstractType type, string fallback = null)
        {
            // A failure in the default-value lookup is logged to telemetry with the type details
            // and fallback, then the fallback, or an empty string when none was given, is returned
            // instead of throwing.
            return Safe.Function(type.GetDefaultValueExpressionText)
                .LogToTelemetry("Failed to GetDefaultValueExpressionText",
                    new Dictionary<string, string>()
                        {
                            { "Type", type?.GetType().ToString() },
                            { "Type.DisplayName", type?.DisplayName },
                            { "Type.GetParent().IsValid", type?.GetParent()?.IsValid.ToString() },
                            { "fallback", fallback }
                        })
                .OnError(_ => fallback ?? "")
                .ExecuteWithSilentErrorHandling("SafeGetDefaultValueExpressionText");
        }

        private void SetWrapperDescriptionAndVisibility()
        {
            // Visibility follows the entity, so a public entity gets a public wrapper.
            serverAction.Description = string.Format(StringResources.LookupString(239917), WrapperKind, WrapperActionDescriptor);
            serverAction.Public = entity.Public;
        }
    }
}
