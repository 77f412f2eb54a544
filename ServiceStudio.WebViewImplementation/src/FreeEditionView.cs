/*
 * Gives hosts a free-edition view control built on ExtendedReactView around a
 * FreeEditionViewModule created in the constructor. Its events, two properties and
 * OnInvitationResponse hold no state of their own. Each forwards to that module, and View lazily
 * wraps this control in one cached FreeEditionViewAdapter.
 */
using System;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class FreeEditionView : ExtendedReactView, IFreeEditionViewModule
    {

        /// <summary>
        /// Adapter created on the first read of View and reused afterwards.
        /// </summary>
        private IFreeEditionView view;
        public IFreeEditionView View
        {
            get
            {
                return view ?? (view = new FreeEditionViewAdapter(this));
            }
        }

        public FreeEditionView()
        : base(new FreeEditionViewModule())
        {
        }

        /// <summary>
        /// Hides the base property with a typed version; the cast relies on the
        /// FreeEditionViewModule passed in the constructor.
        /// </summary>
        protected new FreeEditionViewModule MainModule { get { return (FreeEditionViewModule)base.MainModule; } }

        /// <summary>
        /// Subscriptions go straight onto the module's event, so the delegate added here is the one
        /// the module raises, and removal needs that same delegate.
        /// </summary>
        public event FreeEditionViewLinkClickedEventHandler LinkClicked
        {
            add { MainModule.LinkClicked += value; }
            remove { MainModule.LinkClicked -= value; } }
            public event FreeEditionViewInviteButtonClickedEventHandler InviteButtonClicked
            {
                add
                {
                    MainModule.InviteButtonClicked += value;
                }
                remove
                {
                    MainModule.InviteButtonClicked -= value;
                }
            }
            public event FreeEditionViewCloseDialogEventHandler CloseDialog
            {
                add
                {
                    MainModule.CloseDialog += value;
                }
                remove
                {
                    MainModule.CloseDialog -= value;
                }
            }

            /// <summary>
            /// Reads and writes the module's auto-property directly; this control keeps no copy.
            /// </summary>
            public bool InviteFromServiceStudio
            {
                get
                {
                    return MainModule.InviteFromServiceStudio;
                }
                set
                {
                    MainModule.InviteFromServiceStudio = value;
                }
            }

            public FreeEditionScenario FreeEditionScenario
            {
                get
                {
                    return MainModule.FreeEditionScenario;
                }
                set
                {
                    MainModule.FreeEditionScenario = value;
                }
            }

            /// <summary>
            /// Forwards to the module, which sends both values on as positional method arguments.
            /// </summary>
            public void OnInvitationResponse(System.Boolean success, System.String? errorMessage)
            {
                MainModule.OnInvitationResponse(success, errorMessage);
            }
            
        }
    }
