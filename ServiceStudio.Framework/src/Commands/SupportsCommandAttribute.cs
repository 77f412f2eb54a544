using System;

namespace ServiceStudio.Commands {

    /// <summary>
    /// Marks a model class as a target of a command, named by one of the command-name constants of <see cref="Command"/>
    /// (the name of the command class in the upper layers, e.g. "Cut"), so that the model does not depend on them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class SupportsCommandAttribute : Attribute {

        public SupportsCommandAttribute(string commandName) {
            CommandName = commandName;
        }

        public string CommandName { get; }
    }
}
