/*
 * Base for tour actions that holds a presenter and an optional session, and sends the public
 * Execute through an overridable InnerExecute, which succeeds by default.
 */
using BridaNia.GuidedTour.Framework.Model;

namespace BridaNia.GuidedTour.Framework.Actions
{
    public abstract class AbstractGuidedTourAction<Presenter, Session> : IGuidedTourAction
    {
        protected Presenter TopLevelPresenter { get; }
        protected Session GuidedTourSession { get; }

        /// <summary>
        /// The session may be omitted, leaving default(Session), which is null when Session is a
        /// reference type.
        /// </summary>
        protected AbstractGuidedTourAction(Presenter topLevelPresenter, Session guidedTourSession = default(Session))
        {
            TopLevelPresenter = topLevelPresenter;
            GuidedTourSession = guidedTourSession;
        }

        public virtual object ActionParameters { get; set; }

        public bool Execute()
        {
            return InnerExecute();
        }

        /// <summary>
        /// Subclasses override this step; Execute itself cannot be overridden, so it stays the
        /// single entry point.
        /// </summary>
        protected virtual bool InnerExecute()
        {
            return true;
        }
    }
}
