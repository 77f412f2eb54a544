/*
 * Signals that a model object was found corrupt and keeps a process-wide record of which objects
 * have been reported. Each constructor here stores the object and an optional cause, then adds the
 * object's Id to a static set while holding a lock. IsRecurrentObject checks that same set, so it
 * returns true for any object whose Id appeared in an earlier exception or in the one just built.
 * Message prefers the cause over a generic text built from the object.
 */
namespace ServiceStudio.Model.Exceptions
{
    using System;
    using System.Collections.Generic;

    public partial class CorruptObjectException : Exception
    {
        private AbstractObject _corruptObject;
        private const string CorruptMessage = "A corrupt object was found.";
        /// <summary>
        /// Shared by all instances and keyed by Id. Adding an Id that is already present leaves the
        /// set unchanged.
        /// </summary>
        private static readonly HashSet<WeakReferences.AbstractObjectIdentifier> allCorruptObjects = new HashSet<WeakReferences.AbstractObjectIdentifier>();
        protected readonly string _cause;

        protected CorruptObjectException(AbstractObject corruptObject):base(CorruptMessage)
        {
            _corruptObject = corruptObject;
            _cause = null;
            OnCorruptObject(corruptObject);
        }

        public CorruptObjectException(AbstractObject corruptObject, string cause):base(CorruptMessage)
        {
            _corruptObject = corruptObject;
            _cause = cause;
            OnCorruptObject(corruptObject);
        }

        public CorruptObjectException(AbstractObject corruptObject, string cause, Exception innerException) :base(CorruptMessage, innerException)
        {
            _corruptObject = corruptObject;
            _cause = cause;
            OnCorruptObject(corruptObject);
        }

        /// <summary>
        /// The ?? operator tests only for null, so an empty cause gives an empty Message. Without a
        /// cause, the text is the fixed message, a newline, "Details: " and the object's ToString.
        /// </summary>
        public override string Message => _cause ?? (CorruptMessage + "\nDetails: " + _corruptObject);

        private static void OnCorruptObject(AbstractObject corruptObject)
        {
            // HashSet is not thread-safe, so both this writer and IsRecurrentObject take the same
            // lock on the set.
            lock(allCorruptObjects)
            {
                allCorruptObjects.Add(corruptObject.Id);
            }
        }

        public static bool IsRecurrentObject(AbstractObject corruptObject)
        {
            lock (allCorruptObjects)
            {
                return allCorruptObjects.Contains(corruptObject.Id);
            }
        }
    }
}
