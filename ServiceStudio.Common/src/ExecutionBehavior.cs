/*
 * Immutable options record set through object initializers, where a null property means the value
 * was not given.
 */
using System;

namespace ServiceStudio.Common {
    public record ExecutionBehavior {
        public bool? PausesParentExecution { get; init; }
        public bool? FlushPendingOperations { get; init; }
        public TimeSpan? DisplayDelay { get; init; }
    }
}
