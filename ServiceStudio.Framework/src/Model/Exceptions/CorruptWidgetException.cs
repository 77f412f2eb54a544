using System;

namespace ServiceStudio.Model.Exceptions
{
    /// <summary>
    /// This exception is thrown when a model has a widget in an invalid state.
    /// </summary>
    public class CorruptWidgetException : CorruptObjectException
    {
        /// <summary>
        /// The widget and cause are passed unchanged to the base exception, which records them.
        /// </summary>
        public CorruptWidgetException(AbstractWidget corruptWidget, string cause)
            : base(corruptWidget, cause)
        { }

        /// <summary>
        /// Keeps the underlying failure as the inner exception.
        /// </summary>
        public CorruptWidgetException(AbstractWidget corruptWidget, string cause, Exception innerException)
            : base(corruptWidget, cause, innerException)
        { }
    }
}
