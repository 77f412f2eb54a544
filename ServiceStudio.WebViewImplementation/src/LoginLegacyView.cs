/*
 * Connects a login screen run by a script module to .NET code. LoginLegacyViewModule holds the
 * real state: fourteen C# events and three settable values. CreateNativeObject hands the base
 * container a nested Properties object, and each Properties method raises the matching module
 * event; the four query calls return the handler's answer. LoginLegacyView keeps no event or
 * property state of its own and forwards every add, remove, get and set to its module.
 * LoginLegacyViewAdapter forwards the same members to its Component. PropertiesValues reads the
 * three values whenever it is asked, so later writes show up on the next read.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The control passes a new LoginLegacyViewModule to the base constructor and re-exposes that
    /// module's members, so code holding the control subscribes directly on the module.
    /// </summary>
    public class LoginLegacyView : ExtendedReactView, ILoginLegacyViewModule
    {
        ILoginLegacyView view;
        /// <summary>
        /// Built on the first read and then reused, so repeated reads return the same adapter
        /// wrapping this control.
        /// </summary>
        public ILoginLegacyView View
        {
            get { return view ?? (view = new LoginLegacyViewAdapter(this)); }
        }
        public LoginLegacyView() : base(new LoginLegacyViewModule())
        {
        }

        /// <summary>
        /// Hides the base property with the concrete type; the cast succeeds as long as
        /// base.MainModule returns the module given in the constructor.
        /// </summary>
        protected new LoginLegacyViewModule MainModule
        {
            get { return (LoginLegacyViewModule)base.MainModule; }
        }

        /// <summary>
        /// These custom accessors keep no delegate here: handlers are stored on the module's field
        /// event. Removing a handler through this control therefore removes it from the module, and
        /// the module's Properties object sees it when the event is raised. Every event below
        /// follows the same pattern.
        /// </summary>
        public event LoginLegacyViewCancelEventHandler Cancel
        {
            add { MainModule.Cancel += value; }
            remove { MainModule.Cancel -= value; }
        }
        public event LoginLegacyViewCloseEventHandler Close
        {
            add { MainModule.Close += value; }
            remove { MainModule.Close -= value; }
        }
        public event LoginLegacyViewConnectEventHandler Connect
        {
            add { MainModule.Connect += value; }
            remove { MainModule.Connect -= value; }
        }
        public event LoginLegacyViewGetCachedHostsEventHandler GetCachedHosts
        {
            add { MainModule.GetCachedHosts += value; }
            remove { MainModule.GetCachedHosts -= value; }
        }
        public event LoginLegacyViewGetDefaultLoginInfoEventHandler GetDefaultLoginInfo
        {
            add { MainModule.GetDefaultLoginInfo += value; }
            remove { MainModule.GetDefaultLoginInfo -= value; }
        }
        public event LoginLegacyViewGetLoginInfoEventHandler GetLoginInfo
        {
            add { MainModule.GetLoginInfo += value; }
            remove { MainModule.GetLoginInfo -= value; }
        }
        public event LoginLegacyViewGetInstructionsEventHandler GetInstructions
        {
            add { MainModule.GetInstructions += value; }
            remove { MainModule.GetInstructions -= value; }
        }
        public event LoginLegacyViewHeightChangedEventHandler HeightChanged
        {
            add { MainModule.HeightChanged += value; }
            remove { MainModule.HeightChanged -= value; }
        }
        public event LoginLegacyViewToggleEnvironmentTypeEventHandler ToggleEnvironmentType
        {
            add { MainModule.ToggleEnvironmentType += value; }
            remove { MainModule.ToggleEnvironmentType -= value; }
        }
        public event LoginLegacyViewForgotPasswordEventHandler ForgotPassword
        {
            add { MainModule.ForgotPassword += value; }
            remove { MainModule.ForgotPassword -= value; }
        }
        public event LoginLegacyViewAttemptLoginEventHandler AttemptLogin
        {
            add { MainModule.AttemptLogin += value; }
            remove { MainModule.AttemptLogin -= value; }
        }
        public event LoginLegacyViewRegisterGameScoreEventHandler RegisterGameScore
        {
            add { MainModule.RegisterGameScore += value; }
            remove { MainModule.RegisterGameScore -= value; }
        }
        public event LoginLegacyViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked
        {
            add { MainModule.ManageEnvironmentsClicked += value; }
            remove { MainModule.ManageEnvironmentsClicked -= value; }
        }
        public event LoginLegacyViewFrequentlyAskedQuestionsClickedEventHandler FrequentlyAskedQuestionsClicked
        {
            add { MainModule.FrequentlyAskedQuestionsClicked += value; }
            remove { MainModule.FrequentlyAskedQuestionsClicked -= value; }
        }

        /// <summary>
        /// Reads and writes pass straight to the module's auto-properties; a value set here is what
        /// the module's PropertiesValues reports on its next read.
        /// </summary>
        public bool ShowManageEnvironments
        {
            get { return MainModule.ShowManageEnvironments; }
            set { MainModule.ShowManageEnvironments = value; }
        }

        public bool IsFreeEditionEnvironmentType
        {
            get { return MainModule.IsFreeEditionEnvironmentType; }
            set { MainModule.IsFreeEditionEnvironmentType = value; }
        }

        public FrequentlyAskedQuestion[] FrequentlyAskedQuestions
        {
            get { return MainModule.FrequentlyAskedQuestions; }
            set { MainModule.FrequentlyAskedQuestions = value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ILoginLegacyViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ILoginLegacyViewModule
    {
    }

    public class LoginLegacyViewModule : ViewModuleContainer, ILoginLegacyViewModuleReact
    {
        /// <summary>
        /// Per-module adapter cache, filled by GetViewAdapter.
        /// </summary>
        ILoginLegacyView view;
        public virtual ILoginLegacyView View
        {
            // Uses an empty view name; because the adapter is cached, whichever of View or
            // GetViewAdapter runs first fixes the name for every later call.
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Returns the cached adapter when one exists, so viewName matters only on the first call:
        /// GetViewAdapter("a") then GetViewAdapter("b") gives both callers the adapter named "a".
        /// </summary>
        internal ILoginLegacyView GetViewAdapter(string viewName)
        {
            return view ?? (view = new LoginLegacyViewAdapter(this, viewName));
        }
        /// <summary>
        /// Field-like events, one per entry in Events. Each is null until a handler is added, which
        /// is why every Properties method uses ?.Invoke.
        /// </summary>
        public event LoginLegacyViewCancelEventHandler Cancel;
        public event LoginLegacyViewCloseEventHandler Close;
        public event LoginLegacyViewConnectEventHandler Connect;
        public event LoginLegacyViewGetCachedHostsEventHandler GetCachedHosts;
        public event LoginLegacyViewGetDefaultLoginInfoEventHandler GetDefaultLoginInfo;
        public event LoginLegacyViewGetLoginInfoEventHandler GetLoginInfo;
        public event LoginLegacyViewGetInstructionsEventHandler GetInstructions;
        public event LoginLegacyViewHeightChangedEventHandler HeightChanged;
        public event LoginLegacyViewToggleEnvironmentTypeEventHandler ToggleEnvironmentType;
        public event LoginLegacyViewForgotPasswordEventHandler ForgotPassword;
        public event LoginLegacyViewAttemptLoginEventHandler AttemptLogin;
        public event LoginLegacyViewRegisterGameScoreEventHandler RegisterGameScore;
        public event LoginLegacyViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked;
        public event LoginLegacyViewFrequentlyAskedQuestionsClickedEventHandler FrequentlyAskedQuestionsClicked;

        /// <summary>
        /// Plain auto-properties with no change notification; setting one only changes what
        /// PropertiesValues returns later. FrequentlyAskedQuestions starts as null.
        /// </summary>
        public bool ShowManageEnvironments { get; set; }
        public bool IsFreeEditionEnvironmentType { get; set; }
        public FrequentlyAskedQuestion[] FrequentlyAskedQuestions { get; set; }

        /// <summary>
        /// These three overrides give the base container the script bundle path, the name for the
        /// native object and the module name.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/LoginLegacy.view.js";
        protected override string NativeObjectName => "LoginLegacyView";
        protected override string ModuleName => "LoginLegacy.view";
        /// <summary>
        /// Each call returns a new Properties bound to this module. Handlers live on the module, so
        /// every such instance raises the same events.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// A new array is built on each read. Each entry is the lower-camel-case form of one event
        /// on this class and one IProperties method, in the same order. An event added in C# but
        /// not named here is left out of this list.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[] { "cancel",  "close",  "connect",  "getCachedHosts",  "getDefaultLoginInfo",  "getLoginInfo",  "getInstructions",  "heightChanged",  "toggleEnvironmentType",  "forgotPassword",  "attemptLogin",  "registerGameScore",  "manageEnvironmentsClicked",  "frequentlyAskedQuestionsClicked" };
            }
        }
        /// <summary>
        /// Built fresh on every read, so it reflects current values: after ShowManageEnvironments =
        /// true, the next read yields ("showManageEnvironments", true). The keys use the same
        /// camel-case naming as Events, and FrequentlyAskedQuestions may be passed as null.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[]
        {
            new KeyValuePair<string, object>("showManageEnvironments", ShowManageEnvironments),
            new KeyValuePair<string, object>("isFreeEditionEnvironmentType", IsFreeEditionEnvironmentType),
            new KeyValuePair<string, object>("frequentlyAskedQuestions", FrequentlyAskedQuestions)
        };

        /// <summary>
        /// Turns script calls into .NET events. Each method invokes the owner's event of the same
        /// name and does nothing when no handler is attached.
        /// </summary>
        class Properties : IProperties
        {
            protected LoginLegacyViewModule Owner { get; }

            public Properties(LoginLegacyViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// With several handlers attached, a multicast invoke runs them in subscription order.
            /// An exception from one stops the rest and propagates to the caller of this method.
            /// </summary>
            public void Cancel()
            {
                Owner.Cancel?.Invoke();
            }
            public void Close()
            {
                Owner.Close?.Invoke();
            }
            public void Connect(LoginLegacyViewInfo loginInfo, bool isFreeEdition)
            {
                Owner.Connect?.Invoke(loginInfo, isFreeEdition);
            }
            /// <summary>
            /// With no handler, result is null and null is returned. With several handlers, only
            /// the last one's array comes back: handlers returning A then B yield B.
            /// </summary>
            public LoginLegacyViewInfo[] GetCachedHosts()
            {
                var result = Owner.GetCachedHosts?.Invoke();
                return result == null ? null : result;
            }
            public LoginLegacyViewInfo GetDefaultLoginInfo()
            {
                // Falls back to default(LoginLegacyViewInfo) when no handler is attached. The ??
                // also covers a handler that returns null, and as with GetCachedHosts, only the
                // last handler's value is used.
                return Owner.GetDefaultLoginInfo?.Invoke() ?? default(LoginLegacyViewInfo);
            }
            public LoginLegacyViewInfo GetLoginInfo(string hostname)
            {
                // The hostname reaches the handler unchanged; with no handler the result is
                // default(LoginLegacyViewInfo).
                return Owner.GetLoginInfo?.Invoke(hostname) ?? default(LoginLegacyViewInfo);
            }
            public LoginLegacyInstructions GetInstructions()
            {
                // Same fallback rule as GetDefaultLoginInfo, yielding
                // default(LoginLegacyInstructions) when nothing is subscribed.
                return Owner.GetInstructions?.Invoke() ?? default(LoginLegacyInstructions);
            }
            /// <summary>
            /// The height is forwarded as received, with no range check.
            /// </summary>
            public void HeightChanged(double height)
            {
                Owner.HeightChanged?.Invoke(height);
            }
            public void ToggleEnvironmentType()
            {
                Owner.ToggleEnvironmentType?.Invoke();
            }
            public void ForgotPassword(string email)
            {
                Owner.ForgotPassword?.Invoke(email);
            }
            public void AttemptLogin()
            {
                Owner.AttemptLogin?.Invoke();
            }
            /// <summary>
            /// Both values are forwarded as received; nothing here clamps or validates score.
            /// </summary>
            public void RegisterGameScore(double score, bool gameRunning)
            {
                Owner.RegisterGameScore?.Invoke(score, gameRunning);
            }
            public void ManageEnvironmentsClicked()
            {
                Owner.ManageEnvironmentsClicked?.Invoke();
            }
            /// <summary>
            /// The three strings are forwarded in the order question, username, hostname; none is
            /// checked for null.
            /// </summary>
            public void FrequentlyAskedQuestionsClicked(string question, string username, string hostname)
            {
                Owner.FrequentlyAskedQuestionsClicked?.Invoke(question, username, hostname);
            }
        }

        /// <summary>
        /// The contract Properties implements; its members mirror the module's event signatures one
        /// to one.
        /// </summary>
        internal interface IProperties
        {
            void Cancel();
            void Close();
            void Connect(LoginLegacyViewInfo loginInfo, bool isFreeEdition);
            LoginLegacyViewInfo[] GetCachedHosts();
            LoginLegacyViewInfo GetDefaultLoginInfo();
            LoginLegacyViewInfo GetLoginInfo(string hostname);
            LoginLegacyInstructions GetInstructions();
            void HeightChanged(double height);
            void ToggleEnvironmentType();
            void ForgotPassword(string email);
            void AttemptLogin();
            void RegisterGameScore(double score, bool gameRunning);
            void ManageEnvironmentsClicked();
            void FrequentlyAskedQuestionsClicked(string question, string username, string hostname);
        }
    }
 
    /// <summary>
    /// Adds nothing to DialogConfiguration; its parameterless constructor does no work.
    /// </summary>
    class LoginLegacyViewDialogConfiguration : DialogConfiguration
    {
        public LoginLegacyViewDialogConfiguration()
        {
        }
    }
    
    /// <summary>
    /// Presents a module or control as ILoginLegacyView. Every member casts Component to
    /// ILoginLegacyViewModule on each access and forwards to it, so the adapter holds no event or
    /// property values itself.
    /// </summary>
    class LoginLegacyViewAdapter : ViewAdapter<ILoginLegacyViewModuleReact>, ILoginLegacyView
    {
        /// <summary>
        /// Used by LoginLegacyView.View, which passes the control itself.
        /// </summary>
        public LoginLegacyViewAdapter(LoginLegacyView view) : base(view)
        {
        }

        /// <summary>
        /// Used by LoginLegacyViewModule.GetViewAdapter. viewName defaults to null here, but the
        /// module's View passes an empty string.
        /// </summary>
        public LoginLegacyViewAdapter(ILoginLegacyViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so chained View reads stay on the same object.
        /// </summary>
        public ILoginLegacyView View
        {
            get { return this; }
        }

        /// <summary>
        /// Component is cast on every add and remove. If it does not implement
        /// ILoginLegacyViewModule, the cast throws InvalidCastException at that moment rather than
        /// at construction.
        /// </summary>
        public event LoginLegacyViewCancelEventHandler Cancel
        {
            add { ((ILoginLegacyViewModule)Component).Cancel += value; }
            remove { ((ILoginLegacyViewModule)Component).Cancel -= value; }
        }
        public event LoginLegacyViewCloseEventHandler Close
        {
            add { ((ILoginLegacyViewModule)Component).Close += value; }
            remove { ((ILoginLegacyViewModule)Component).Close -= value; }
        }
        public event LoginLegacyViewConnectEventHandler Connect
        {
            add { ((ILoginLegacyViewModule)Component).Connect += value; }
            remove { ((ILoginLegacyViewModule)Component).Connect -= value; }
        }
        public event LoginLegacyViewGetCachedHostsEventHandler GetCachedHosts
        {
            add { ((ILoginLegacyViewModule)Component).GetCachedHosts += value; }
            remove { ((ILoginLegacyViewModule)Component).GetCachedHosts -= value; }
        }
        public event LoginLegacyViewGetDefaultLoginInfoEventHandler GetDefaultLoginInfo
        {
            add { ((ILoginLegacyViewModule)Component).GetDefaultLoginInfo += value; }
            remove { ((ILoginLegacyViewModule)Component).GetDefaultLoginInfo -= value; }
        }
        public event LoginLegacyViewGetLoginInfoEventHandler GetLoginInfo
        {
            add { ((ILoginLegacyViewModule)Component).GetLoginInfo += value; }
            remove { ((ILoginLegacyViewModule)Component).GetLoginInfo -= value; }
        }
        public event LoginLegacyViewGetInstructionsEventHandler GetInstructions
        {
            add { ((ILoginLegacyViewModule)Component).GetInstructions += value; }
            remove { ((ILoginLegacyViewModule)Component).GetInstructions -= value; }
        }
        public event LoginLegacyViewHeightChangedEventHandler HeightChanged
        {
            add { ((ILoginLegacyViewModule)Component).HeightChanged += value; }
            remove { ((ILoginLegacyViewModule)Component).HeightChanged -= value; }
        }
        public event LoginLegacyViewToggleEnvironmentTypeEventHandler ToggleEnvironmentType
        {
            add { ((ILoginLegacyViewModule)Component).ToggleEnvironmentType += value; }
            remove { ((ILoginLegacyViewModule)Component).ToggleEnvironmentType -= value; }
        }
        public event LoginLegacyViewForgotPasswordEventHandler ForgotPassword
        {
            add { ((ILoginLegacyViewModule)Component).ForgotPassword += value; }
            remove { ((ILoginLegacyViewModule)Component).ForgotPassword -= value; }
        }
        public event LoginLegacyViewAttemptLoginEventHandler AttemptLogin
        {
            add { ((ILoginLegacyViewModule)Component).AttemptLogin += value; }
            remove { ((ILoginLegacyViewModule)Component).AttemptLogin -= value; }
        }
        public event LoginLegacyViewRegisterGameScoreEventHandler RegisterGameScore
        {
            add { ((ILoginLegacyViewModule)Component).RegisterGameScore += value; }
            remove { ((ILoginLegacyViewModule)Component).RegisterGameScore -= value; }
        }
        public event LoginLegacyViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked
        {
            add { ((ILoginLegacyViewModule)Component).ManageEnvironmentsClicked += value; }
            remove { ((ILoginLegacyViewModule)Component).ManageEnvironmentsClicked -= value; }
        }
        public event LoginLegacyViewFrequentlyAskedQuestionsClickedEventHandler FrequentlyAskedQuestionsClicked
        {
            add { ((ILoginLegacyViewModule)Component).FrequentlyAskedQuestionsClicked += value; }
            remove { ((ILoginLegacyViewModule)Component).FrequentlyAskedQuestionsClicked -= value; }
        }

        /// <summary>
        /// Get and set go to Component each time with nothing cached, so a value written elsewhere
        /// on the same Component is seen here at once.
        /// </summary>
        public bool ShowManageEnvironments
        {
            get { return ((ILoginLegacyViewModule)Component).ShowManageEnvironments; }
            set
            {
                ((ILoginLegacyViewModule)Component).ShowManageEnvironments = value;
            }
        }
        public bool IsFreeEditionEnvironmentType
        {
            get { return ((ILoginLegacyViewModule)Component).IsFreeEditionEnvironmentType; }
            set
            {
                ((ILoginLegacyViewModule)Component).IsFreeEditionEnvironmentType = value;
            }
        }
        public FrequentlyAskedQuestion[] FrequentlyAskedQuestions
        {
            get { return ((ILoginLegacyViewModule)Component).FrequentlyAskedQuestions; }
            set
            {
                ((ILoginLegacyViewModule)Component).FrequentlyAskedQuestions = value;
            }
        }

        /// <summary>
        /// Explicit implementation returning the ViewName member that this class inherits, since it
        /// declares none itself. Callers reach it only through an IWebView reference.
        /// </summary>
        string IWebView.ViewName
        {
            get { return ViewName; }
        }
    }
}
