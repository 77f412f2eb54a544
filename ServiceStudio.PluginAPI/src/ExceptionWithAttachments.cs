/*
 * An exception that carries an array of string-keyed byte arrays along with its message and inner
 * exception.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI
{
    public class ExceptionWithAttachments : Exception
    {
        public ExceptionWithAttachments(string message, Exception innerException, KeyValuePair<string, byte[]>[] attachments)
            : base(message, innerException)
        {
            // The array reference is stored as passed, not copied, so later changes by the caller
            // show through Attachments.
            this.attachments = attachments;
        }

        public KeyValuePair<string, byte[]>[] Attachments { get { return attachments; } }

        // ----------------------------------------
        // Private

        private readonly KeyValuePair<string, byte[]>[] attachments;
    }
}
