/*
 * Predicates over MergeContext. IsMerge holds for every value other than None, so both
 * LocalPresenter and ForeignPresenter count as merges.
 */
using System;

namespace ServiceStudio.Presenter
{
    public static class MergeContextExtensions
    {
        public static Boolean IsLocalPresenter(this MergeContext ctx)
        {
            return ctx == MergeContext.LocalPresenter;
        }

        public static Boolean IsForeignPresenter(this MergeContext ctx)
        {
            return ctx == MergeContext.ForeignPresenter;
        }

        public static bool IsNone(this MergeContext ctx)
        {
            return ctx == MergeContext.None;
        }

        public static bool IsMerge(this MergeContext ctx)
        {
            return ctx != MergeContext.None;
        }
    }
}
