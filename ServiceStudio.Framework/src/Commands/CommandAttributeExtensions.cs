/*
 * Reads CommandAttribute values from commands that expose one through GetAttribute, and gives a
 * fallback when a command has no attribute. The fallbacks differ by member: null for names,
 * Icon.Empty for icons, ShortcutKey.None and ShortcutGroup.None, an empty string for the
 * description, and 0 for the position. For the flags, the fallback is true for visibility and
 * merge availability and false for the rest. The two shortcut getters pass the stored key through
 * ShortcutKeysMappings.MapShortcutToPlatform, so callers get the translated key rather than the
 * raw attribute value.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    public static class CommandAttributeExtensions
    {
        /// <summary>
        /// Returns null, not an empty string, when the attribute is absent, so callers must handle
        /// a null display name.
        /// </summary>
        public static string GetAttributeDisplayName<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                return attribute.DisplayName;
            }

            return null;
        }

        public static Icon GetAttributeIcon<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                // Only a missing attribute falls back to Icon.Empty; when an attribute is present,
                // its Icon string always goes through ToIcon, even if it was never set.
                return attribute.Icon.ToIcon();
            }
            return Icon.Empty;
        }

        public static string GetAttributeParentDisplayName<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                return attribute.ParentDisplayName;
            }

            return null;
        }

        public static Icon GetAttributeParentIcon<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                return attribute.ParentIcon.ToIcon();
            }
            return Icon.Empty;
        }

        public static ShortcutKey GetAttributeShortcutKey<CommandType>(this CommandType command, ShortcutKeysMappings mappings) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                // mappings is only used when an attribute exists, so a command without one returns
                // ShortcutKey.None without touching mappings.
                return mappings.MapShortcutToPlatform(attribute.ShortcutKey);
            }

            return ShortcutKey.None;
        }

        public static ShortcutKey GetAttributeAlternativeShortcutKey<CommandType>(this CommandType command, ShortcutKeysMappings mappings) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                // Same mapping step as the primary shortcut, applied to the alternative key.
                return mappings.MapShortcutToPlatform(attribute.AlternativeShortcutKey);
            }

            return ShortcutKey.None;
        }

        public static ShortcutGroup GetAttributeShortcutGroup<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                return attribute.ShortcutGroup;
            }

            return ShortcutGroup.None;
        }

        public static string GetAttributeShortcutDescription<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                return attribute.ShortcutDescription;
            }

            // This fallback is an empty string, unlike the display-name getters, which return
            // null.
            return "";
        }

        public static int GetAttributeShortcutPosition<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            if (attribute != null)
            {
                return attribute.ShortcutPosition;
            }

            // The fallback of 0 matches the value an attribute has when ShortcutPosition is never
            // set.
            return 0;
        }

        public static bool GetAttributeIsVisible<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            // A command without the attribute counts as visible, which matches the constructor
            // default of IsVisible.
            return attribute == null || attribute.IsVisible;
        }

        public static bool GetAttributeIsReadOnly<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            // A missing attribute means not read-only, matching the attribute's own default of
            // false.
            return attribute != null && attribute.IsReadOnly;
        }

        public static bool GetAttributeIsAvailableInMerge<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            return attribute == null || attribute.IsAvailableInMerge; // This means that every command is available in merge by default.
        }

        public static bool GetAttributeHasInteractionType<CommandType>(this CommandType command, InteractionType interactionType) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            // InteractionType is tested as bit flags, and the result is true if any requested bit
            // is set. For example, an attribute with bits 1|2 queried with 2|4 shares bit 2 and
            // returns true. Querying with a value of 0 always returns false.
            return attribute != null && (attribute.InteractionType & interactionType) != 0;
        }

        public static bool GetAttributeOnlyShowIconInToolbar<CommandType>(this CommandType command) where CommandType : ICommand, IHasAttribute<CommandAttribute>
        {
            CommandAttribute attribute = command.GetAttribute();
            // False both when the attribute is absent and when it leaves the flag unset.
            return attribute != null && attribute.OnlyShowIconInToolbar;
        }
    }
}
