/*
 * Lets callers require a logged-in session before server work, throwing NotLoggedInException with
 * the not-logged-in update error message otherwise.
 */
namespace ServiceStudio.ServerCommunications
{
    public static class ServerCommunicationsProviderExtensions
    {
        public static void MustBeLoggedIn(this IServerCommunicationsProvider serverCommProvider)
        {
            // A null provider counts as not logged in, so callers need no separate null check.
            if (serverCommProvider is null || serverCommProvider.IsLoggedIn == false)
            {
                throw new ServiceStudio.ServerCommunications.Exceptions.NotLoggedInException(Resources.UpdateErrorNotLoggedIn);
            }
        }
    }
}
