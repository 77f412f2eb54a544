/*
 * A request carrying only an email address, which is null until it is assigned.
 */
namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    public class EnvironmentHostnameRequest
    {
        private string emailAddress;
        
        public string EmailAddress
        {
            get
            {
                return emailAddress;
            }
            set
            {
                emailAddress = value;
            }
        }
    }
}
