// Stand-in for the C5 collections (the code's own variant), written from the project's callers:
// a queue in a ring buffer that grows when full. Enqueue and Push add at the back, Dequeue takes
// from the front (oldest) and Pop from the back (newest); it enumerates oldest first.
using System;
using SCG = System.Collections.Generic;

namespace C5
{
    public class CircularQueue<T> : CollectionBase<T>
    {
        private T[] ring;
        private int front;
        private int count;

        public CircularQueue() : this(8) { }

        public CircularQueue(int capacity)
        {
            ring = new T[Math.Max(capacity, 1)];
        }

        public override int Count => count;

        public bool IsEmpty => count == 0;

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= count)
                    throw new IndexOutOfRangeException();
                return ring[(front + index) % ring.Length];
            }
        }

        protected override SCG.IEnumerable<T> Items()
        {
            for (int i = 0; i < count; i++)
                yield return ring[(front + i) % ring.Length];
        }

        private void Grow()
        {
            var bigger = new T[ring.Length * 2];
            for (int i = 0; i < count; i++)
                bigger[i] = ring[(front + i) % ring.Length];
            ring = bigger;
            front = 0;
        }

        public void Enqueue(T item)
        {
            if (count == ring.Length)
                Grow();
            ring[(front + count) % ring.Length] = item;
            count++;
            stamp++;
            RaiseItemsAdded(item, 1);
            RaiseCollectionChanged();
        }

        public void Push(T item) => Enqueue(item);

        public T Dequeue()
        {
            if (count == 0)
                throw new NoSuchItemException("Queue is empty");
            T item = ring[front];
            ring[front] = default(T);
            front = (front + 1) % ring.Length;
            count--;
            stamp++;
            RaiseItemsRemoved(item, 1);
            RaiseCollectionChanged();
            return item;
        }

        public T Pop()
        {
            if (count == 0)
                throw new NoSuchItemException("Queue is empty");
            int last = (front + count - 1) % ring.Length;
            T item = ring[last];
            ring[last] = default(T);
            count--;
            stamp++;
            RaiseItemsRemoved(item, 1);
            RaiseCollectionChanged();
            return item;
        }

        public void Clear()
        {
            int removed = count;
            if (removed == 0)
                return;
            Array.Clear(ring);
            front = 0;
            count = 0;
            stamp++;
            RaiseCollectionCleared(removed);
            RaiseCollectionChanged();
        }
    }
}
