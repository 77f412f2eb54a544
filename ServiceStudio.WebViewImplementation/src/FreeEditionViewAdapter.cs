/*
 * Presents a free-edition view module through the IFreeEditionView contract. It can be built from
 * a FreeEditionView control or from a module plus an optional view name. Every event, property and
 * OnInvitationResponse forwards to the base class's Component, so the adapter keeps no state of
 * its own.
 */
using System;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    class FreeEditionViewAdapter : ViewAdapter<IFreeEditionViewModuleReact>, IFreeEditionView
    {
        public FreeEditionViewAdapter(FreeEditionView view)
            : base(view)
        {
        }

        /// <summary>
        /// viewName defaults to null; FreeEditionViewModule.GetViewAdapter passes an empty string
        /// instead.
        /// </summary>
        public FreeEditionViewAdapter(IFreeEditionViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so View and the adapter are the same object.
        /// </summary>
        public IFreeEditionView View
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Handlers are attached to and removed from Component, so removal only works with the same
        /// delegate that was added.
        /// </summary>
        public event FreeEditionViewLinkClickedEventHandler LinkClicked
        {
            add { Component.LinkClicked += value; }
            remove { Component.LinkClicked -= value; }
        }
        public event FreeEditionViewInviteButtonClickedEventHandler InviteButtonClicked
        {
            add { Component.InviteButtonClicked += value; }
            remove { Component.InviteButtonClicked -= value; }
        }
        public event FreeEditionViewCloseDialogEventHandler CloseDialog
        {
            add { Component.CloseDialog += value; }
            remove { Component.CloseDialog -= value; }
        }

        /// <summary>
        /// Both accessors go through Component, so a value set here is the one the underlying view
        /// reads.
        /// </summary>
        public bool InviteFromServiceStudio
        {
            get
            {
                return Component.InviteFromServiceStudio;
            }
            set
            {
                Component.InviteFromServiceStudio = value;
            }
        }

        public FreeEditionScenario FreeEditionScenario
        {
            get
            {
                return Component.FreeEditionScenario;
            }
            set
            {
                Component.FreeEditionScenario = value;
            }
        }

        public void OnInvitationResponse(System.Boolean success, System.String? errorMessage)
        {
            Component.OnInvitationResponse(success, errorMessage);
        }
        
        /// <summary>
        /// Explicit implementation that maps IWebView.ViewName onto the base ViewName.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; } }
    }
}
