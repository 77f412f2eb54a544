/*
 * Declares a class-level attribute that holds a command's metadata: display name, icons, shortcut
 * keys and their group, description and position, visibility, read-only, history, merge and
 * access-denied flags, and an interaction type. Each longer constructor chains to the next shorter
 * one, so the parameterless constructor's defaults are always applied before any positional value
 * is set. Named arguments can then override any property, including those defaults.
 */
using System;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Attribute to define a command in ServiceStudio.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// Four flags default to true here. IsReadOnly, OnlyShowIconInToolbar and
        /// BypassCommandExecutionLogic keep the bool default of false, and ShortcutPosition starts
        /// at 0.
        /// </summary>
        public CommandAttribute()
        {
            IsAvailableInMerge = true;
            IsRecordable = true;
            ThrowExceptionOnAccessDenied = true;
            IsVisible = true;
        }

        public CommandAttribute(InteractionType interactionType) : this()
        {
            InteractionType = interactionType;
        }

        public CommandAttribute(InteractionType interactionType, string displayName) : this(interactionType)
        {
            DisplayName = displayName;
        }

        public CommandAttribute(InteractionType interactionType, string displayName, string icon) : this(interactionType, displayName)
        {
            Icon = icon;
        }

        /// <summary>
        /// This overload runs the whole chain in order: defaults, then InteractionType,
        /// DisplayName, Icon and finally ShortcutKey.
        /// </summary>
        public CommandAttribute(InteractionType interactionType, string displayName, string icon, ShortcutKey shortcutKey) : this(interactionType, displayName, icon)
        {
            ShortcutKey = shortcutKey;
        }

        public string DisplayName { get; set; }
        public string Icon { get; set; }
        public ShortcutKey ShortcutKey { get; set; }
        public ShortcutKey AlternativeShortcutKey { get; set; }
        public string ParentDisplayName { get; set; }
        public string ParentIcon { get; set; }
        public ShortcutGroup ShortcutGroup { get; set; }
        public string ShortcutDescription { get; set; }
        public int ShortcutPosition { get; set; }
        public string ModelFeature { get; set; }
        public bool OnlyShowIconInToolbar { get; set; }
        public bool IsVisible { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsRecordable { get; set; } // True if this command is recorded in the history, false if not.
        public bool IsAvailableInMerge { get; set; } // True if this command is available in merge, false if not.
        public bool BypassCommandExecutionLogic { get; set; }
        public InteractionType InteractionType { get; set; }
        public bool ThrowExceptionOnAccessDenied { get; set; }
    }
}
