/*
 * Presents a styles editor module as IStylesEditorView by forwarding its ten events and the
 * refresh call to Component. On top of that, the adapter keeps its own state: an owner id and the
 * handlers of OwnerChanged, which fires whenever the id is set to a different value. ReloadView
 * hands Component back to the base class's Reload.
 */
namespace ServiceStudio.WebViewImplementation
{
    using System;
    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;
    using ReactViewControl;

    internal class StylesEditorViewAdapter : ViewAdapter<IStylesEditorViewModuleReact>, ServiceStudio.View.IStylesEditorView
    {
        /// <summary>
        /// Backing delegate for OwnerChanged. It is held on the adapter, not on Component, so each
        /// adapter has its own subscribers.
        /// </summary>
        private OwnerChangedEventHandler ownerChanged;
        /// <summary>
        /// Current owner id; changing it through OwnerUniqueId raises OwnerChanged.
        /// </summary>
        private Guid ownerUniqueId;

        public StylesEditorViewAdapter(StylesEditorView view) : base(view) { }

        public StylesEditorViewAdapter(IStylesEditorViewModuleReact module, string viewName = null) : base(module, viewName) { }

        public ServiceStudio.View.IStylesEditorView View
        {
            get
            {
                return this;
            }
        }

        #region IStylesEditorViewModule

        public event StylesEditorViewFocusChangedEventHandler FocusChanged
        {
            // Each subscription is added to Component's event; the adapter keeps no copy.
            add { Component.FocusChanged += value; }
            remove { Component.FocusChanged -= value; }
        }
        public event StylesEditorViewGetStylesInfoEventHandler GetStylesInfo
        {
            add { Component.GetStylesInfo += value; }
            remove { Component.GetStylesInfo -= value; }
        }
        public event StylesEditorViewPromoteToClassEventHandler PromoteToClass
        {
            add { Component.PromoteToClass += value; }
            remove { Component.PromoteToClass -= value; }
        }
        public event StylesEditorViewRawStylesChangedEventHandler RawStylesChanged
        {
            add { Component.RawStylesChanged += value; }
            remove { Component.RawStylesChanged -= value; }
        }
        public event StylesEditorViewOpenStyleSheetEventHandler OpenStyleSheet
        {
            add { Component.OpenStyleSheet += value; }
            remove { Component.OpenStyleSheet -= value; }
        }
        public event StylesEditorViewAlignmentChangedEventHandler AlignmentChanged
        {
            add { Component.AlignmentChanged += value; }
            remove { Component.AlignmentChanged -= value; }
        }
        public event StylesEditorViewStyleClassesChangedEventHandler StyleClassesChanged
        {
            add { Component.StyleClassesChanged += value; }
            remove { Component.StyleClassesChanged -= value; }
        }
        public event StylesEditorViewOpenStyleSheetForRuleEventHandler OpenStyleSheetForRule
        {
            add { Component.OpenStyleSheetForRule += value; }
            remove { Component.OpenStyleSheetForRule -= value; }
        }
        public event StylesEditorViewLayoutPropertyFocusChangedEventHandler LayoutPropertyFocusChanged
        {
            add { Component.LayoutPropertyFocusChanged += value; }
            remove { Component.LayoutPropertyFocusChanged -= value; }
        }
        public event StylesEditorViewStylesChangedEventHandler StylesChanged
        {
            add { Component.StylesChanged += value; }
            remove { Component.StylesChanged -= value; }
        }


        public void RefreshStylesInfo()
        {
            Component.RefreshStylesInfo();
        }
        #endregion

        /// <summary>
        /// Uses explicit accessors so handlers go to the private ownerChanged field.
        /// </summary>
        public event OwnerChangedEventHandler OwnerChanged
        {
            add { ownerChanged += value; }
            remove { ownerChanged -= value; }
        }

        public void ReloadView()
        {
            // Component is cast to IViewModule because Reload takes that type; the module contract
            // it wraps extends ReactViewControl.IViewModule.
            Reload((IViewModule)Component);
        }

        public Guid OwnerUniqueId
        {
            get
            {
                return ownerUniqueId;
            }
            set
            {
                // Assigning the current value again does nothing, so OwnerChanged fires only on
                // real changes.
                if (ownerUniqueId != value)
                {
                    // The old id is saved before it is overwritten so handlers receive both. For
                    // ids A then B, handlers get (A, B), with the field already holding B.
                    var previousOwnerUniqueId = ownerUniqueId;
                    ownerUniqueId = value;
                    ownerChanged?.Invoke(previousOwnerUniqueId, ownerUniqueId);
                }
            }
        }

        /// <summary>
        /// Reports the base ViewName for the explicit IWebView member.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
