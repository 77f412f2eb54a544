/*
 * Collects model objects to highlight with a stars animation, then plays it on the first presenter
 * able to show each. ShowStars does nothing during playback or unit tests; otherwise it resolves
 * unloaded targets to their replacement, drops nulls and duplicates, keeps at most seven, clears
 * the collected set, and starts a background task that walks the targets with a 600 ms pause after
 * each.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public class AnimationsService : IAnimationsService
    {
        /// <summary>
        /// A set, so adding the same object twice keeps a single entry.
        /// </summary>
        private HashSet<AbstractObject> _starsAnimationTargets;
        private const int MAX_ANIMATIONS = 7;
        private const int ANIMATION_DELAY = 600;

        public AnimationsService()
        {
            _starsAnimationTargets = new HashSet<AbstractObject>();
        }

        public void ClearStarsAnimationTargets()
        {
            _starsAnimationTargets.Clear();
        }

        public void AddStarsAnimationTarget(AbstractObject target)
        {
            _starsAnimationTargets.Add(target);
        }

        public void ShowStars(IEnumerable<IPresenterWithAnimation> presenters)
        {
            if(Runtime.Instance.Playbacker.IsRunning || Runtime.Instance.RunningUnitTests)
            {
                return;
            }

            // Distinct runs after replacement so that targets resolving to the same object animate
            // once; Take caps the result at MAX_ANIMATIONS.
            var animationTargetsArray = _starsAnimationTargets.Select(target => target.IsLoaded ? target : target.TryGetReplacement())
                                                              .Where(target => target is not null)
                                                              .Distinct()
                                                              .Take(MAX_ANIMATIONS)
                                                              .ToArray();

            // Cleared before the empty checks, so pending targets are consumed even when no
            // presenter is given.
            ClearStarsAnimationTargets();
            if(animationTargetsArray.IsEmpty())
            {
                return;
            }

            var animatablePresenters = presenters.ToArray();
            if(!animatablePresenters.Any())
            {
                return;
            }

            TaskRunnerProvider.Instance.Run(ShowStars);

            async Task ShowStars()
            {
                foreach(var target in animationTargetsArray)
                {
                    bool foundControllerForAnimation = false;
                    // Presenters are tried in order until one reports that it started the
                    // animation; the rest are skipped for that target.
                    foreach(var presenter in animatablePresenters)
                    {
                        foundControllerForAnimation = false;
                        // IsLoaded is checked again inside the task because time passes between
                        // targets; an unloaded target is skipped on every presenter.
                        if(target.IsLoaded)
                        {
                            foundControllerForAnimation = presenter.StartStarsAnimation(target);
                        }
                        if(foundControllerForAnimation)
                        {
                            break;
                        }
                    }
                    // The pause follows every target, including ones no presenter animated.
                    await Task.Delay(ANIMATION_DELAY);
                }
            }
        }
    }
}
