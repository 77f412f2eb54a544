using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Verify.Extensions
{
    public static partial class ForEachAndMaxRecordsMismatch
    {
        //returns all foreach's that the widget is in using it.
        public static IEnumerable<AbstractObject> GetAllForEachsWidgetIsIn(IWidget widget, bool sourceRecordListWasSet)
        {
            // When the source list was set, every ForEach under the widget's owner is checked,
            // whatever it iterates.
            if (sourceRecordListWasSet)
            {
                foreach (ForEach forEach in widget.Owner.AsAbstractObject.GetAllChildrenOfType<ForEach>())
                    yield return forEach;
            }
            else if (widget.SourceRecordList != null && widget.SourceRecordList is ParsedExpression)
            {
                // The loops are found through the object the source expression points to directly;
                // if it points to nothing, nothing is yielded.
                AbstractObject queryFromExpression = AbstractExpression.GetDirectReferenceObj(widget.SourceRecordList.RootExpressionElement);
                if (queryFromExpression != null)
                {
                    // Loops come back in their Order, so the first mismatch found is the one of
                    // the earliest loop.
                    IEnumerable<ServiceStudio.Model.Nodes.ForEach> foreachs =
                        (from expr in queryFromExpression.ReferersOfType<ParsedExpression>()
                         where expr.GetParent() != null && expr.GetParent().AsAbstractObject != null && expr.GetParent().AsAbstractObject is ForEach
                         select new { parsedExpression = expr, forEach = ((ForEach)expr.GetParent().AsAbstractObject as ForEach) }
                        ).OrderBy(t => t.forEach.Order)
                         .Select(t => t.forEach);

                    // A query that is the direct source is yielded before the loops that read it,
                    // so it is checked first.
                    if (queryFromExpression is AbstractQuery)
                        yield return queryFromExpression;
                    foreach (AbstractObject _foreach in foreachs)
                        yield return _foreach;
                }
            }
        }

        /// <summary>
        /// Same ordering as the widget overload, but starting from the expression itself and never
        /// yielding a query.
        /// </summary>
        public static IEnumerable<AbstractObject> GetAllForEachsWidgetIsIn(ParsedExpression query)
        {
            IEnumerable<ForEach> foreachs =
                (from expr in query.ReferersOfType<ParsedExpression>()
                 where expr.GetParent() != null && expr.GetParent().AsAbstractObject != null && expr.GetParent().AsAbstractObject is ForEach
                 select new { parsedExpression = expr, forEach = ((ForEach)expr.GetParent().AsAbstractObject as ForEach) }
                ).OrderBy(t => t.forEach.Order)
                 .Select(t => t.forEach);

            foreach (ForEach _foreach in foreachs)
                yield return _foreach;
        }

        // Checks if there is a mismatch between the number of records the user asked for in the widget (GetMaxRecords) and the number of records
        // available in the parameters or the locals of the ForEach (GetAvailableRecords). If there is a mismatch the widget can no longer detect that it has run out of records to fetch.
        private static bool WidgetHasMaxRecordMismatch(AbstractObject _foreach, long maxRecords, long availableRecords)
        {
            // Record list providers never count as a mismatch, and neither does an invalid record
            // count on either side; only two valid, unequal counts do.
            return !(_foreach is IRecordListProvider) && maxRecords != Utils.Expression.INVALID_RECORD && availableRecords != Utils.Expression.INVALID_RECORD && maxRecords != availableRecords;
        }

        public static bool VerifyWidgetForEachMaxRecordsMismatch(IWidget widget, bool sourceRecordListIsSet)
        {
            bool mismatchFound = false;
            foreach (AbstractObject _foreach in ForEachAndMaxRecordsMismatch.GetAllForEachsWidgetIsIn(widget, sourceRecordListIsSet))
            {
                // maxRecords needs to look at the value from the current interface (GetMaxRecords can be overlaped if user defined it)
                long maxRecords = widget.GetMaxRecords(desiredBlock: widget.Owner.GetStructureCode(),
                                                       layoutKind: widget.Owner.LayoutKind);

                // available records needs to continue looking at the original value already filled in the FE (GetMaxRecords can be overlaped if user defined it)
                long availableRecords = widget.GetMaxRecords();
                // Both counts come from the widget and do not change between loops; only the kind
                // of loop varies.
                if (WidgetHasMaxRecordMismatch(_foreach, maxRecords, availableRecords))
                {
                    mismatchFound = true;
                    // One mismatch is enough, so the remaining loops are not evaluated.
                    break;
                }
            }
            return mismatchFound;
        }
    }
}
