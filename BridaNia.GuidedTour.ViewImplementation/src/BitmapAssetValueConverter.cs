using System;
using System.Globalization;
using System.Reflection;
using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace BridaNia.GuidedTour.ViewImplementation
{
    namespace Utils
    {
        public class BitmapAssetValueConverter : IValueConverter
        {
            public static BitmapAssetValueConverter Instance = new BitmapAssetValueConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // A null value gives a null image rather than an exception.
                if (value == null)
                {
                    return null;
                }
            
                string rawUri = value as string;

                if (rawUri != null && targetType.IsAssignableFrom(typeof(Bitmap)))
                {
                    Uri uri;

                    // Allow for assembly overrides
                    if (rawUri.StartsWith("avares://"))
                    {
                        uri = new Uri(rawUri);
                    }
                    else
                    {
                        string assemblyName = Assembly.GetEntryAssembly().GetName().Name;
                        uri = new Uri($"avares://{assemblyName}" + rawUri);
                    }

                    var loader = AvaloniaLocator.Current.GetService<IAssetLoader>();
                    return new Bitmap(loader.Open(uri));
                }

                // Non-string values, and target types that cannot hold a Bitmap, end here.
                throw new NotSupportedException();
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => throw new NotSupportedException();

        }
    }

}
