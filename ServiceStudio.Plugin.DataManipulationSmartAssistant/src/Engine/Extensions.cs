/*
 * Converts pieces of a remote service reply into model types. OrEmptyIfNull lets callers loop over
 * optional reply arrays without null checks. The two ToModel methods map reply join types and sort
 * directions onto model enums one case at a time, and throw for any value that has no case.
 */
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine
{
    internal static class Extensions
    {
        /// <summary>
        /// Returns a new empty array for null, so callers can enumerate without checking.
        /// </summary>
        internal static T[] OrEmptyIfNull<T>(this T[] arr)
        {
            // A null array gets a fresh empty array on each call; a non-null array is returned as
            // the same instance.
            return arr == null ? new T[] { } : arr;
        }

        internal static JoinType ToModel(this RemoteEngine.Reply.JoinType joinType)
        {
            switch (joinType)
            {
                // Values are matched by case rather than cast, so the two enums need not share
                // numeric values.
                case RemoteEngine.Reply.JoinType.Full:
                    return JoinType.Full;
                case RemoteEngine.Reply.JoinType.Inner:
                    return JoinType.Inner;
                case RemoteEngine.Reply.JoinType.Left:
                    return JoinType.Left;
                case RemoteEngine.Reply.JoinType.Right:
                    return JoinType.Right;
                default:
                    // A reply value with no case here fails loudly rather than picking a wrong
                    // join type.
                    throw new System.InvalidOperationException("Missing case in switch: " + joinType);
            }
        }

        internal static Sort ToModel(this RemoteEngine.Reply.OrderByDirection direction)
        {
            switch (direction)
            {
                case RemoteEngine.Reply.OrderByDirection.Asc:
                    return Sort.Ascending;
                case RemoteEngine.Reply.OrderByDirection.Desc:
                    return Sort.Descending;
                default:
                    // Any value outside Asc and Desc, such as one cast from an undefined number,
                    // ends here instead of getting a default direction.
                    throw new System.InvalidOperationException("Missing case in switch: " + direction);
            }
        }
    }
}
