/*
 * Views a context's two presenters as aggregators, giving null for a presenter that is not one. It
 * also runs an action over the union of both aggregators' opened eSpaces.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public static class PresenterContextExtensions
    {          
        public static IBaseAggregatorPresenter SourceAggregator(this PresenterContext presenterContext)
        {
            return presenterContext.SourceTopLevelPresenter as IBaseAggregatorPresenter;
        }

        public static IBaseAggregatorPresenter TargetAggregator(this PresenterContext presenterContext)
        {
            return presenterContext.TargetTopLevelPresenter as IBaseAggregatorPresenter;
        }

        private static IEnumerable<ESpace> GetESpaces(this PresenterContext presenterContext)
        {
            // A HashSet ensures an eSpace opened in both aggregators is visited once. A missing
            // aggregator contributes an empty array, and HashSet gives no defined visiting order.
            var result = new HashSet<ESpace>();

            result.AddRange(presenterContext.SourceAggregator()?.OpenedESpaces ?? new ESpace[0]);
            result.AddRange(presenterContext.TargetAggregator()?.OpenedESpaces ?? new ESpace[0]);

            return result;
        }


        public static void ApplyToLoadedESpaces(this PresenterContext presenterContext, System.Action<ESpace> action)
        {
            presenterContext.GetESpaces().Apply(action);
        }
    }
}
