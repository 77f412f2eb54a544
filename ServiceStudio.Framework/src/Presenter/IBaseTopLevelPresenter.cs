using ServiceStudio.Commands;
using ServiceStudio.Common.Observability;
using BridaNia.Communication.Identity.Exceptions;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Top of the presenter tree; owns the server connection and login prompts.
    /// </summary>
    public interface IBaseTopLevelPresenter : ICommandTarget, IBasePresenter, ICustomTelemetryProvider {

        /// <summary>
        /// Returns true when the login succeeds.
        /// </summary>
        bool ShowLoginDialog();

        /// <summary>
        /// True when running without a user, where prompts cannot be shown.
        /// </summary>
        bool IsUnattended { get; }

        ServerCommunications.IServerCommunicationsProvider ServerCommunicationsProvider { get; }

        /// <summary>
        /// Allow consumers to run a specific action without dispatching a command complete
        /// </summary>
        void DisableCommandCompleteIn(System.Action action);
        /// <summary>
        /// Shows an identity service failure to the user.
        /// </summary>
        void ShowIdentityError(IdentityServiceException e);
    }
}
