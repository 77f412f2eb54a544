namespace ServiceStudio.WPFExtensions
{
    using SA = System.Windows.Controls;
    using SW = System.Windows;
    using SI = System.Windows.Input;
    using System.Collections.Specialized;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// This class allows us to have the overflow grid of the toolbar displayed inline.
    /// Solution found for the problem here: http://stackoverflow.com/questions/9394650/how-to-customize-toolbar-control-in-wpf-to-overflow-all-buttons-to-popup-by-defa
    /// </summary>
    public class CustomToolBar : ToolBar
    {

        #region fields

        private ToolBarPanel toolBarPanel;
        private ToolBarOverflowPanel toolBarOverflowPanel;

        #endregion 

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain a Grid named "OverflowGrid" whose first child is the
            // overflow ToggleButton; otherwise the casts here and below throw.
            SA.Grid overflowGrid = (SA.Grid)this.Template.FindName("OverflowGrid", this);

            ToggleButton overflowButton = (ToggleButton)overflowGrid.Children[0];
            // Unsubscribing first keeps the handler attached once even when the template is
            // applied more than once.
            overflowButton.IsEnabledChanged -= OnToggleButtonIsEnabledChanged;
            overflowButton.IsEnabledChanged += OnToggleButtonIsEnabledChanged;
            overflowButton.Background = null;
            // Sets the initial visibility to match IsEnabled, since the handler only runs on later
            // changes.
            if (overflowButton.IsEnabled)
            {
                overflowButton.Visibility = SW.Visibility.Visible;
            }
            else
            {
                overflowButton.Visibility = SW.Visibility.Collapsed;
            }


            // These may be null when the template lacks the named parts; OnItemsChanged checks for
            // that before relaying out.
            toolBarPanel = this.GetTemplateChild("PART_ToolBarPanel") as ToolBarPanel;
            toolBarOverflowPanel = this.GetTemplateChild("PART_ToolBarOverflowPanel") as ToolBarOverflowPanel;
        }

        #endregion 

        #region  Events

        /// <summary>
        /// Collapses the overflow button while it is disabled, so it takes no space when nothing
        /// overflows.
        /// </summary>
        private void OnToggleButtonIsEnabledChanged(object sender, SW.DependencyPropertyChangedEventArgs e)
        {
            var overflowButton = (ToggleButton)sender;
            if ((bool)e.NewValue)
            {
                overflowButton.Visibility = SW.Visibility.Visible;
            }
            else
            {
                overflowButton.Visibility = SW.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This event is raised when the Items property changes.
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // Reset Action is called when Items are cleared and if ItemsSource is set
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Re-layout toolbar panel if it is available
                if (this.toolBarPanel != null && this.toolBarOverflowPanel != null)
                {
                    // Only a Reset triggers the relayout; adds and removes rely on normal toolbar
                    // layout.
                    UpdateToolBarLayout();
                }
            }
        }

        #endregion 

        #region Methods

        /// <summary>
        /// Schedules toolbar panels to update their layout on next InvalidateMeasure.
        /// </summary>
        private void UpdateToolBarLayout()
        {
            // By registering to LayoutUpdated, we can change the controls in the bar, 
            // and rest assure that InvalidateMeasure will be called on the panels
            // in the right order so the toolbar appearance is refreshed as expected

            // Once LayoutUpdated event is triggered, invalidate measure on the overflow panel
            // and unsubscribe from the event.
            this.toolBarPanel.LayoutUpdated += UpdateOverflowPanel;
        }

        /// <summary>
        /// Runs once after the main panel's next layout pass, so the overflow panel measures
        /// against the panel's new contents, then detaches itself so later layouts don't invalidate
        /// it again.
        /// </summary>
        public void UpdateOverflowPanel(object sender, System.EventArgs args)
        {
            this.toolBarOverflowPanel.InvalidateMeasure();
            this.toolBarPanel.LayoutUpdated -= this.UpdateOverflowPanel;
        }

        #endregion
    }
}
