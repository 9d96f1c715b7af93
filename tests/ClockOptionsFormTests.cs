/*
 * Tests the picture cutter form end to end: a known picture is pasted or opened into the main
 * picture box, an outline is clicked onto it, and Make Image puts the cut result into the copy
 * box. The helpers drive the form as a user would, through its tool strip buttons, keyboard
 * shortcuts and mouse events raised on the picture box. Each test runs inside App.Run, which hands
 * it the note and cutter forms, and checks shown messages through App.Boxes. The test picture is
 * blue with a red right quarter, so the colour at a chosen point shows which part was cut and
 * whether the picture was turned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StickyNotes;
using Xunit;

namespace StickyArt.Tests
{
    public class ClockOptionsFormTests
    {
        /// <summary>
        /// Four clicks forming a diamond that spans 100 pixels each way. The centre of its bounding
        /// box lies inside the outline and the box corners lie outside it, which the transparency
        /// and colour checks below depend on.
        /// </summary>
        private static readonly Point[] Diamond = { new Point(100, 50), new Point(150, 100), new Point(100, 150), new Point(50, 100) };

        // A 400 x 300 picture, blue with its right quarter red, saved as a file and put on the clipboard as a copied file.
        private static string CopyPictureFile()
        {
            // The same file name is used on every call, so a later call overwrites the picture
            // saved by an earlier one.
            string file = Path.Combine(App.DataHome, "source.png");
            using (Bitmap picture = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(picture))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 300, 0, 100, 300);
                }
                picture.Save(file);
            }
            // The picture goes on the clipboard as a file list, not as bitmap data, so pasting has
            // to load it from the file.
            Clipboard.SetData(DataFormats.FileDrop, new[] { file });
            return file;
        }

        private static void Click(ClockOptionsForm cutter, string button)
        {
            App.Get<ToolStripButton>(cutter, button).PerformClick();
            // Lets queued window messages run before the caller reads the form's state.
            Application.DoEvents();
        }

        private static void ClickPicture(ClockOptionsForm cutter, params Point[] points)
        {
            PictureBox main = App.Get<PictureBox>(cutter, "pictureBoxMain");
            foreach (Point point in points)
            {
                // Each point becomes a left click sent as a down followed by an up; the undo test
                // shows that every click adds one point to the outline path.
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
                App.Raise(main, "OnMouseDown", click);
                App.Raise(main, "OnMouseUp", click);
            }
        }

        private static Bitmap Result(ClockOptionsForm cutter)
        {
            // The cast result is null when nothing has been made, which the undo and empty-outline
            // tests assert.
            return (Bitmap)App.Get<PictureBox>(cutter, "pictureBoxCopy").Image;
        }

        /// <summary>
        /// The order matters: a picture must be in the box before the outline mode is chosen, and
        /// the outline must be clicked before Make Image.
        /// </summary>
        private static Bitmap PasteAndCut(ClockOptionsForm cutter, string mode)
        {
            CopyPictureFile();
            App.Press(cutter, Keys.Control | Keys.V);
            Click(cutter, mode);
            ClickPicture(cutter, Diamond);
            Click(cutter, "toolStripButtonMakeImage");
            return Result(cutter);
        }

        [Fact]
        public void PasteAndOpenShowThePictureAtTheBoxWidth()
        {
            App.Run((notes, cutter) =>
            {
                PictureBox main = App.Get<PictureBox>(cutter, "pictureBoxMain");
                CopyPictureFile();
                App.Press(cutter, Keys.Control | Keys.V);
                // The pasted picture is scaled to the box width with its 400 by 300 ratio kept,
                // using integer division; a 300 pixel wide box, for example, gives 300 * 300 / 400
                // = 225 pixels of height.
                Size fitted = new Size(main.Width, main.Width * 300 / 400);
                Assert.Equal(fitted, main.Image.Size);

                // The image is cleared so the next check proves that Open loaded the picture
                // again.
                main.Image = null;
                App.FileName = CopyPictureFile();
                Click(cutter, "toolStripButtonOpen");
                Assert.Equal(fitted, main.Image.Size);

                App.FileName = Path.Combine(App.DataHome, "notes.txt");
                File.WriteAllText(App.FileName, "not a picture");
                // A file that is not a picture raises one message and leaves the picture already
                // shown in place.
                Click(cutter, "toolStripButtonOpen");
                Assert.Equal(new[] { "The file is not an image." }, App.Boxes);
                Assert.Equal(fitted, main.Image.Size);
            });
        }

        [Fact]
        public void LineOutlineCutsOutJustThatPart()
        {
            App.Run((notes, cutter) =>
            {
                Bitmap result = PasteAndCut(cutter, "toolStripButtonLine");
                // A range rather than an exact size allows for the outline's edge pixels around
                // the diamond's 100 pixel span.
                Assert.InRange(result.Width, 99, 103);
                Assert.InRange(result.Height, 99, 103);
                // Pixel (2, 2) lies in a corner of the bounding box, outside the diamond, so it
                // must be fully transparent.
                Assert.Equal(0, result.GetPixel(2, 2).A);
                Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(result.Width / 2, result.Height / 2).ToArgb());
                // After a cut, the width and height boxes hold the size of the result.
                Assert.Equal(result.Width.ToString(), App.Get<ToolStripTextBox>(cutter, "toolStripTextBoxWidth").Text);
                Assert.Equal(result.Height.ToString(), App.Get<ToolStripTextBox>(cutter, "toolStripTextBoxHeight").Text);
            });
        }

        [Fact]
        public void CurveOutlineCutsAlongTheCurve()
        {
            App.Run((notes, cutter) =>
            {
                Bitmap result = PasteAndCut(cutter, "toolStripButtonCurve");
                // A curve through the same clicks can bulge past the straight diamond, so the
                // width is allowed to grow up to 140.
                Assert.InRange(result.Width, 99, 140);
                Assert.Equal(0, result.GetPixel(1, 1).A);
                Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(result.Width / 2, result.Height / 2).ToArgb());
            });
        }

        [Fact]
        public void ANewWidthResizesTheResultKeepingItsRatio()
        {
            App.Run((notes, cutter) =>
            {
                Bitmap made = PasteAndCut(cutter, "toolStripButtonLine");
                ToolStripTextBox width = App.Get<ToolStripTextBox>(cutter, "toolStripTextBoxWidth");
                width.Text = (made.Width * 2).ToString();
                // The typed width is applied when the mouse leaves the box; doubling the width
                // also doubles the height, so the ratio is kept.
                App.Raise(width, "OnMouseLeave", EventArgs.Empty);
                Assert.Equal(new Size(made.Width * 2, made.Height * 2), Result(cutter).Size);
                Assert.Equal((made.Height * 2).ToString(), App.Get<ToolStripTextBox>(cutter, "toolStripTextBoxHeight").Text);

                // Text that is not a number, and zero, are both ignored and leave the doubled size
                // unchanged.
                foreach (string text in new[] { "abc", "0" })
                {
                    width.Text = text;
                    App.Raise(width, "OnMouseLeave", EventArgs.Empty);
                    Assert.Equal(new Size(made.Width * 2, made.Height * 2), Result(cutter).Size);
                }
            });
        }

        [Fact]
        public void SaveWritesAPngAndRefusesTheOpenedFileOrNothing()
        {
            App.Run((notes, cutter) =>
            {
                // Saving before anything has been made only shows a message.
                App.FileName = Path.Combine(App.DataHome, "empty.png");
                Click(cutter, "toolStripButtonSave");
                Assert.Equal(new[] { "There is nothing to save." }, App.Boxes);

                App.FileName = CopyPictureFile();
                Click(cutter, "toolStripButtonOpen");
                Click(cutter, "toolStripButtonLine");
                ClickPicture(cutter, Diamond);
                Click(cutter, "toolStripButtonMakeImage");
                // At this point App.FileName still names the opened source picture, and Save As to
                // that file is refused.
                Click(cutter, "toolStripButtonSaveAs");
                Assert.Equal("You are not allowed to change the extesion of the saved image..", App.Boxes.Last());

                App.FileName = Path.Combine(App.DataHome, "cut.png");
                // Save As to a new name is followed by deleting that file, so the check below
                // proves that the later Save wrote it again to the remembered name.
                Click(cutter, "toolStripButtonSaveAs");
                File.Delete(App.FileName);
                Click(cutter, "toolStripButtonSave");
                using (Image saved = Image.FromFile(App.FileName))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, saved.RawFormat);
                    Assert.Equal(Result(cutter).Size, saved.Size);
                }
                // Exactly one message was shown beyond the two already checked.
                Assert.Equal(3, App.Boxes.Count);

                // Undo All clears the result, so Save finds nothing and no file is written.
                Click(cutter, "toolStripButtonUndoAll");
                File.Delete(App.FileName);
                Click(cutter, "toolStripButtonSave");
                Assert.Equal("There is nothing to save.", App.Boxes.Last());
                Assert.False(File.Exists(App.FileName));
            });
        }

        [Fact]
        public void CopyPutsTheResultOnTheClipboard()
        {
            App.Run((notes, cutter) =>
            {
                Bitmap result = PasteAndCut(cutter, "toolStripButtonLine");
                App.Press(cutter, Keys.Control | Keys.C);
                // Mono gives back no image from its own clipboard, so read what it holds.
                object held = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Clipboard", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                // The held clipboard object is asked for its image through a method looked up by
                // name, whether it is public or not.
                Bitmap copy = (Bitmap)held.GetType().GetMethod("GetImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(held, null);
                Assert.Equal(result.Size, copy.Size);
                Assert.Equal(result.GetPixel(result.Width / 2, result.Height / 2), copy.GetPixel(result.Width / 2, result.Height / 2));
            });
        }

        [Fact]
        public void UndoTakesOffTheLastStepAndUndoAllClearsEverything()
        {
            App.Run((notes, cutter) =>
            {
                PasteAndCut(cutter, "toolStripButtonLine");
                // Undo removes only the last click, so the path keeps the first three diamond
                // points.
                Click(cutter, "toolStripButtonUndo");
                GraphicsPath path = App.Get<GraphicsPath>(cutter, "drawPath");
                Assert.Equal(new PointF[] { Diamond[0], Diamond[1], Diamond[2] }, path.PathPoints);

                // A new click is added after the kept points, and the outline now spans x 75 to
                // 150, so the cut is about 75 pixels wide.
                ClickPicture(cutter, new Point(75, 100));
                Assert.Equal(new PointF[] { Diamond[0], Diamond[1], Diamond[2], new Point(75, 100) }, App.Get<GraphicsPath>(cutter, "drawPath").PathPoints);
                Click(cutter, "toolStripButtonMakeImage");
                Assert.InRange(Result(cutter).Width, 74, 78);

                Click(cutter, "toolStripButtonUndoAll");
                Assert.Equal(0, App.Get<GraphicsPath>(cutter, "drawPath").PointCount);
                Assert.Null(Result(cutter));
            });
        }

        [Fact]
        public void RotateTurnsThePictureAndResizeStepsByFivePercent()
        {
            App.Run((notes, cutter) =>
            {
                PictureBox main = App.Get<PictureBox>(cutter, "pictureBoxMain");
                CopyPictureFile();
                App.Press(cutter, Keys.Control | Keys.V);
                // Each step scales by 5 percent with rounding; a 300 pixel width, for example,
                // becomes 285 and then Math.Round(285 * 1.05) = 299.
                int width = main.Image.Width;
                Click(cutter, "toolStripButtonDecreaseImgSize");
                Assert.Equal(Math.Round(width * 0.95), main.Image.Width);
                width = main.Image.Width;
                Click(cutter, "toolStripButtonIncreaseImgSize");
                Assert.Equal(Math.Round(width * 1.05), main.Image.Width);
                // Up to five more enlargements are tried, stopping at the first message, which
                // must be the limit against growing past the original size.
                for (int i = 0; i < 5 && App.Boxes.Count == 0; i++)
                {
                    Click(cutter, "toolStripButtonIncreaseImgSize");
                }
                Assert.Equal(new[] { "Image cannot be resized larger than the original" }, App.Boxes);
                // Even at its largest, the main picture ends to the left of the copy box.
                Assert.True(main.Image.Width + main.Left < App.Get<PictureBox>(cutter, "pictureBoxCopy").Left);

                Click(cutter, "toolStripButtonRotate");
                // Turning the landscape picture makes it taller than wide.
                Assert.True(main.Image.Height > main.Image.Width);

                // A picture pasted after a rotation is resized as it is, not turned again.
                CopyPictureFile();
                App.Press(cutter, Keys.Control | Keys.V);
                Click(cutter, "toolStripButtonDecreaseImgSize");
                // Red at seven eighths of the width and half the height means the red quarter is
                // still on the right, so the new picture was not rotated.
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)main.Image).GetPixel(main.Image.Width * 7 / 8, main.Image.Height / 2).ToArgb());
            });
        }

        [Fact]
        public void MakeImageWithoutAnOutlineWarnsAndMakesNothing()
        {
            App.Run((notes, cutter) =>
            {
                CopyPictureFile();
                App.Press(cutter, Keys.Control | Keys.V);
                // Making an image with no outline clicked shows one message and leaves the copy
                // box empty.
                Click(cutter, "toolStripButtonMakeImage");
                Assert.Equal(new[] { "Sticky content view should be longer than 0" }, App.Boxes);
                Assert.Null(Result(cutter));
            });
        }
    }
}
