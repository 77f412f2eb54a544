/*
 * Exposes support-mode operations on IModelServices as extension methods, each forwarding to an
 * internal command service, so callers can use the feature without seeing the internal interface.
 */
using BridaNia.Model;

namespace BridaNia.Model.Internal {
    public static class CommandServicesExtensions {
        
        public static void EnableSupportMode(this IModelServices modelServices, string password) {
            modelServices.GetInternalServices().EnableSupportMode(password);
        }

        public static bool SupportModeIsEnabled(this IModelServices modelServices) {
            return modelServices.GetInternalServices().SupportModeIsEnabled();
        }

        public static string GetSupportModeCode(this IModelServices modelServices) {
            return modelServices.GetInternalServices().GetSupportModeCode();
        }

        /// <summary>
        /// The cast requires the argument to be a concrete ModelServices; any other IModelServices
        /// implementation throws InvalidCastException here.
        /// </summary>
        private static IInternalCommandServices GetInternalServices(this IModelServices modelServices) {
            return ((ModelServices)modelServices).GetService<IInternalCommandServices>();
        }
    }

    internal interface IInternalCommandServices : IService {
        void EnableSupportMode(string password);
        bool SupportModeIsEnabled();
        string GetSupportModeCode();
    }
}
