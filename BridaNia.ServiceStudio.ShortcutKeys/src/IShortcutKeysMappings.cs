/*
 * Contract for resolving a shortcut for one platform, from an explicit pair or by remapping.
 */
namespace BridaNia.ServiceStudio.ShortcutKeys
{
    public interface IShortcutKeysMappings
    {
        ShortcutKey ShortcutWithCustomMapping(ShortcutKey windowsShortcutKey, ShortcutKey macOSShortcutKey);

        ShortcutKey MapShortcutToPlatform(ShortcutKey shortcutKey);
    }
}
