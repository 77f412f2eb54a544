using BridaNia.Communication.Identity.Login;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation.Oml;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Presenter.Debugger
{
    /// <summary>
    /// This class holds extension methods related to the debugger feature.
    /// These extensions are intended to be used widely, and they do not
    /// extend other extension classes. 
    /// </summary>
    public static class DebuggerExtensions
    {
        /// <summary>
        /// A thread counts as concurrent only when it carries a user name that differs from the
        /// logged-in user's. An empty name counts as the current user's.
        /// </summary>
        public static bool IsFromConcurrentUser(this ExtendedThreadData thread)
        {
            return !thread.OwnerThreadData.UserName.IsEmpty() &&
                   thread.OwnerThreadData.UserName != ((ILoginInfoBase)thread.Aggregator.ServerCommunicationsProvider.LoginInfo).UserName;
        }

        public static bool IsClientSideThread(this ExtendedThreadData thread)
        {
            // some scenarios call this method when the thread element is null (fix for #19645)
            return thread != null && thread.OwnerThreadData.IsClientSideThread;
        }

        /// <summary>
        /// True when any flag of the tested target is in the allowed set. None has no flags, so it
        /// would always give false, and it is asserted against.
        /// </summary>
        public static bool IsSetIn(this DebugSessionTarget targetToTest, DebugSessionTarget allowedTargets)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(targetToTest != DebugSessionTarget.None);
            return (targetToTest & allowedTargets) != 0;
        }

        public static bool IsClientSide(this Breakpoint breakpoint, IAggregatorPresenter aggregator)
        {
            // Gives false when the breakpoint's object cannot be resolved.
            return breakpoint.TryGetObject(aggregator)?.IsInsideClientSide ?? false;
        }

        /// <summary>
        /// Tries to locate, among the opened eSpaces, the <see cref="ESpace"/> whose key matches
        /// the <see cref="Breakpoint.ESpaceKey"/> of the given breakpoint.
        /// </summary>
        /// <returns>
        /// The <see cref="ESpace"/> that holds the given breakpoint or <c>null</c> if the given breakpoint is
        /// not valid
        /// </returns>
        public static ESpace? TryGetESpace(this Breakpoint breakpoint, IAggregatorPresenter aggregator)
        {
            if (breakpoint == null)
                return null;

            return aggregator.OpenedESpaces.FirstOrDefault(espace => espace.Key == breakpoint.ESpaceKey);
        }

        /// <summary>
        /// Tries to find the <see cref="AbstractObject"/> that holds the given breakpoint.
        /// A static breakpoint is resolved through its compound key. Otherwise the object with the
        /// breakpoint's <see cref="Breakpoint.ObjectKey"/> is looked up under the breakpoint's context
        /// object and, failing that, under the <see cref="ESpace"/> that the breakpoint belongs to.
        /// </summary>
        /// <returns>
        /// The <see cref="AbstractObject"/> that holds this breakpoint, or <c>null</c> if the breakpoint
        /// is not valid.
        /// </returns>
        public static AbstractObject? TryGetObject(this Breakpoint breakpoint, IAggregatorPresenter aggregator)
        {
            // A null breakpoint or an eSpace that is not open gives null before any key lookup.
            var espace = breakpoint.TryGetESpace(aggregator);
            if (espace == null)
                return null;

            // A compound key takes priority. Its result is returned even when null, with no
            // fallback to the ObjectKey search.
            if (!breakpoint.CompoundKeyString.IsEmpty())
            {
                // static breakpoint
                return CompoundKeyResolver.TryGetObject(
                    global::BridaNia.MetaModel.CompoundKeys.CompoundKey.Parse(breakpoint.CompoundKeyString!),
                    espace);
            }

            if (breakpoint.Context != null)
            {
                // The context breakpoint is resolved by the same rules. If that fails or nothing
                // under it matches, the search widens to the whole eSpace.
                var contextObject = breakpoint.Context.TryGetObject(aggregator);
                if (contextObject != null)
                {
                    var found = contextObject.SelfOrFirstChildOrDefault(o => o.Key == breakpoint.ObjectKey);
                    if (found != null)
                        return found;
                }
            }

            return espace.SelfOrFirstChildOrDefault(o => o.Key == breakpoint.ObjectKey);
        }

        public static Hash? DebuggerHash(this Breakpoint breakpoint)
        {
            // A null breakpoint gives null. Otherwise the result is the hash parsed from
            // DebuggerHashStr.
            if (breakpoint == null)
                return null;

            return OmlAttrParser.GetHash(breakpoint.DebuggerHashStr);
        }
    }
}
