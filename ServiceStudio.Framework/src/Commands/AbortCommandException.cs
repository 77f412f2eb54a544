/*
 * Exception that carries an optional CommandResult. Only the one-argument constructor sets it; the
 * parameterless constructor leaves CommandResult null.
 */
using System;

namespace ServiceStudio.Commands
{
    public class AbortCommandException : Exception
    {
        private readonly CommandResult commandResult;

        public CommandResult CommandResult
        {
            get { return commandResult; }
        }

        public AbortCommandException() { }

        public AbortCommandException(CommandResult commandResult)
        {
            this.commandResult = commandResult;
        }
    }
}
