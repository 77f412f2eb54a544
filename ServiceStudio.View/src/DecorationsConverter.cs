/*
 * Translates a Decoration flag set into the array of ViewDecoration values that the view uses.
 * Each Decoration member is tested with HasFlag in a fixed order, and the matching ViewDecoration
 * is appended for every hit. The output order therefore follows the order of the checks, not the
 * bit values. Any set bit that none of the tested members covers is dropped.
 */
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.View
{
    public static class DecorationsConverter
    {
        /// <summary>
        /// Example: Breakpoint | Conflict gives [Breakpoint, Conflict]. When no tested flag is
        /// present, the result is an empty array, not null.
        /// </summary>
        public static ViewDecoration[] ToView(this Decoration decoration)
        {
            // A List is used because the number of matches is unknown until every flag has been
            // checked; it is copied to an array on return.
            var result = new List<ViewDecoration>();

            // HasFlag is true only when every bit of the tested member is set in decoration. A
            // member whose value combines other members' bits matches alongside them, and a member
            // equal to zero matches any input.
            if (decoration.HasFlag(Decoration.Breakpoint))
            {
                result.Add(ViewDecoration.Breakpoint);
            }

            if (decoration.HasFlag(Decoration.DisabledBreakpoint))
            {
                result.Add(ViewDecoration.DisabledBreakpoint);
            }

            if (decoration.HasFlag(Decoration.ActiveThreadSuspendedHere))
            {
                result.Add(ViewDecoration.ActiveThreadSuspendedHere);
            }

            if (decoration.HasFlag(Decoration.NonActiveThreadSuspendedHere))
            {
                result.Add(ViewDecoration.NonActiveThreadSuspendedHere);
            }

            if (decoration.HasFlag(Decoration.Created))
            {
                result.Add(ViewDecoration.Created);
            }

            if (decoration.HasFlag(Decoration.Deleted))
            {
                result.Add(ViewDecoration.Deleted);
            }

            if (decoration.HasFlag(Decoration.Updated))
            {
                result.Add(ViewDecoration.Updated);
            }

            if (decoration.HasFlag(Decoration.WillBeMergedWithDifferentActions))
            {
                result.Add(ViewDecoration.WillBeMergedWithDifferentActions);
            }

            if (decoration.HasFlag(Decoration.ModifiedReference))
            {
                result.Add(ViewDecoration.ModifiedReference);
            }

            if (decoration.HasFlag(Decoration.IncompatibleReference))
            {
                result.Add(ViewDecoration.IncompatibleReference);
            }

            if (decoration.HasFlag(Decoration.MissingReference))
            {
                result.Add(ViewDecoration.MissingReference);
            }

            if (decoration.HasFlag(Decoration.UnloadableReference))
            {
                result.Add(ViewDecoration.UnloadableReference);
            }

            if (decoration.HasFlag(Decoration.UnavailableReference))
            {
                result.Add(ViewDecoration.UnavailableReference);
            }

            if (decoration.HasFlag(Decoration.WillBeRefreshed))
            {
                result.Add(ViewDecoration.WillBeRefreshed);
            }

            if (decoration.HasFlag(Decoration.AssignedLeft))
            {
                result.Add(ViewDecoration.AssignedLeft);
            }

            if (decoration.HasFlag(Decoration.AssignedRight))
            {
                result.Add(ViewDecoration.AssignedRight);
            }

            // AssignedBoth gets its own test, so whether it shows up together with AssignedLeft
            // and AssignedRight depends only on how the Decoration members' bits overlap.
            if (decoration.HasFlag(Decoration.AssignedBoth))
            {
                result.Add(ViewDecoration.AssignedBoth);
            }

            if (decoration.HasFlag(Decoration.RequiresLicense))
            {
                result.Add(ViewDecoration.RequiresLicense);
            }

            if (decoration.HasFlag(Decoration.Record))
            {
                result.Add(ViewDecoration.Record);
            }

            if (decoration.HasFlag(Decoration.Function))
            {
                result.Add(ViewDecoration.Function);
            }

            if (decoration.HasFlag(Decoration.Conflict))
            {
                result.Add(ViewDecoration.Conflict);
            }

            if (decoration.HasFlag(Decoration.DifferentRuntimeReference))
            {
                result.Add(ViewDecoration.DifferentRuntimeReference);
            }

            if (decoration.HasFlag(Decoration.ClientAssignedRight))
            {
                result.Add(ViewDecoration.ClientAssignedRight);
            }

            if (decoration.HasFlag(Decoration.Highlighted))
            {
                result.Add(ViewDecoration.Highlighted);
            }

            // Returns a new array on each call, so callers may keep or change it without affecting
            // later results.
            return result.ToArray();
        }
    }
}
