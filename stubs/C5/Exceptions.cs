// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the exceptions that the collections throw.
using System;

namespace C5
{
    /// <summary>A collection was changed while it was being enumerated.</summary>
    public class CollectionModifiedException : InvalidOperationException
    {
        public CollectionModifiedException() : base("Collection was modified during enumeration") { }
        public CollectionModifiedException(string message) : base(message) { }
    }

    /// <summary>The item or key asked for is not in the collection.</summary>
    public class NoSuchItemException : Exception
    {
        public NoSuchItemException() : base("No such item") { }
        public NoSuchItemException(string message) : base(message) { }
    }

    /// <summary>A write was attempted on a read-only collection.</summary>
    public class ReadOnlyCollectionException : NotSupportedException
    {
        public ReadOnlyCollectionException() : base("Collection is read-only") { }
        public ReadOnlyCollectionException(string message) : base(message) { }
    }
}
