/*
 * Keeps an event consumer's implicit input variable in step with its event provider. The variable
 * name is derived from the provider's name, and the variable is created, retyped, renamed or
 * deleted through caller-supplied callbacks. A separate method names the create and update
 * triggers for an entity.
 */
namespace ServiceStudio.Model.Interfaces
{
    using System;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.RuntimeCommon;

    public static class EventConsumerExtensions {
        public static string CalculateGeneratedVariableName(this IEventConsumer owner) {
            if (owner.EventProvider != null) {
                // A provider named Order gives OrderId for a Process and ActivityOrderId for any
                // other consumer.
                return owner is Flows.Process ? owner.EventProvider.Name + "Id" : "Activity" + owner.EventProvider.Name + "Id";
            }
            return string.Empty;
        }

        public static void SynchronizeEventVariable(this IEventConsumer owner, AbstractVariable currentVariable,
                                                    Func<string, AbstractVariable> newInstance, Action<AbstractVariable, EntityIdentifierType> setType) {

            // With no provider, or when no implicit input is required, an existing variable is
            // deleted. Otherwise a missing variable is made through newInstance and setType. An
            // existing one is retyped only when its type differs, but it is renamed every time.
            if (owner.EventProvider != null && owner.RequiresImplicitEventInput) {
                string newName = CalculateGeneratedVariableName(owner);
                if (currentVariable == null) {
                    currentVariable = newInstance(newName);
                    setType(currentVariable, owner.EventProvider.IdentifierType);

                } else {
                    if (currentVariable.VariableType != owner.EventProvider.IdentifierType) {
                        setType(currentVariable, owner.EventProvider.IdentifierType);
                    }
                    currentVariable.SetName(newName);
                }
            } else if (currentVariable != null) {
                currentVariable.Delete();
            }
        }

        public static string GetTriggerName(this IEventConsumer obj, AbstractEntity provider, Trigger trigger) {

            string triggerName = string.Empty;
            string sufixId = string.Empty;

            if (provider == null)
                return string.Empty;

            // Create and Update put a prefix before the provider name, so Update with provider
            // Order gives UpdateOrder. Any other trigger is asserted to be Delete and yields an
            // empty string, as a null provider does.
            switch (trigger) {
                case Trigger.CreateEntity:
                    triggerName = "Create";
                    break;
                case Trigger.UpdateEntity:
                    triggerName = "Update";
                    break;
                default:
                    trigger.MustBeEqualTo(Trigger.Delete);
                    return string.Empty;
            }

            triggerName += provider.Name + sufixId;
            return triggerName;
        }
    }
}
