/*
 * Makes an entity attribute the identifier of its parent entity from the context menu. The command
 * shows only when the parent is editable. It is enabled only for an editable attribute that is not
 * already the identifier and that the identifier property descriptor can convert. Execution
 * assigns it and returns no result.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using ServiceStudio.Presenter;


namespace ServiceStudio.Commands {

    public static class EntityAttributeCommands {

        [Command(InteractionType.ContextMenu, "Set as _Identifier")]
        public sealed class SetAsIdentifier : AutoRegistryCommand<SetAsIdentifier, EntityAttribute> {

            protected override bool InnerAppliesTo(EntityAttribute target) => !target.Parent.IsReadOnly;

            /// <summary>
            /// The cast requires the parent to be an `AbstractReferenceableEntity`; any other
            /// parent type throws `InvalidCastException`.
            /// </summary>
            protected override bool InnerCanExecute(EntityAttribute target) => !target.IsReadOnly && target != ((AbstractReferenceableEntity) target.Parent).Identifier &&
                                                                               AbstractReferenceableEntity.IdentifierPropertyDescriptor.CanConvertToModel(target.Parent, target);

            protected override CommandResult InnerExecute(EntityAttribute target) {
                ((AbstractReferenceableEntity) target.Parent).Identifier = target;
                return null;
            }
        }
    }
}
