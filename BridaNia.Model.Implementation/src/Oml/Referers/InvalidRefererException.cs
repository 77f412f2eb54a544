/*
 * Exception for an invalid referer. Each constructor mirrors a standard Exception constructor and
 * also stores an optional owner espace key, which is null when omitted and is exposed read-only
 * through OwnerEspaceKey.
 */
using BridaNia.ObjectKeys;
using System;

namespace BridaNia.Model.Implementation.Oml.Referers
{
    public class InvalidRefererException : Exception
    {
        public BridaNia.ObjectKeys.ObjectKey OwnerEspaceKey { get { return ownerEspaceKey; } }

        const string keyNotFound = "Referer object not found: ";
        /// <summary>
        /// Set only in the constructors, so it stays null unless a key is passed.
        /// </summary>
        readonly ObjectKey ownerEspaceKey;

        public InvalidRefererException(ObjectKey ownerEspaceKey = null) {
            this.ownerEspaceKey = ownerEspaceKey;
        }
        public InvalidRefererException(string message, ObjectKey ownerEspaceKey = null) : base(message) {
            this.ownerEspaceKey = ownerEspaceKey;
        }
        public InvalidRefererException(string message, Exception innerException, ObjectKey ownerEspaceKey = null) : base(message, innerException) {
            this.ownerEspaceKey = ownerEspaceKey;
        }
    }
}
