using System;

namespace ServiceStudio.Shortcuts {

    /// <summary>
    /// The keyboard shortcut (e.g. "Ctrl+Shift+D") of a command, named by one of the command-name constants of
    /// <see cref="ServiceStudio.Commands.Command"/>, on the model class that supports it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class CommandShortcutAttribute : Attribute {

        public CommandShortcutAttribute(string shortcut, string commandName) {
            Shortcut = shortcut;
            CommandName = commandName;
        }

        public string Shortcut { get; }

        public string CommandName { get; }
    }
}
