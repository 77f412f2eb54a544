/*
 * A Panel that draws the coach mark circles, with inner and outer sizes as styled properties
 * defaulting to 16 and 24. PointerSetup moves the given point by half the outer size in the chosen
 * direction and ignores orientation.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace BridaNia.GuidedTour.ViewImplementation.Pointers.CoachMark
{
    public class CoachMarkPointer : Panel, IGuidedTourPointer
    {
        public static readonly StyledProperty<int> InnerCircleSizeProperty =
            AvaloniaProperty.Register<CoachMarkPointer, int>(nameof(InnerCircleSize), 16);

        public static readonly StyledProperty<int> OuterCircleSizeProperty =
            AvaloniaProperty.Register<CoachMarkPointer, int>(nameof(OuterCircleSize), 24);

        public CoachMarkPointer()
        {
            InitializeComponent();
        }

        public int InnerCircleSize
        {
            get => GetValue(InnerCircleSizeProperty);
            set => SetValue(InnerCircleSizeProperty, value);
        }

        public int OuterCircleSize
        {
            get => GetValue(OuterCircleSizeProperty);
            set => SetValue(OuterCircleSizeProperty, value);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public PixelPoint PointerSetup(int x, int y, PointerWindow.OffsetKind offset, PointerWindow.PointerOrientation pointerOrientation = PointerWindow.PointerOrientation.None)
        {
            // This is integer division: the default 24 gives 12, and 25 would also give 12.
            var offsetValue = OuterCircleSize / 2; 
            switch (offset)
            {
                // With the default size, XPositive turns (100, 50) into (112, 50); None or any
                // unlisted kind returns the point unchanged.
                case PointerWindow.OffsetKind.XPositive:
                    return new PixelPoint(x + offsetValue, y);
                case PointerWindow.OffsetKind.XNegative:
                    return new PixelPoint(x  - offsetValue, y);
                case PointerWindow.OffsetKind.YPositive:
                    return new PixelPoint(x, y +  offsetValue);
                case PointerWindow.OffsetKind.YNegative:
                    return new PixelPoint(x, y - offsetValue);
                default:
                    return new PixelPoint(x, y);
            }
        }
    }
}
