// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// the four list kinds. The plain kinds allow duplicates; the hashed kinds hold each item once and
// find items in constant time. All four keep their items in list order (see ListBase).
namespace C5
{
    public class ArrayList<T> : ListBase<T>
    {
        public ArrayList() : base(false, 8) { }
    }

    public class HashedArrayList<T> : ListBase<T>
    {
        public HashedArrayList() : this(8) { }
        public HashedArrayList(int capacity) : base(true, capacity) { }
    }

    public class LinkedList<T> : ListBase<T>
    {
        public LinkedList() : base(false, 0) { }
    }

    public class HashedLinkedList<T> : ListBase<T>
    {
        public HashedLinkedList() : base(true, 0) { }
    }
}
