/*
 * Maps a shortcut key to the short text shown for it, such as CtrlLeft to "Ctrl+Left". None yields
 * null, and any key without a case throws InvalidOperationException naming the key.
 */
using System;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.PluginAPI.Commands
{
	public static class ShortcutKeyDescription
	{
		public static string Get(ShortcutKey key)
		{
			switch (key)
			{
				case ShortcutKey.None:              return null;
				case ShortcutKey.Backspace:         return "Back";
				case ShortcutKey.Delete:            return "Del";
				case ShortcutKey.CtrlLeft:          return "Ctrl+Left";
				case ShortcutKey.CtrlRight:         return "Ctrl+Right";
				case ShortcutKey.CtrlUp:            return "Ctrl+Up";
				case ShortcutKey.CtrlDown:          return "Ctrl+Down";

				default:
						throw new InvalidOperationException("Invalid Key: " + key);
			}
		}
	}
}
