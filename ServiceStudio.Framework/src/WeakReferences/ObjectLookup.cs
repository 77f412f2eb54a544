/*
 * Resolves object identifiers to model objects through one static lookup handler that can be
 * swapped at run time. The extension methods forward to the current handler and cast its result to
 * the requested type. The Try variants return default for a null result instead of casting it. The
 * built-in handler asks the identifier itself through its ForDefaultHandler methods.
 */
namespace ServiceStudio.WeakReferences
{
    public static class ObjectLookup
    {
        private class DefaultLookup : ILookupHandler
        {
            public IObjectWithIdentifier GetObject(IObjectIdentifier id)
            {
                return id.GetObjectForDefaultHandler();
            }

            public IObjectWithIdentifier TryGetObject(IObjectIdentifier id)
            {
                return id.TryGetObjectForDefaultHandler();
            }

            public IObjectWithIdentifier TryGetObjectIfLoaded(IObjectIdentifier id)
            {
                return id.TryGetObjectIfLoadedForDefaultHandler();
            }
        }

        public interface ILookupHandler
        {
            IObjectWithIdentifier GetObject(IObjectIdentifier id);

            IObjectWithIdentifier TryGetObject(IObjectIdentifier id);

            IObjectWithIdentifier TryGetObjectIfLoaded(IObjectIdentifier id);
        }


        public static readonly ILookupHandler DefaultLookupHandler;

        /// <summary>
        /// The public default and the current handler start out as the same DefaultLookup instance.
        /// </summary>
        static ObjectLookup()
        {
            DefaultLookupHandler = new DefaultLookup();
            lookupHandler = DefaultLookupHandler;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when the handler returns an object of
        /// another type.
        /// </summary>
        public static ObjectType GetObject<ObjectType>(this IObjectIdentifier id) where ObjectType : IObjectWithIdentifier
        {
            return (ObjectType)lookupHandler.GetObject(id);
        }

        public static ObjectType TryGetObject<ObjectType>(this IObjectIdentifier id) where ObjectType : IObjectWithIdentifier
        {
            IObjectWithIdentifier obj = lookupHandler.TryGetObject(id);
            return (obj != null) ? (ObjectType)obj : default(ObjectType);
        }

        public static ObjectType TryGetObjectIfLoaded<ObjectType>(this IObjectIdentifier id) where ObjectType : IObjectWithIdentifier
        {
            IObjectWithIdentifier obj = lookupHandler.TryGetObjectIfLoaded(id);
            return (obj != null) ? (ObjectType)obj : default(ObjectType);
        }

        /// <summary>
        /// Returns the handler being replaced, so the caller can register it again to restore the
        /// earlier lookup.
        /// </summary>
        public static ILookupHandler RegisterNewLookupHandler(ILookupHandler newLookup)
        {
            ILookupHandler previousLookup = lookupHandler;
            lookupHandler = newLookup;
            return previousLookup;
        }

        private static ILookupHandler lookupHandler;
    }
}
