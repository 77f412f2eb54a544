/*
 * Finds a cycle in the wait-for graph of threads, where each thread id points at the ids it waits
 * for. A depth-first search reports a deadlock when it reaches a thread that is already on its
 * current path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProcessDump
{
    class DeadlockDetectionGraph
    {
        private IDictionary<int, int[]> adjacent;
        internal DeadlockDetectionGraph(IEnumerable<ThreadInfo> threads)
        {
            adjacent = new Dictionary<int, int[]>(threads.Count());
            foreach (var thread in threads)
            {
                adjacent[thread.Id] = thread.WaitingFor;
            }
        }

        internal bool HasDeadlocks()
        {
            // visited is shared by every start thread, so each thread is explored at most once;
            // recursive holds only the current path.
            var visited = new HashSet<int>();
            var recursive = new Stack<int>();

            return adjacent.Keys.Any(threadId => InnerHasDeadlocks(threadId, visited, recursive));
        }

        private bool InnerHasDeadlocks(int threadId, ISet<int> visited, Stack<int> recursive)
        {
            // Example: if 1 waits for 2 and 2 waits for 1, the search from 1 reaches 2 and then
            // reaches 1 again while 1 is still on the path.
            if (recursive.Contains(threadId))
            {
                return true;
            }

            if (visited.Contains(threadId))
            {
                return false;
            }

            visited.Add(threadId);
            recursive.Push(threadId);

            if (adjacent[threadId].Any(adj => InnerHasDeadlocks(adj, visited, recursive)))
            {
                return true;
            }

            // The thread is popped only when none of its edges led to a cycle; on a cycle the
            // search ends, so the path is left as it is.
            recursive.Pop();
            return false;
        }
    }
}
