/*
 * Holds a community login reply: the user's details and an array of environment hosts. Both stay
 * null until assigned, so readers must check them before use.
 */
namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    public class CommunityLoginResponse
    {
        private UserDetails details;
        private EnvironmentHost[] infrastructures;
        
        public UserDetails Details
        {
            get
            {
                return details;
            }
            set
            {
                details = value;
            }
        }
        
        public EnvironmentHost[] Infrastructures
        {
            get
            {
                return infrastructures;
            }
            set
            {
                infrastructures = value;
            }
        }
    }
}
