/*
 * Static helpers that turn hex colour strings into RGB triples and derive brightness, lightness
 * and contrast values from them. Every public method goes through HexToRGB, so null and any length
 * other than three or six digits all behave as black.
 */
using System.Globalization;

namespace ServiceStudio.Presenter
{
    public static class ColorHelper
    {
        /// <summary>
        /// Converts an hexadecimal value to its RGB equivalent.
        /// </summary>
        public static int[] HexToRGB(string hex)
        {
            // strips out the #
            hex = hex?.Replace("#", "");

            // handles shorthand hex values #ccc not #cccccc
            if (hex?.Length == 3)
            {
                // Each shorthand digit is doubled, so "ccc" reads as "cc", "cc", "cc" and gives
                // [204, 204, 204]. A non-hex character makes int.Parse throw a FormatException.
                var r = int.Parse(hex[0] + "" + hex[0], NumberStyles.AllowHexSpecifier);
                var g = int.Parse(hex[1] + "" + hex[1], NumberStyles.AllowHexSpecifier);
                var b = int.Parse(hex[2] + "" + hex[2], NumberStyles.AllowHexSpecifier);
                return new int[] { r, g, b };
            }

            // Six digits are read in pairs, so "ff8000" gives [255, 128, 0]. Every '#' was removed
            // above, not only a leading one.
            if (hex?.Length == 6)
            {
                var r = int.Parse(hex.Substring(0, 2), NumberStyles.AllowHexSpecifier);
                var g = int.Parse(hex.Substring(2, 2), NumberStyles.AllowHexSpecifier);
                var b = int.Parse(hex.Substring(4, 2), NumberStyles.AllowHexSpecifier);
                return new int[] { r, g, b };
            }

            // ... Other (bad) values 
            return new int[] { 0, 0, 0 };
        }

        public static double GetBrightness(string hex)
        {
            var rgb = HexToRGB(hex);
            // Weighted sum on a 0-255 scale, floored. For "#ff0000", 255*299/1000 = 76.245 is
            // returned as 76, and white gives 255.
            return Math.Floor((double)((rgb[0] * 299) + (rgb[1] * 587) + (rgb[2] * 114)) / 1000);
        }

        public static double GetLuminosity(string hex)
        {
            var rgb = HexToRGB(hex);

            // Convert from ([0-255],[0-255],[0-255]) to [0,1]
            var cR = rgb[0] / 255.0;
            var cG = rgb[1] / 255.0;
            var cB = rgb[2] / 255.0;

            var max = Math.Max(cR, Math.Max(cG, cB));
            var min = Math.Min(cR, Math.Min(cG, cB));
            // Midpoint of the largest and smallest channel on a 0-1 scale; "#ff0000" gives (1 + 0)
            // / 2 = 0.5.
            var lum = (max + min) / 2;

            return lum;
        }

        public static double GetContrastRatio(string color1, string color2)
        {
            // Get the luminance for both colors and add 0.05.

            var luminance1 = LuminanceFromColor(HexToRGB(color1)) + 0.05;
            var luminance2 = LuminanceFromColor(HexToRGB(color2)) + 0.05 ;

            // Return the lighter one divided by the darker one.

            var ratio = luminance1 / luminance2;
            // Inverting when the second colour is lighter keeps the ratio at 1 or above, so
            // argument order does not matter. White against black gives 1.05 / 0.05 = 21.
            if (luminance2 > luminance1)
            {
                ratio = 1 / ratio;
            } 

            return RoundTo(ratio, 2);
        }

        private static double RoundTo(double n, double x)
        {
            var factor = Math.Pow(10, x);
            // Floors rather than rounds: 4.567 with x = 2 becomes floor(456.7) / 100 = 4.56.
            return Math.Floor(n * factor) / factor;
        }

        private static double LuminanceFromColor(int[] color)
        {
            var colors = color
                .AsEnumerable()
                .Select((c) => {
                    double c2 = c / 255.0;

                    // Dark channels use a linear segment and brighter ones a power curve; both map
                    // 0 to 0, and the curve maps 255 to 1.
                    if (c2 <= 0.03928)
                    {
                        return c2 / 12.92;
                    }

                    return Math.Pow((c2 + 0.055) / 1.055, 2.4);
                })
                .ToArray();

            // The channel weights sum to 1, so the result runs from 0 for black to 1 for white.
            return (colors[0] * 0.2126) + (colors[1] * 0.7152) + (colors[2] * 0.0722);
        }
    }
}
