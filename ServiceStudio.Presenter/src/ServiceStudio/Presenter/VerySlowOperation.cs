/*
 * Holds the description of a long-running operation. This covers its id and title, an optional
 * cancellable pre-operation, the main operation, callbacks around its lifecycle, and flags on
 * cancellation and nested operations. Every property has a private setter and is assigned only in
 * the constructor, so an instance does not change after creation.
 */
using System;
using System.Threading;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public class VerySlowOperation
    {
        /// <summary>
        /// Through MustBeFalse, it checks that at least one of cancellablePreOperation and
        /// operation is given. Every other argument may stay at its default of null or false.
        /// </summary>
        public VerySlowOperation(
            VerySlowOperationId id,
            string title,
            CancellablePreOperationDelegate cancellablePreOperation = null,
            bool canReturnImmediatelyIfCancelled = false,
            Action afterPreOperationCancelled = null,
            Action operation = null,
            Action beforeOperationStarted = null,
            Action afterOperationSucceeds = null,
            Action afterOperationEnded = null,
            bool canBundleNestedOperations = false,
            bool canCancelNestedOperations = false
            )
        {
            (cancellablePreOperation == null && operation == null).MustBeFalse();
            Title = title;
            Id = id;
            CancellablePreOperation = cancellablePreOperation;
            CanReturnImmediatelyIfCancelled = canReturnImmediatelyIfCancelled;
            AfterPreOperationCancelled = afterPreOperationCancelled;
            Operation = operation;
            BeforeOperationStarted = beforeOperationStarted;
            AfterOperationSucceeds = afterOperationSucceeds;
            AfterOperationEnded = afterOperationEnded;
            CanBundleNestedOperations = canBundleNestedOperations;
            CanCancelNestedOperations = canCancelNestedOperations;
        }

        /// <summary>
        /// The pre-operation receives a cancellation token and a callback that takes a status
        /// string.
        /// </summary>
        public delegate void    CancellablePreOperationDelegate(CancellationToken token, Action<string> setStatusMessage);

        /// <summary>
        /// Private setters: this and each property below are fixed once the constructor finishes.
        /// </summary>
        public VerySlowOperationId      Id { get; private set; }
        public string                   Title { get; private set; }

        public CancellablePreOperationDelegate  CancellablePreOperation { get; private set; }
        public bool                             CanReturnImmediatelyIfCancelled { get; private set; }
        public Action                           AfterPreOperationCancelled { get; private set; }
        public Action                           Operation { get; private set; }
        public Action                           BeforeOperationStarted { get; private set; }
        public Action                           AfterOperationSucceeds { get; private set; }
        public Action                           AfterOperationEnded { get; private set; }

        /// <summary>
        /// Both nested-operation flags default to false when the caller omits them.
        /// </summary>
        public bool                             CanBundleNestedOperations { get; private set; }
        public bool                             CanCancelNestedOperations { get; private set; }
    }
}
