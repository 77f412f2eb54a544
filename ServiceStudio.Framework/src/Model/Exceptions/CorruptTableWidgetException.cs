using static global::ServiceStudio.Model.WebWidgets;
using System;

namespace ServiceStudio.Model.Exceptions
{
    /// <summary>
    /// This exception is thrown when a model has a table  in an invalid state.
    /// </summary>
    public class CorruptTableWidgetException : CorruptWidgetException
    {
        /// <summary>
        /// The cause message is computed from the table before the base constructor runs, so it is
        /// fixed when the exception is created.
        /// </summary>
        public CorruptTableWidgetException(AbstractTable corruptTable)
            : base(corruptTable, GetCorruptionCause(corruptTable))
        { }

        public CorruptTableWidgetException(AbstractTable corruptTable, Exception innerException)
            : base(corruptTable, GetCorruptionCause(corruptTable), innerException)
        { }

        /// <summary>
        /// Always returns the same text; the table argument is not read.
        /// </summary>
        private static string GetCorruptionCause(AbstractTable corruptTable)
        {
            return "Malformed table layout.";
        }
    }
}
