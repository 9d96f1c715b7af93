// Placeholder art: each image the code reads is a blank bitmap made here.
using System.Drawing;

namespace StickyArt.Properties
{
    /// <summary>
    /// Each property builds a new bitmap on every read, so two reads never share an instance and a
    /// caller may dispose its copy freely.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// A Bitmap made from a size alone is 32bpp ARGB with zeroed, fully transparent pixels.
        /// </summary>
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap Project { get { return Blank(); } }
        internal static Bitmap SaveAll { get { return Blank(); } }
        internal static Bitmap open { get { return Blank(); } }
        internal static Bitmap saveas { get { return Blank(); } }
        internal static Bitmap redo { get { return Blank(); } }
        internal static Bitmap color { get { return Blank(); } }
        internal static Bitmap curve { get { return Blank(); } }
        internal static Bitmap line { get { return Blank(); } }
        internal static Bitmap makeimage { get { return Blank(); } }
    }
}
