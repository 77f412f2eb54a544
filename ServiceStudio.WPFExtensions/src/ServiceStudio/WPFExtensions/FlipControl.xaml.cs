namespace ServiceStudio.WPFExtensions
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using BridaNia.RuntimeCommon;

    public partial class FlipControl : UserControl
    {
        private readonly Storyboard frontToBackStoryboard;
        private readonly Storyboard backToFrontStoryboard;
        private bool showingFront = true;
        private System.Action onStoryboardCompleted;

        public FlipControl()
        {
            this.InitializeComponent();

            // Both storyboards come from the XAML resources and target the named rotation, so a
            // renamed key or element fails here at construction.
            this.frontToBackStoryboard = (Storyboard)this.Resources["frontToBackStoryboard"].AndCheckNotNull();
            this.backToFrontStoryboard = (Storyboard)this.Resources["backToFrontStoryboard"].AndCheckNotNull();

            // Note: Storyboards limitation - it can be used many times, but only for one element and its properties 
            this.frontToBackStoryboard.Completed += this.OnStoryboardCompleted;
            this.backToFrontStoryboard.Completed += this.OnStoryboardCompleted;
        }

        public void SetFrontContent(UIElement element)
        {
            this.frontHost.Child = element;
        }

        public void SetBackContent(UIElement element)
        {
            this.backHost.Child = element;
        }

        public bool ShoingFront {
            get { return this.showingFront; }
        }

        /// <summary>
        /// Only the latest callback is kept; calling Flip again before completion replaces the
        /// earlier one, which is then never invoked.
        /// </summary>
        public void Flip(System.Action onStoryboardCompleted)
        {
            this.onStoryboardCompleted = onStoryboardCompleted;

            // Each call starts the storyboard for the current side and then records the
            // opposite side as showing.
            if (this.showingFront) {
                this.frontToBackStoryboard.Begin();
            }
            else {
                this.backToFrontStoryboard.Begin();
            }
            this.showingFront = !this.showingFront;
        }

        private void OnStoryboardCompleted(object sender, System.EventArgs e)
        {
            // forwarding the event to the caller (on trigger)
            if (this.onStoryboardCompleted != null) {
                this.onStoryboardCompleted();
                // Cleared after the call so a later completion without a new Flip does not fire
                // the old callback again.
                this.onStoryboardCompleted = null;
            }
        }
    }
}
