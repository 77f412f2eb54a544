/*
 * Defines the contract between a legacy login view module and its host. Plain value structs carry
 * FAQ entries, instructions and per-host login details. The interface exposes the view, three
 * settings and a set of events, and the delegates below give each event's signature. Some events
 * return data to whoever raises them (cached hosts, default or per-host login info, instructions),
 * while the rest only pass user actions or values outward.
 */
namespace ServiceStudio.View
{
    public struct FrequentlyAskedQuestion
    {
        public string question { get; set; }
        public string answer { get; set; }
    }

    public struct LoginLegacyInstructions
    {
        public string instructions { get; set; }
        public bool hasIcon { get; set; }
        public string icon { get; set; }
    }

    /// <summary>
    /// As a struct, each value passed to Connect or returned from a lookup is a separate copy, so
    /// changing one copy leaves the caller's copy unchanged.
    /// </summary>
    public struct LoginLegacyViewInfo
    {
        public string hostname { get; set; }
        public string customName { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public bool savePassword { get; set; }
    }

    public interface ILoginLegacyViewModule
    {
        ILoginLegacyView View { get; }
        event LoginLegacyViewCancelEventHandler Cancel;
        event LoginLegacyViewCloseEventHandler Close;
        event LoginLegacyViewConnectEventHandler Connect;
        /// <summary>
        /// Raising a return-valued event with several subscribers yields only the last handler's
        /// result, so these lookups expect one handler.
        /// </summary>
        event LoginLegacyViewGetCachedHostsEventHandler GetCachedHosts;
        event LoginLegacyViewGetDefaultLoginInfoEventHandler GetDefaultLoginInfo;
        /// <summary>
        /// Looks up stored login details for the hostname given as the argument.
        /// </summary>
        event LoginLegacyViewGetLoginInfoEventHandler GetLoginInfo;
        event LoginLegacyViewGetInstructionsEventHandler GetInstructions;
        event LoginLegacyViewHeightChangedEventHandler HeightChanged;
        event LoginLegacyViewToggleEnvironmentTypeEventHandler ToggleEnvironmentType;
        event LoginLegacyViewForgotPasswordEventHandler ForgotPassword;
        event LoginLegacyViewAttemptLoginEventHandler AttemptLogin;
        event LoginLegacyViewRegisterGameScoreEventHandler RegisterGameScore;
        event LoginLegacyViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked;
        event LoginLegacyViewFrequentlyAskedQuestionsClickedEventHandler FrequentlyAskedQuestionsClicked;

        bool ShowManageEnvironments {get; set;}
        bool IsFreeEditionEnvironmentType {get; set;}
        FrequentlyAskedQuestion[] FrequentlyAskedQuestions {get; set;}
    }

    public delegate void LoginLegacyViewAttemptLoginEventHandler();

    public delegate void LoginLegacyViewCancelEventHandler();

    public delegate void LoginLegacyViewCloseEventHandler();

    /// <summary>
    /// The free-edition choice travels as its own argument beside the login details, which hold no
    /// such field.
    /// </summary>
    public delegate void LoginLegacyViewConnectEventHandler(LoginLegacyViewInfo loginInfo, bool isFreeEdition);

    public delegate void LoginLegacyViewForgotPasswordEventHandler(string email);

    /// <summary>
    /// The clicked question is sent together with the current username and hostname.
    /// </summary>
    public delegate void LoginLegacyViewFrequentlyAskedQuestionsClickedEventHandler(string question, string username, string hostname);

    public delegate LoginLegacyViewInfo[] LoginLegacyViewGetCachedHostsEventHandler();

    public delegate LoginLegacyViewInfo LoginLegacyViewGetDefaultLoginInfoEventHandler();

    public delegate LoginLegacyInstructions LoginLegacyViewGetInstructionsEventHandler();

    public delegate LoginLegacyViewInfo LoginLegacyViewGetLoginInfoEventHandler(string hostname);

    public delegate void LoginLegacyViewHeightChangedEventHandler(double height);

    public delegate void LoginLegacyViewManageEnvironmentsClickedEventHandler();

    /// <summary>
    /// The score comes with a flag telling whether the game is still running.
    /// </summary>
    public delegate void LoginLegacyViewRegisterGameScoreEventHandler(double score, bool gameRunning);

    public delegate void LoginLegacyViewToggleEnvironmentTypeEventHandler();
}
