/*
 * Generic command base whose only addition is binding every derived command to the
 * create-new-element shortcut taken from the shortcut mappings.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Framework.Commands;

namespace ServiceStudio.Commands;

public class NewElementCommand<TConcreteType, TTargetType> : AutoRegistryCommand<TConcreteType, TTargetType>
    where TConcreteType : AutoRegistryCommand<TConcreteType, TTargetType>, new()
    where TTargetType : class, IObjectCommandTarget
{
    public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) =>
        mappings.CreateNewElementShortcutKey;
}
