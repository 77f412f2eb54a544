/*
 * Tracks the left pane in three states: Hidden is held only in this presenter, while Collapsed
 * versus Expanded lives in the shared Settings.ToolbarExpanded flag. Every state change goes
 * through the private LeftPaneVisibility setter, which updates that storage, refreshes the view
 * and raises LeftPaneStateChanged. The view reads state and toggles it through the events wired in
 * the constructor. An external change to ToolbarExpanded is picked up through a settings handler
 * that Dispose removes.
 */
using ServiceStudio.View;
using ServiceStudio.UserSettings;
using System;
using System.Linq.Expressions;

namespace ServiceStudio.Presenter
{
    public sealed class LeftPanePresenter : AbstractPresenter, ILeftPanePresenter
    {
        ILeftPaneView ILeftPanePresenter.View => m_View;
        private readonly ILeftPaneView m_View;
        private bool m_LeftPaneCollapsed;

        public event Action<LeftPaneState> LeftPaneStateChanged;
        private readonly INotificationHandler m_NotificationHandler;

        private LeftPaneState LeftPaneVisibility
        {
            // Hidden takes priority, so while the pane is hidden the settings flag is ignored.
            get
            {
                if (m_LeftPaneCollapsed)
                {
                    return LeftPaneState.Hidden;
                }

                if (!Settings.Instance.ToolbarExpanded)
                {
                    return LeftPaneState.Collapsed;
                }

                return LeftPaneState.Expanded;
            }
            set
            {
                bool hideLeftPane = value == LeftPaneState.Hidden;

                m_LeftPaneCollapsed = hideLeftPane;

                // Hiding leaves ToolbarExpanded untouched, so the stored expanded or collapsed
                // preference survives while the pane is hidden.
                if (!m_LeftPaneCollapsed)
                {
                    Settings.Instance.ToolbarExpanded = value == LeftPaneState.Expanded;
                }

                m_View.RefreshLeftPaneState();

                // Raises the value recomputed by the getter rather than the value passed in.
                LeftPaneStateChanged?.Invoke(LeftPaneVisibility);
            }
        }

        LeftPaneState ILeftPanePresenter.LeftPaneVisibility { get => LeftPaneVisibility; set => LeftPaneVisibility = value; }

        public LeftPanePresenter(string id, IPresenter parentPresenter, ILeftPaneView view) : base(id, parentPresenter, MergeContext.None, view)
        {
           m_View = view;
           view.LeftPaneCollapsedToggled += View_LeftPaneCollapsedToggled;
           view.GetLeftPaneState += View_GetLeftPaneState;
           Expression<Func<Settings, bool>> expr = (o) => o.ToolbarExpanded;
           m_NotificationHandler = Settings.Instance.AddOnPropertyChanged(expr, NotifySettingsChanged);

           view.Load();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removes the handler from the Settings singleton so later ToolbarExpanded changes no
            // longer reach this disposed presenter.
            Settings.Instance.RemoveOnPropertyChanged(m_NotificationHandler);
        }

        private void NotifySettingsChanged()
        {
            // Keeps the pane hidden if it already is; otherwise maps the changed flag to Expanded
            // or Collapsed.
            if (m_LeftPaneCollapsed)
            {
                LeftPaneVisibility = LeftPaneState.Hidden;
            }
            else
            {
                LeftPaneVisibility = Settings.Instance.ToolbarExpanded ? LeftPaneState.Expanded : LeftPaneState.Collapsed;
            }
        }

        private void View_LeftPaneCollapsedToggled()
        {
            // Collapsed goes to Expanded; both Expanded and Hidden go to Collapsed, so toggling a
            // hidden pane shows it collapsed.
            if (LeftPaneVisibility == LeftPaneState.Collapsed)
            {
                LeftPaneVisibility = LeftPaneState.Expanded;
            }
            else
            {
                LeftPaneVisibility = LeftPaneState.Collapsed;
            }
        }
        
        private LeftPaneState View_GetLeftPaneState()
        {
            return LeftPaneVisibility;
        }
    }
}
