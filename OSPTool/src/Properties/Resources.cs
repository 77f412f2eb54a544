using System.Drawing;

namespace BridaNia.HubEdition.OSPTool.Properties
{
    /// <summary>
    /// The forms' pictures. The product's image files are not in the code base, so each is a blank
    /// placeholder of the size the forms show it at.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Processing { get { return Blank(32); } }

        internal static Bitmap Publish { get { return Blank(40); } }

        internal static Bitmap Information { get { return Blank(32); } }

        internal static Bitmap Error { get { return Blank(32); } }

        private static Bitmap Blank(int size)
        {
            return new Bitmap(size, size);
        }
    }
}
