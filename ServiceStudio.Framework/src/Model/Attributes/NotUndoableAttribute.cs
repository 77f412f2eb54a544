using System;

namespace ServiceStudio.Model
{
    public enum NotUndoableReasons
    {
        /// <summary>
        /// Setting the value again gives the same value or an error, so there is nothing to undo.
        /// </summary>
        ValueEqualOrError
    }

    /// <summary>
    /// Marks a storage field whose changes are not recorded for undo, and why (Model/Screen.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    public sealed class NotUndoableAttribute : Attribute
    {
        public NotUndoableAttribute(NotUndoableReasons reason)
        {
            Reason = reason;
        }

        public NotUndoableReasons Reason { get; }
    }
}
