/*
 * Base class for verify-message commands that delete, in one step, every unused argument similar
 * to the selected one. Similar means the same message id, the same parameter name in the message's
 * second parameter, the same argument type and the same parameters provider name. InnerAppliesTo
 * offers the command only when at least two such messages exist, and caches that answer in
 * SimilarVerifyMessagesCacheService per eSpace instance, argument key and parameter name.
 * InnerExecute runs the same counting pass with deletion turned on.
 */
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands.VerifyMessages.SimilarVerifyMessages;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    public abstract class BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<ConcreteCommandType, TArgument, TParameter> : VerifyMessageCommand<ConcreteCommandType, TArgument>
        where ConcreteCommandType : BaseDeleteAllSimilarUnusedArgumentsFromConsumerCommand<ConcreteCommandType, TArgument, TParameter>, new()
        where TArgument : AbstractObject, IArgument<TParameter>
        where TParameter : IArgumentParameter
    {
        protected override bool InnerAppliesTo(TArgument argument, PropertyDescriptor prop, string[] parameters)
        {
            // The parameter name comes from parameters[1], so fewer than two entries cannot
            // identify similar messages.
            if (argument is null || parameters is null || parameters.Length < 2)
                return false;

            ObjectKey branchInvalidNodeKey = argument.Key;
            string parameterName = parameters[1];

            // A cached answer for this eSpace instance, key and name skips a full scan of the
            // verify cache.
            if(SimilarVerifyMessagesCacheService.Instance.TryCheckIfItHasMoreThanOneSimilarVerifyMessage(argument.OwnerESpace.InstanceId, branchInvalidNodeKey, parameterName, out var hasMoreThanOneSimilarVerifyMessage))
                return hasMoreThanOneSimilarVerifyMessage;

            // Counting stops at the second match, so this only needs to tell one match from more
            // than one.
            bool canExecute = GetSimilarMessagesCardinality(argument, parameterName, false) == Cardinality.MoreThanOne;

            SimilarVerifyMessagesCacheService.Instance.SetHasMoreThanOneSimilarVerifyMessage(argument.OwnerESpace.InstanceId, branchInvalidNodeKey, parameterName, canExecute);
            
            return canExecute;
        }

        protected override CommandResult InnerExecute(TArgument argument, PropertyDescriptor prop, string[] parameters)
        {
            // With deletion on, there is no short-circuit: every matching message's object is
            // deleted, and the returned cardinality is ignored.
            GetSimilarMessagesCardinality(argument, parameters[1], true);
            return null;
        }

        /// <summary>
        /// Falls back to the provider name the consumer had before, so arguments whose provider is
        /// gone still group by that old name. It returns null when neither name is known, and two
        /// nulls compare equal in the check below.
        /// </summary>
        private static string GetParametersProviderName(TArgument argument)
        {
            var consumer = argument.GetConsumer<TParameter>();
            if (consumer.ParametersProvider is not null)
                return consumer.ParametersProvider.AsAbstractObject.Name;
            if (consumer.PreviousParametersProviderValue != null)
                return consumer.PreviousParametersProviderValue.PreviousName;
            
            return null;
        }

        private enum Cardinality
        {
            Zero,
            One,
            MoreThanOne
        }

        private Cardinality GetSimilarMessagesCardinality(TArgument argument, string parameterName, bool shouldDeleteObj)
        {
            // No owning eSpace, or an empty verify cache, counts as Zero similar messages.
            if (argument?.AsAbstractObject?.OwnerESpace is null)
                return Cardinality.Zero;

            var allMessages = argument.AsAbstractObject.OwnerESpace.GetOwnMessagesInVerifyCache().ToArray();
            if (allMessages.Length == 0)
                return Cardinality.Zero;

            string parametersProviderName = GetParametersProviderName(argument);

            int result = 0;

            foreach (VerifyMessage message in allMessages)
            {
                // Static Equals compares the ids by value, even when they are boxed.
                if (!Equals(message.MessageId, argument.MessageIdIfUnused))
                    continue;

                // Indexing [1] assumes every message with this id carries at least two parameters.
                if (message.MessageParameters[1] != parameterName)
                    continue;

                // The pattern match skips messages whose object no longer resolves or is not a
                // TArgument.
                if (message.ObjectIdentifier.GetAbstractObject() is not TArgument argumentFromMessage)
                    continue;

                if (GetParametersProviderName(argumentFromMessage) != parametersProviderName)
                    continue;

                result++;

                // When deleting, the loop continues past two matches so that every similar
                // argument is removed.
                if (shouldDeleteObj)
                {
                    GetObject(message).AsAbstractObject.Delete();
                    continue;
                }

                // Short-circuit
                if (result > 1)
                    return Cardinality.MoreThanOne;
            }

            // Example: three matches with deletion on end the loop with result 3, which maps to
            // MoreThanOne.
            return result switch
            {
                0 => Cardinality.Zero,
                1 => Cardinality.One,
                _ => Cardinality.MoreThanOne
            };
        }
    }
}
