using System;

namespace ServiceStudio.Common.TaskRunner {
    /// <summary>
    /// Holds the task runner of the process (set at start by the IDE); null until SetInstance is called.
    /// </summary>
    public static class TaskRunnerProvider {
        private static readonly object Locker = new object();
        private static ITaskRunner instance;
        private static Func<ITaskRunner> constructor;

        /// <summary>
        /// Runs the pending constructor once, on the first read after SetInstance, and keeps its result.
        /// </summary>
        public static ITaskRunner Instance {
            get {
                lock (Locker) {
                    if (constructor != null) {
                        instance = constructor();
                        constructor = null;
                    }
                    return instance;
                }
            }
        }

        public static void SetInstance(Func<ITaskRunner> ctor) {
            lock (Locker) {
                constructor = ctor;
            }
        }
    }
}
