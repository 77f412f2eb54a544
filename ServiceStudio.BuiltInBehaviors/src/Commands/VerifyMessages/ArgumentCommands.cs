/*
 * Context-menu commands for verification messages about arguments. The nested classes delete
 * unused arguments, create missing parameters, remove invalid call arguments or make parameters
 * optional. Each class names the message id it handles. Where needed it overrides InnerAppliesTo,
 * which decides whether the entry is offered, and InnerExecute, which changes the model; the
 * generic base classes supply the rest. For expression messages, parameters[0] is the argument
 * name and parameters[1] is the name looked up in scope for the called element. Commands that
 * change a parameter return a selection of it, while the expression deletion commands return null.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System.Collections.Generic;
using System.Linq;
using ExpressionTypeReference = ServiceStudio.Expressions.ExpressionTypeReference;

namespace ServiceStudio.Commands.VerifyMessages
{
    /// <summary>
    /// Holds independent nested command classes, each carrying a Command attribute for the
    /// verify-message context menu.
    /// </summary>
    public static class ArgumentCommands
    {
        /// <summary>
        /// The deletion logic lives in the generic base. This subclass fixes the argument type to
        /// Argument, the parameter type to IInputParameter and the message id to UnusedArgument.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, "Delete All Similar Arguments", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAllSimilarUnusedArgumentsFromInputParametersConsumer : BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<DeleteAllSimilarUnusedArgumentsFromInputParametersConsumer, Argument, IInputParameter>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedArgument;
                }
            }
        }

        /// <summary>
        /// Server-side placeholder variant: the same deletion base, used for WebWidgets placeholder
        /// arguments and IServerPlaceholderWidget.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, "Delete All Similar Placeholder Contents", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAllSimilarUnusedPlaceholderArgumentsFromWebBlockInstance : BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<DeleteAllSimilarUnusedPlaceholderArgumentsFromWebBlockInstance, Model.WebWidgets.PlaceholderArgument, IServerPlaceholderWidget>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedPlaceholderArgument;
                }
            }
        }

        /// <summary>
        /// Counterpart for NRWebWidgets placeholder arguments and IClientPlaceholderWidget. Both
        /// placeholder classes share the UnusedPlaceholderArgument id and differ only in the model
        /// types passed to the base.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, "Delete All Similar Placeholder Contents", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAllSimilarUnusedPlaceholderArgumentsFromNRWebBlockInstance : BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<DeleteAllSimilarUnusedPlaceholderArgumentsFromNRWebBlockInstance, Model.NRWebWidgets.PlaceholderArgument, IClientPlaceholderWidget>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedPlaceholderArgument;
                }
            }
        }

        /// <summary>
        /// The same deletion base applied to ReferenceParameterArgument and triggered by
        /// UnusedReferenceParameterArgument.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, "Delete All Similar Arguments", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAllSimilarUnusedReferenceParameterArgumentsFromConsumer : BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<DeleteAllSimilarUnusedReferenceParameterArgumentsFromConsumer, ReferenceParameterArgument, IReferenceParameter>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedReferenceParameterArgument;
                }
            }
        }

        // Argument commands

        [Command(InteractionType.VerifyMessageContextMenu, Icon = "ServiceStudio.Framework/Images/InputParameter.ico")]
        public sealed class CreateParameterFromInputParametersConsumer : BaseCreateParameterFromConsumer<CreateParameterFromInputParametersConsumer, Argument, IInputParameter>
        {
            /// <summary>
            /// Uses the same UnusedArgument id as the deletion command, so both can be offered on
            /// that message as alternative fixes.
            /// </summary>
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedArgument;
                }
            }

            /// <summary>
            /// The new parameter takes the type of the argument's value expression.
            /// </summary>
            protected override ExpressionTypeReference GetArgumentValueType(Argument argument)
            {
                return argument.Value.Type;
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu, Icon = "ServiceStudio.Framework/Images/ReferenceParameter.ico")]
        public sealed class CreateParameterFromReferenceParametersConsumer : BaseCreateParameterFromConsumer<CreateParameterFromReferenceParametersConsumer, ReferenceParameterArgument, IReferenceParameter>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.UnusedReferenceParameterArgument;
                }
            }

            /// <summary>
            /// Reference parameter arguments hold a variable rather than a value expression, so the
            /// new parameter takes the variable's type.
            /// </summary>
            protected override ExpressionTypeReference GetArgumentValueType(ReferenceParameterArgument argument)
            {
                return argument.Variable.Type;
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu, "Set Parameter Optional", "ServiceStudio.Framework/Images/InputParameter.ico")]
        public sealed class SetParameterOptionalFromInputParametersConsumer : VerifyMessageCommand<SetParameterOptionalFromInputParametersConsumer, Argument>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ArgumentRequiredExpression;
                }
            }

            /// <summary>
            /// Finds the parameter named in parameters[0] among the consumer's provider parameters;
            /// Single throws if no parameter or several share that name. The entry is offered only
            /// when that parameter can be optional and is not read-only.
            /// </summary>
            protected override bool InnerAppliesTo(Argument argument, PropertyDescriptor prop, string[] parameters)
            {
                IInputParameter p = argument.ParentInputParametersConsumer.ParametersProvider.Parameters.Single(param => param.AsAbstractObject.Name == parameters[0]);

                return p.CanBeOptional && !p.AsAbstractObject.IsReadOnly;
            }

            protected override CommandResult InnerExecute(Argument argument, PropertyDescriptor prop, string[] parameters)
            {
                IInputParameter param = argument.ParentInputParametersConsumer.ParametersProvider.Parameters.Single(p => p.AsAbstractObject.Name == parameters[0]);
                // The change lands on the provider's parameter definition, not on this argument.
                param.IsMandatory = false;

                // Selects the changed parameter with its IsMandatory property, found through the
                // interface member name.
                return CommandResult.Select(param.AsAbstractObject, param.AsAbstractObject.GetPropertyByName(nameof(IInputParameter.IsMandatory)));
            }
        }

        // Expression commands

        [Command(InteractionType.VerifyMessageContextMenu, "Delete Argument", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteUnexpectedArgumentFromCallFunctionExpressionElement : VerifyMessageCommand<DeleteUnexpectedArgumentFromCallFunctionExpressionElement, AbstractObject>
        {
            /// <summary>
            /// Reuses the shortcut keys mapped for delete, plus their alternative below.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ExpressionInvalidParameter;
                }
            }

            /// <summary>
            /// The flagged property must hold a ParsedExpression, or the cast throws.
            /// RemoveInvalidParameter takes the called name (parameters[1]) first and the argument
            /// name (parameters[0]) second, the reverse of the message order.
            /// </summary>
            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                ((Expressions.ParsedExpression) prop.GetValue(obj)).RemoveInvalidParameter(parameters[1], parameters[0]);
                return null;
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu, "Delete All Similar Arguments", "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAllSimilarUnexpectedArgumentsFromCallFunctionExpressionElement : VerifyMessageCommand<DeleteAllSimilarUnexpectedArgumentsFromCallFunctionExpressionElement, AbstractObject>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ExpressionInvalidParameter;
                }
            }

            /// <summary>
            /// Collects, from the owning eSpace's verify cache, each ExpressionInvalidParameter
            /// message whose first two parameters equal this message's: the same argument name
            /// passed to the same called element. A null cache yields an empty sequence. ToArray
            /// materialises the filter, so it runs once per call.
            /// </summary>
            private static IEnumerable<VerifyMessage> GetSimilarVerifyMessagesFromVerifyCache(AbstractObject obj, string[] parameters)
            {
                IEnumerable<VerifyMessage> relatedVerifyMessages = obj.OwnerESpace.GetOwnMessagesInVerifyCache() ??
                                                                   new VerifyMessage[] { };

                return relatedVerifyMessages.Where(
                    verifyMessage => verifyMessage.MessageId == VerifyMessageId.ExpressionInvalidParameter
                                            && verifyMessage.MessageParameters[0] == parameters[0]
                                            && verifyMessage.MessageParameters[1] == parameters[1]).ToArray();
            }

            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                // Withheld when IsSingle holds for the matches, leaving a lone occurrence to the
                // single-argument delete command.
                return !GetSimilarVerifyMessagesFromVerifyCache(obj, parameters).IsSingle();
            }

            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                foreach (var verifyMessage in GetSimilarVerifyMessagesFromVerifyCache(obj, parameters).ToArray())
                {
                    // Each cached message is resolved back to its object. Identifiers that no
                    // longer resolve give null and are skipped, so one stale message does not stop
                    // the batch.
                    AbstractObject objWithVerifyMessage = verifyMessage.ObjectIdentifier.TryGetAbstractObject();

                    if (objWithVerifyMessage != null)
                    {
                        // Each message must name exactly one property, or Single throws. That
                        // property's expression gets the same removal as in the single-item
                        // command. The clicked message's parameters are used, and the filter
                        // guarantees they equal each matched message's.
                        PropertyDescriptor propertyFromVerifyMessage =
                            objWithVerifyMessage.GetPropertyByName(verifyMessage.PropertyNames.Single());

                        ((Expressions.ParsedExpression) propertyFromVerifyMessage.GetValue(objWithVerifyMessage)).
                            RemoveInvalidParameter(parameters[1], parameters[0]);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Adds a parameter for an argument the called element does not declare. The display name
        /// and icon come from that element's parameter kind.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, Icon = "ServiceStudio.Framework/Images/InputParameter.ico")]
        public sealed class CreateParameterFromCallFunctionExpressionElement : VerifyMessageCommand<CreateParameterFromCallFunctionExpressionElement, AbstractObject>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ExpressionInvalidParameter;
                }
            }

            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                var scopeEntry = obj.Scope.Lookup(parameters[1], true);

                // No scope entry, or a built-in function, means there is no model object to add a
                // parameter to, so the command is not offered.
                if (scopeEntry == null ||
                    scopeEntry is Scope.BuiltinFunction)
                {
                    return false;
                }

                // The entry's owner is cast to a parameters provider, and the cast throws if it is
                // not one. The provider itself decides whether a new parameter may be added.
                return ((IInputOrReferenceParametersProvider<IInputParameter>)scopeEntry.OwnerObject).MayAddNewParameter;
            }

            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                Expressions.ParsedExpression expression = (Expressions.ParsedExpression) prop.GetValue(obj);

                // Walks the expression tree for the invalid argument parameters[0] in the call to
                // parameters[1] and records its type in Result. That type becomes the new
                // parameter's type.
                var getInvalidParameterTypeVisitor = new Expressions.Visitors.GetInvalidParameterTypeVisitor(parameters[1], parameters[0]);
                expression.RootExpressionElement.Accept(getInvalidParameterTypeVisitor);

                // Repeats the lookup from InnerAppliesTo, this time casting the owner to
                // IInputParametersProvider. The new parameter is named after the offending
                // argument.
                var argument = ((IInputParametersProvider)obj.Scope.Lookup(parameters[1], true).OwnerObject)
                    .AddNewParameter(parameters[0], getInvalidParameterTypeVisitor.Result);

                return CommandResult.Select(argument.AsAbstractObject);
            }

            /// <summary>
            /// Shows the argument name and its parameter kind, for example "Create 'X' Input
            /// Parameter".
            /// </summary>
            protected override string GetDisplayName(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                // Unlike InnerAppliesTo, this makes no null or built-in check, so it relies on the
                // lookup resolving to an IInputParametersProvider owner.
                IInputParametersProvider ownerObject = (IInputParametersProvider) obj.Scope.Lookup(parameters[1], true).OwnerObject;
                return $@"Create '{parameters[0]}' {ownerObject.ParametersKind.DisplayName}";
            }

            protected override Icon GetIcon(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                // The icon comes from the same parameter kind as the display name.
                IInputParametersProvider ownerObject = (IInputParametersProvider)obj.Scope.Lookup(parameters[1], true).OwnerObject;
                return ownerObject.ParametersKind.Icon;
            }
        }

        /// <summary>
        /// Same fix as SetParameterOptionalFromInputParametersConsumer, but reached from an
        /// expression message. The parameter is found by a scope lookup of the called name instead
        /// of through an argument's consumer.
        /// </summary>
        [Command(InteractionType.VerifyMessageContextMenu, "Set Parameter Optional", "ServiceStudio.Framework/Images/InputParameter.ico")]
        public sealed class SetParameterOptionalFromArgumentExpressionElement : VerifyMessageCommand<SetParameterOptionalFromArgumentExpressionElement, AbstractObject>
        {
            protected override VerifyMessageId VerifyMessageId
            {
                get
                {
                    return VerifyMessageId.ExpressionInvalidOptionalParameter;
                }
            }

            protected override bool InnerAppliesTo(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                var scopeEntry = obj.Scope.Lookup(parameters[1], true);
                // MustBeSet is applied before the built-in check. Unlike the create command, a
                // missing entry is not mapped to false here.
                scopeEntry.MustBeSet();

                if (scopeEntry is Scope.BuiltinFunction)
                {
                    return false;
                }

                // parameters[0] must match exactly one of the provider's parameters, or Single
                // throws.
                IInputParameter p = ((IInputParametersProvider)scopeEntry.OwnerObject).Parameters.Single(param => param.AsAbstractObject.Name == parameters[0]);

                return p.CanBeOptional && !p.AsAbstractObject.IsReadOnly;
            }

            protected override CommandResult InnerExecute(AbstractObject obj, PropertyDescriptor prop, string[] parameters)
            {
                // Repeats the lookup from InnerAppliesTo and makes the parameter optional on its
                // definition, then selects its IsMandatory property.
                IInputParameter param = ((IInputParametersProvider)obj.Scope.Lookup(parameters[1], true).OwnerObject).Parameters.Single(p => p.AsAbstractObject.Name == parameters[0]);
                param.IsMandatory = false;

                return CommandResult.Select(param.AsAbstractObject, param.AsAbstractObject.GetPropertyByName(nameof(IInputParameter.IsMandatory)));
            }
        }
    }
}
