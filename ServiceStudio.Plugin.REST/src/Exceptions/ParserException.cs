/*
 * Exception that carries a Title next to its message; both constructors store the title and
 * forward the message and any inner exception to Exception.
 */
using System;

namespace ServiceStudio.Plugin.REST.Exceptions
{
    public class ParserException : Exception
    {
        public ParserException(string title, string message) : base(message)
        {
            Title = title;
        }

        public ParserException(string title, string message, Exception inner) : base(message, inner)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
