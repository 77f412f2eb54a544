/*
 * Connects a free-edition dialog's script module to .NET. Two settings live as plain properties
 * and are packaged by name in PropertiesValues. OnInvitationResponse sends a result out through
 * the execution engine. The three incoming calls reach the nested Properties object, which raises
 * the matching public event if anyone subscribed. View lazily wraps the module in one cached
 * FreeEditionViewAdapter.
 */
using System;
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IFreeEditionViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IFreeEditionViewModule
    {
    }

    public class FreeEditionViewModule : ViewModuleContainer, IFreeEditionViewModuleReact
    {
        private IFreeEditionView view;
        public virtual IFreeEditionView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        /// <summary>
        /// Only the first call's view name is used; later calls return the cached adapter whatever
        /// name they pass.
        /// </summary>
        internal IFreeEditionView GetViewAdapter(string viewName)
        {
            return view ?? (view = new FreeEditionViewAdapter(this, viewName));
        }

        public event FreeEditionViewLinkClickedEventHandler LinkClicked;
        public event FreeEditionViewInviteButtonClickedEventHandler InviteButtonClicked;
        public event FreeEditionViewCloseDialogEventHandler CloseDialog;
        /// <summary>
        /// Setting these only stores the value here; PropertiesValues is where they are read.
        /// </summary>
        public bool InviteFromServiceStudio { get; set; }
        public FreeEditionScenario FreeEditionScenario { get; set; }


        /// <summary>
        /// Sends success first and errorMessage second as positional arguments. errorMessage is
        /// forwarded as given, including null from the view or adapter.
        /// </summary>
        public void OnInvitationResponse(System.Boolean success, System.String errorMessage)
        {
            this.ExecutionEngine.ExecuteMethod(this, "onInvitationResponse", success, errorMessage);
        }
        

        protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/FreeEdition.view.js"; } }
        protected override string NativeObjectName { get { return "FreeEdition"; } }
        protected override string ModuleName { get { return "FreeEdition.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                // Camel-case names of the incoming calls, matching the Properties methods; a new
                // event needs an entry here too.
                return new string[] {
                    "linkClicked",
                    "inviteButtonClicked",
                    "closeDialog",
                };
            }
        }

        /// <summary>
        /// Builds a new array on each read from the current values. For example, after
        /// InviteFromServiceStudio = true it yields the key inviteFromServiceStudio with value
        /// true, alongside freeEditionScenario with the enum value last set.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new KeyValuePair<string, object>[] {
                    new KeyValuePair<string, object>("inviteFromServiceStudio", InviteFromServiceStudio),
                    new KeyValuePair<string, object>("freeEditionScenario", FreeEditionScenario),
                };
            }
        }

        internal interface IProperties
        {
            void LinkClicked();
            void InviteButtonClicked(System.String emails);
            void CloseDialog();
        }

        /// <summary>
        /// Relays incoming calls to the owner's events, doing nothing when no handler is attached.
        /// </summary>
        private class Properties : IProperties
        {
            protected FreeEditionViewModule Owner { get; }

            public Properties(FreeEditionViewModule owner)
            {
                this.Owner = owner;
            }



            public void LinkClicked()
            {
                if (Owner.LinkClicked != null)
                    Owner.LinkClicked();
            }

            /// <summary>
            /// The emails argument is one string passed through unchanged; it is not parsed here.
            /// </summary>
            public void InviteButtonClicked(System.String emails)
            {
                if (Owner.InviteButtonClicked != null)
                    Owner.InviteButtonClicked(emails);
            }

            public void CloseDialog()
            {
                if (Owner.CloseDialog != null)
                    Owner.CloseDialog();
            }
        }
    }

}
