/*
 * Collects target objects for a stars animation, lets them be cleared, and shows the stars over
 * presenters that support animation.
 */
using System.Collections.Generic;

using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public interface IAnimationsService
    {
        void ClearStarsAnimationTargets();
        void AddStarsAnimationTarget(AbstractObject target);
        void ShowStars(IEnumerable<IPresenterWithAnimation> presenters);
    }
}
