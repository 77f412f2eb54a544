namespace ServiceStudio.Presenter
{
    #region Using Directives

    using System;
    using ServiceStudio.Common;
    using ServiceStudio.View;

    #endregion

    /// <summary>
    /// Singleton provider for long operations; the static entry point bypasses it when no full view
    /// is running.
    /// </summary>
    public abstract class AbstractSlowOperationProvider
    {
        #region Singleton

        static AbstractSlowOperationProvider _instance;

        static Func<AbstractSlowOperationProvider> _savedconstructorD;

        /// <summary>
        /// Builds the instance from the pending factory once, under the type lock; null if nothing
        /// was registered.
        /// </summary>
        public static AbstractSlowOperationProvider Instance
        {
            get
            {
                lock(typeof(AbstractSlowOperationProvider))
                {
                    if(_savedconstructorD != null)
                    {
                        _instance = _savedconstructorD();
                        _savedconstructorD = null;
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Only records the factory; the instance is built on the next read of Instance.
        /// </summary>
        public static void SetInstance(Func<AbstractSlowOperationProvider> constructor)
        {
            lock(typeof(AbstractSlowOperationProvider))
            {
                _savedconstructorD = constructor;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Method that should be used to perform a slow operation after the timeout has elapsed. Useful for non-startup slow operations which only need to appear to be slow if the execution takes some considerable time.
        /// </summary>
        public static bool DoVerySlowOperation(ITopLevelPresenter topLevelPresenter, VerySlowOperation operation, ExecutionBehavior behavior = null)
        {
            // if not in service studio avoid this logic
            if(topLevelPresenter != null && ViewImplementationProvider.HasStarted && !(topLevelPresenter is Commands.IMockAggregatorPresenter)) {
                // The provider is used only with a real presenter, a started view and a non-mock
                // presenter; otherwise the operation runs inline.
                return Instance.InnerDoVerySlowOperation(topLevelPresenter, operation, behavior);
            }

            // Inline path: the pre-operation receives a default argument and a callback that
            // ignores its input, so it cannot show progress or cancel anything.
            operation.CancellablePreOperation?
                .Invoke(default, nm => { });
            // Runs on the calling thread with no timeout; an exception reaches the caller instead
            // of yielding false.
            operation.Operation?.Invoke();
            // The inline path always reports success, whatever the operations did.
            return true;
        }

        /// <summary>
        /// Method that should be used to perform a slow operation after the timeout has elapsed. Useful for non-startup slow operations which only need to appear to be slow if the execution takes some considerable time.
        /// </summary>
        protected abstract bool InnerDoVerySlowOperation(ITopLevelPresenter topLevelPresenter, VerySlowOperation operation, ExecutionBehavior behavior = null);
        #endregion
    }
}
