/*
 * Collects titled warning messages, each flagged as an error or not, in a list with helpers that
 * build and append them. Add takes the flag explicitly, while AddError and AddWarning set it to
 * true or false. Empty returns a new empty collection.
 */
using System.Collections.Generic;
using OSModel = BridaNia.Model;

namespace ServiceStudio.Plugin.REST
{
    public class Warning
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool IsError { get; set; }
    }

    public class Warnings : List<Warning>
    {
        public void Add(string title, string message, bool asError)
        {
            // Resolves to List's Add(Warning), not this three-argument overload.
            Add(new Warning() {
                Title = title,
                Message = message,
                IsError = asError
            });
        }

        public void AddError(string title, string message)
        {
            Add(new Warning()
            {
                Title = title,
                Message = message,
                IsError = true
            });
        }

        public void AddWarning(string title, string message)
        {
            Add(new Warning()
            {
                Title = title,
                Message = message,
                IsError = false
            });
        }

        public static Warnings Empty()
        {
            return new Warnings();
        }

    }


    
}
