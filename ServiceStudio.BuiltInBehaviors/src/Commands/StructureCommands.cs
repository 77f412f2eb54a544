/*
 * Groups structure commands; its single command builds a StructureAttribute under the target
 * structure and returns it for selection in the editor rather than opening it.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
    public static class StructureCommands
    {
        /// <summary>
        /// Adds a new attribute under a structure and selects it, bound to the create-new-element
        /// key.
        /// </summary>
        public sealed class AddStructureAttribute : NewObjectChildCommand<AddStructureAttribute, Structure>
        {
            protected override AbstractObjectKind AbstractObjectKind
            {
                // This kind must describe the StructureAttribute type built in InnerExecute, since
                // the base command relies on it.
                get { return AbstractReferenceableStructureAttributeKind<StructureAttribute.Kind>.Instance; }
            }

            protected override CommandResult InnerExecute(Structure target)
            {
                // The target structure is passed as the new attribute's parent.
                return CommandResult.SelectNew(new StructureAttribute(target, null));
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CreateNewElementShortcutKey;
            }
        }
    }
}
