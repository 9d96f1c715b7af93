/*
 * Checks two image rules without showing any form: ImageCropper.CropImage, which trims a picture
 * to the pixels that differ from its background, and the cutter form's private RemoveLastStep,
 * which is reached through reflection and undoes one outline segment together with its recorded
 * click.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using StickyNotes;
using Xunit;

namespace StickyArt.Tests
{
    public class ImageRulesTests
    {
        [Fact]
        public void CropImageKeepsJustWhatDiffersFromTheBackground()
        {
            using (Bitmap source = new Bitmap(40, 30))
            {
                using (Graphics g = Graphics.FromImage(source))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Red, 10, 8, 5, 4);
                }
                // A half transparent white pixel still counts as different, so it widens the crop:
                // the red block covers x 10 to 14 and y 8 to 11, and with (20, 20) added the
                // bounds become x 10 to 20 and y 8 to 20, giving 11 by 13.
                source.SetPixel(20, 20, Color.FromArgb(128, 255, 255, 255));
                Bitmap cropped = ImageCropper.CropImage(source);
                Assert.Equal(new Size(11, 13), cropped.Size);
                Assert.Equal(Color.Red.ToArgb(), cropped.GetPixel(0, 0).ToArgb());
                // Cropped column 10 is source column 20 on row 8, which is plain opaque white.
                Assert.Equal(Color.White.ToArgb(), cropped.GetPixel(10, 0).ToArgb());
            }
            using (Bitmap plain = new Bitmap(12, 7))
            {
                // A picture with nothing drawn on it comes back at its full size.
                Assert.Equal(new Size(12, 7), ImageCropper.CropImage(plain).Size);
            }
        }

        // Calls RemoveLastStep on a form whose paintPoints hold the clicks that drew the path; it takes off the last click too.
        private static GraphicsPath Undo(GraphicsPath path, params Point[] clicks)
        {
            MethodInfo removeLastStep = typeof(ClockOptionsForm).GetMethod("RemoveLastStep", BindingFlags.Instance | BindingFlags.NonPublic);
            using (ClockOptionsForm cutter = new ClockOptionsForm())
            {
                // The form's list of clicks is filled directly, so that it matches the path being
                // undone.
                List<Point> paintPoints = App.Get<List<Point>>(cutter, "paintPoints");
                paintPoints.AddRange(clicks);
                GraphicsPath left = (GraphicsPath)removeLastStep.Invoke(cutter, new object[] { path, path.GetLastPoint() });
                // Besides shortening the path, the step must drop the last click from the form's
                // list.
                Assert.Equal(clicks.Take(clicks.Length - 1), paintPoints);
                return left;
            }
        }

        [Fact]
        public void UndoStepTakesOffTheLastLineOrBezierSegmentAndItsClick()
        {
            GraphicsPath lines = new GraphicsPath();
            lines.AddLines(new[] { new PointF(0, 0), new PointF(10, 0), new PointF(10, 10) });
            // Undoing a path of two lines leaves only the first line, and undoing a path that
            // holds just one line leaves null.
            GraphicsPath shorter = Undo(lines, new Point(0, 0), new Point(10, 0), new Point(10, 10));
            Assert.Equal(new[] { new PointF(0, 0), new PointF(10, 0) }, shorter.PathPoints);
            Assert.Null(Undo(shorter, new Point(0, 0), new Point(10, 0)));

            GraphicsPath curved = new GraphicsPath();
            curved.AddLine(0, 0, 10, 0);
            // A Bezier segment is removed as a whole, with all four of its points, leaving only
            // the line before it.
            curved.AddBezier(10, 0, 20, 0, 20, 10, 10, 10);
            Assert.Equal(new[] { new PointF(0, 0), new PointF(10, 0) }, Undo(curved, new Point(0, 0), new Point(10, 0), new Point(10, 10)).PathPoints);
        }
    }
}
