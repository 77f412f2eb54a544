/*
 * A Styles collection that fills itself from its paired XAML when constructed.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace BridaNia.GuidedTour.ViewImplementation
{
    public class GuidedTourStylesResources : Styles
    {
        public GuidedTourStylesResources()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
