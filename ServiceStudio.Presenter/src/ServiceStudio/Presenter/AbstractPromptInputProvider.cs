/*
 * Holds one process-wide provider for synchronously asking the user for a text value. A factory
 * registered with SetInstance is run on the next read of Instance and then discarded, so the same
 * object is returned until another factory is set. PromptInput is abstract, and the concrete class
 * decides how the prompt is shown.
 */
namespace ServiceStudio.Presenter
{
    #region Using Directives

    using System;
    using ServiceStudio.Common;
    using BridaNia.RuntimeCommon;
    #endregion

    /// <summary>
    /// Synchronous prompt input provider.
    /// </summary>
    public abstract class AbstractPromptInputProvider
    {
        private static AbstractPromptInputProvider _instance;
        private static Func<AbstractPromptInputProvider>
            _savedconstructorD;

        public static AbstractPromptInputProvider Instance
        {
            get
            {
                // Running the factory under the lock keeps concurrent first reads from building
                // two providers; without a prior SetInstance, Instance returns null.
                lock(typeof(AbstractPromptInputProvider))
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

        public static void SetInstance(Func<AbstractPromptInputProvider> constructor)
        {
            lock(typeof(AbstractPromptInputProvider))
            {
                // Nothing is built here, and a null constructor leaves the existing instance in
                // place.
                _savedconstructorD = constructor;
            }
        }
        #region Public Methods

        /// <summary>
        /// Prompts an input value.
        /// </summary>
        /// <param name="topLevelPresenter">The host window of a top level presenter.</param>
        /// <returns>The prompted input.</returns>
        public abstract string PromptInput( String title, String prompt, String defaultValue, ITopLevelPresenter topLevelPresenter, Action helpButtonClickHandler = null, Action customButtonClickHandler = null, string customButtonLabel = null );

        #endregion
    }
}
