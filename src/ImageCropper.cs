/*
 * Trims a bitmap to the smallest rectangle that holds every pixel differing from its background
 * color. FindBackgroundColor picks that color from the four corners, FindContentBounds scans every
 * pixel against it for the top-left and bottom-right content pixels, and CropImage copies that
 * region into a new bitmap. Both helpers let each red, green and blue channel sit within 10
 * percent of the reference value.
 */
using System.Drawing;

namespace StickyNotes
{
    public partial class ImageCropper
    {
        /// <summary>
        /// Returns a new bitmap the caller owns, or null when no corner color is shared by at least
        /// three corners.
        /// </summary>
        public static Bitmap CropImage(Bitmap source)
        {
            System.Nullable<System.Drawing.Color> background = FindBackgroundColor(source);
            if (background != null)
            {
                // bounds[0] is the top-left and bounds[1] the bottom-right content pixel, both
                // inclusive; an all-background image yields the whole image.
                System.Drawing.Point[] bounds = FindContentBounds(source, (System.Drawing.Color)background);
                // Adding one turns inclusive corners into a size, e.g. corners (3,5) and (10,8)
                // give width 8 and height 4.
                int width = (bounds[1].X - bounds[0].X) + 1;
                int height = (bounds[1].Y - bounds[0].Y) + 1;
                Bitmap cropped = new System.Drawing.Bitmap(width, height);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(cropped);
                System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(0, 0, cropped.Width, cropped.Height);
                System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(bounds[0].X, bounds[0].Y, width, height);
                graphics.DrawImage(source, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
                graphics.Dispose();
                return cropped;
            }
            return null;
        }

        private static System.Nullable<System.Drawing.Color> FindBackgroundColor(Bitmap image)
        {
            System.Drawing.Point[] corners = { new System.Drawing.Point(0, 0), new System.Drawing.Point(0, image.Height - 1), new System.Drawing.Point(image.Width - 1, 0), new System.Drawing.Point(image.Width - 1, image.Height - 1) };
            for (int i = 0; i < 4; i++)
            {
                int matches = 0;
                System.Drawing.Color candidate = image.GetPixel(corners[i].X, corners[i].Y);
                int j;
                for (j = 0; j < 4; j++)
                {
                    System.Drawing.Color other = image.GetPixel(corners[j].X, corners[j].Y);
                    // The window comes from the candidate, so for candidate red 100 any red from
                    // 90 to 110 matches, while a channel of 0 matches only 0; alpha is not
                    // compared, and the candidate always counts itself.
                    if ((other.R <= (candidate.R * 1.1) && other.R >= (candidate.R * 0.9) && (other.G <= (candidate.G * 1.1) && other.G >= (candidate.G * 0.9) && (other.B <= (candidate.B * 1.1) && other.B >= (candidate.B * 0.9)))))
                        matches++;
                }
                // More than two matches means the candidate plus at least two other corners, so
                // three of four corners must agree.
                if (matches > 2)
                    return candidate;
            }
            return null;
        }

        private static System.Drawing.Point[] FindContentBounds(Bitmap image, System.Drawing.Color background)
        {
            // Starting past the far edges lets the first content pixel set all four values, and
            // leaves right at -1 when none is found.
            int left = image.Width, top = image.Height, right = -1, bottom = -1;
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    System.Drawing.Color pixel = image.GetPixel(x, y);
                    // Unlike corner matching, alpha must equal the background's exactly, so the
                    // same color with different transparency counts as content.
                    if (pixel.A == background.A && (pixel.R <= (background.R * 1.1) && pixel.R >= (background.R * 0.9) && (pixel.G <= (background.G * 1.1) && pixel.G >= (background.G * 0.9) && (pixel.B <= (background.B * 1.1) && pixel.B >= (background.B * 0.9)))))
                        continue;
                    left = System.Math.Min(left, x);
                    top = System.Math.Min(top, y);
                    right = System.Math.Max(right, x);
                    bottom = System.Math.Max(bottom, y);
                }
            }
            if (right < 0)
                return new System.Drawing.Point[] { new System.Drawing.Point(0, 0), new System.Drawing.Point(image.Width - 1, image.Height - 1) };
            return new System.Drawing.Point[] { new System.Drawing.Point(left, top), new System.Drawing.Point(right, bottom) };
        }
    }
}
