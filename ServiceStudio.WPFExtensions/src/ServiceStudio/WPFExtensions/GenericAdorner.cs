/*
 * Hosts any element as the single visual child of an adorner, so that a UIElement can be overlaid
 * on another element through its adorner layer.
 */
namespace ServiceStudio.WPFExtensions
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;


    public sealed class GenericAdorner<TOverlay> : Adorner where TOverlay : UIElement
    {
        public readonly TOverlay Root;

        public GenericAdorner(UIElement elementToAdorn, TOverlay root) : base(elementToAdorn)
        {
            this.Root = root;
            // Registering the root as a visual child, together with the count and GetVisualChild
            // overrides, lets it render and be arranged.
            this.AddVisualChild(root);
        }

        protected override int VisualChildrenCount {
            get { return 1; }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The overlay is placed at the adorner's origin at its own desired size, whatever
            // finalSize is.
            this.Root.Arrange(new Rect(new Point(0, 0), this.Root.DesiredSize)); // Do not use AdornedElement methods for ArrangeRect because of floating point approximation errors  
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index == 0) {
                return this.Root;
            }
            return base.GetVisualChild(index);
        }
    }
}
