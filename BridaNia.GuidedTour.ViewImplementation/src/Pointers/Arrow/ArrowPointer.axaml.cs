/*
 * A Panel that draws an arrow image and positions it for PointerWindow. The ArrowOrientation
 * property holds a full avares image path: its setter turns a name such as Up into the matching
 * ArrowUp.png path. PointerSetup sets that name from the requested orientation before returning
 * the window position.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using BridaNia.GuidedTour.ViewImplementation.Utils;

namespace BridaNia.GuidedTour.ViewImplementation.Pointers.Arrow
{
    public class ArrowPointer : Panel, IGuidedTourPointer
    {
        /// <summary>
        /// The default value is already a built path, the Left arrow image.
        /// </summary>
        public static readonly StyledProperty<string> ArrowOrientationProperty =
            AvaloniaProperty.Register<ArrowPointer, string>(
                nameof(ArrowOrientation), GetArrowImageResourcePath(nameof(PointerWindow.PointerOrientation.Left)));

        public ArrowPointer()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        private static string GetArrowImageResourcePath(string arrowOrientation)
        {
           return "avares://BridaNia.GuidedTour.ViewImplementation/Assets/LightTheme/Arrow"
                   + arrowOrientation 
                   + ".png"; 
        }
        public string ArrowOrientation
        {
            get => GetValue(ArrowOrientationProperty);
            // The setter stores the built path, not the given value, so the getter returns the
            // path.
            set => SetValue(ArrowOrientationProperty, GetArrowImageResourcePath(value));
        }

        public PixelPoint PointerSetup(int x, int y, PointerWindow.OffsetKind offset = PointerWindow.OffsetKind.None, PointerWindow.PointerOrientation pointerOrientation = PointerWindow.PointerOrientation.None)
        {
            // Orientation picks the image, so None is rejected before anything changes.
            if (pointerOrientation == PointerWindow.PointerOrientation.None)
            {
                throw new InvalidEnumArgumentException($"The ArrowPointer should have a Orientation set. Current orientation: {pointerOrientation}");
            }
        
            // Changes the image of the ArrowPointer according its orientation 
            ArrowOrientation = pointerOrientation.ToString();
            // With offsetValue at zero, every branch returns the same point as given.
            var offsetValue = 0;
            switch (offset)
            {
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
