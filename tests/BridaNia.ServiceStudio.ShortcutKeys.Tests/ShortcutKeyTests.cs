/*
 * Checks turning an Avalonia key press into a ShortcutKey and describing it, and how the macOS
 * mapping rewrites shortcuts: Ctrl becomes the Command (Meta) key, descriptions use the ⇧ and ⌘
 * symbols, and an Alt-only shortcut maps to None.
 */
using System.Runtime.InteropServices;
using Avalonia.Input;
using BridaNia.ServiceStudio.ShortcutKeys;

public class ShortcutKeyTests
{
    [Fact]
    public void KeyPressBecomesShortcutDescribedWithItsModifiers()
    {
        var windows = ShortcutKeysMappings.ForPlatform(OSPlatform.Windows);

        ShortcutKey key = Key.S.GetShortcutKey(KeyModifiers.Control | KeyModifiers.Shift);

        Assert.Equal(ShortcutKey.CtrlShiftS, key);
        Assert.Equal(Modifiers.Ctrl | Modifiers.Shift, key.GetModifiers());
        Assert.Equal("Ctrl+Shift+S", key.GetDescription(windows));
        // Plain typing never becomes a shortcut.
        Assert.Equal(ShortcutKey.None, Key.S.GetShortcutKey(KeyModifiers.None));
    }

    [Fact]
    public void OnMacOSCtrlBecomesCommandAndAltOnlyShortcutsAreDropped()
    {
        var mac = ShortcutKeysMappings.ForPlatform(OSPlatform.OSX);

        Assert.Equal(ShortcutKey.MetaC, mac.CopyShortcutKey);
        Assert.Equal(ShortcutKey.ShiftMetaS, mac.MapShortcutToPlatform(ShortcutKey.CtrlShiftS));
        Assert.Equal("⇧+⌘+S", ShortcutKey.ShiftMetaS.GetDescription(mac));
        // Even when AltP is passed as its own custom mapping, the macOS result is None.
        Assert.Equal(ShortcutKey.None, mac.ShortcutWithCustomMapping(ShortcutKey.AltP, ShortcutKey.AltP));
    }
}
