/*
 * Loads an image into the left picture box, lets the user click points that build a GraphicsPath
 * of straight lines or cardinal-spline curves over it, and cuts the pixels inside that path into
 * the right picture box, where the cut-out can be resized, copied to the clipboard or saved. The
 * clicked points live in paintPoints and the outline in drawPath, both in pictureBoxMain client
 * coordinates, which match mainImage pixels because mainImage is stretched to the box size. Marks
 * are drawn through mainGraphics straight onto the control, so any Refresh erases them; the undo,
 * wheel, scroll and grid handlers redraw them afterwards. An image must be opened or pasted before
 * clicks draw anything, and Make Image must run before the size text boxes do anything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;

namespace StickyNotes {
    public partial class ClockOptionsForm : Form {
        #region PRIVATE MEMBERS

        private const int headerSpacing = 3;
        /// <summary>
        /// Form height used by ResetForm and RefreshPanel as windowHeight - windowTop, giving 575 -
        /// 20 = 555.
        /// </summary>
        private int windowHeight = 575;
        private int windowTop = 20;
        /// <summary>
        /// Clicked points in click order; curve mode reads the last four, line mode the last two,
        /// Undo drops the last one, and ClearAll empties it.
        /// </summary>
        private System.Collections.Generic.List<System.Drawing.Point> paintPoints = new List<Point>();

        /// <summary>
        /// Image shown in pictureBoxMain at the box's own size; MaskImage uses it as the texture
        /// source, and Rotate turns this same bitmap in place.
        /// </summary>
        private Bitmap mainImage;
        /// <summary>
        /// Assigned by SaveToFile; ResetForm shows whatever it holds in pictureBoxCopy, which is
        /// null when the form first loads.
        /// </summary>
        private Bitmap saveCanvas;
        private Bitmap saveImage;

        /// <summary>
        /// Created with CreateGraphics on pictureBoxMain, so lines drawn with it are painted on
        /// screen only and are not kept in the image. It stays null until an image is opened,
        /// pasted or rotated, and is disposed and recreated whenever mainImage changes.
        /// </summary>
        private Graphics mainGraphics;
        /// <summary>
        /// Outline built from the clicks; Make Image fills its region, and Undo trims it one step
        /// at a time.
        /// </summary>
        private GraphicsPath drawPath;

        /// <summary>
        /// Holds the Graphics last used for the grid; in DrawGrid it points to an object that the
        /// using block disposes.
        /// </summary>
        private Graphics gridGraphics;
        private GraphicsPath sparePath;

        /// <summary>
        /// Unstretched source image; the size buttons resample from it, after replaying
        /// rotationCount quarter turns, so repeated resizing does not compound resampling loss.
        /// </summary>
        private Image originalImage;
        /// <summary>
        /// Scratch value for the rotation replay in the size buttons, set back to null after each
        /// use; opening or pasting also clears it.
        /// </summary>
        private Image rotatedImage;
        /// <summary>
        /// Private copy of the last cut-out; the size text boxes always stretch from it rather than
        /// from the displayed, already resized image.
        /// </summary>
        private Bitmap madeImage;

        private int lastMouseX;
        private int lastMouseY;

        /// <summary>
        /// pictureBoxMain size captured at load; ResetLayout always starts from defaultWidth, and
        /// RefreshPanel restores both values.
        /// </summary>
        private int defaultWidth;

        private int defaultHeight;

        private int curveCount;

        /// <summary>
        /// Clicks since the last curve segment was added in curve mode; it returns to 0 after each
        /// segment and on every undo or clear.
        /// </summary>
        private int clickCount;

        /// <summary>
        /// Width divided by height of madeImage; it stays 0 until Make Image succeeds, and the text
        /// box handlers check for 0 before using it.
        /// </summary>
        private float madeImageRatio;
        /// <summary>
        /// Width divided by height of pictureBoxMain after an open, paste or rotate; the size
        /// buttons derive the new height from it, which keeps the aspect fixed across repeated
        /// clicks.
        /// </summary>
        private float mainRatio;

        /// <summary>
        /// Quarter turns applied by Rotate since the last open or paste; the size buttons replay
        /// this many turns on originalImage.
        /// </summary>
        private int rotationCount;

        /// <summary>
        /// Target of the last Save As; while it is empty, Save behaves like Save As.
        /// </summary>
        private string savePath = string.Empty;
        /// <summary>
        /// Path of the file opened through the dialog; both save paths refuse to write to it.
        /// </summary>
        private string openedPath = string.Empty;

        /// <summary>
        /// Counts clicks and drawing mouse moves, and is reset to 0 on mouse up.
        /// </summary>
        public int pathPointsCount;

        /// <summary>
        /// isCurveMode and isLineMode are set only by their toolbar buttons, which clear each
        /// other; ClearAll clears both. With neither set, a click only sets isDrawing.
        /// </summary>
        private bool isCurveMode;

        private bool isDrawing;

        private bool isLineMode;

        private bool isGridVisible;

        #endregion
        
        #region CONSTRUCTOR ROUTINE

        /// <summary/>
        public ClockOptionsForm() {
            // Must run first, since the controls used below are null until it creates them.
            InitializeComponent();
            // Created here so ClearAll, which Open calls before any drawing, can Reset it.
            drawPath = new GraphicsPath();
            pictureBoxMain.MouseDown += pictureBoxMain_MouseDown; // paint canvas
            pictureBoxMain.MouseMove += pictureBoxMain_MouseMove;
            pictureBoxMain.MouseUp += pictureBoxMain_MouseUp;
            // Lets the form's KeyDown see Ctrl+C and Ctrl+V even when a child control has focus.
            KeyPreview = true;
            KeyDown += ClockOptionsForm_KeyDown; // paste or copy
            pictureBoxCopy.MouseDown += pictureBoxCopy_MouseDown; // right button to copy
            MouseWheel += ClockOptionsForm_MouseWheel;
            Scroll += ClockOptionsForm_Scroll;


            // leave focus of form size box
            toolStripTextBoxWidth.MouseLeave += toolStripTextBoxWidth_MouseLeave;
            // Leaving a size box with the mouse is the moment a typed value is applied to the
            // cut-out.
            toolStripTextBoxHeight.MouseLeave += toolStripTextBoxHeight_MouseLeave;

        }

        #endregion  
        #region Selection of new painting color
        private void ChooseColor(object sender, EventArgs e) {
            ColorDialog colorDialog = new ColorDialog();

            // Update the button color if the user clicks OK 
            if (colorDialog.ShowDialog() == DialogResult.OK)
                toolStripButtonColor.BackColor = colorDialog.Color;
        }


        #endregion  
        #region apply curve to the image

        /// <summary>
        /// The green back color marks the active mode, and the other mode button goes back to the
        /// plain control color.
        /// </summary>
        private void toolStripButtonCurve_Click(object sender, EventArgs e) {
            isCurveMode = true;
            isLineMode = false;
            toolStripButtonLine.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            toolStripButtonCurve.BackColor = Color.GreenYellow;
        }

        #endregion  
        #region MOUSE EVENT HANDLING
        #region mouse down event handling
        /// <summary>
        /// Each click adds a point to paintPoints and draws a 1-pixel dot. In curve mode the first
        /// segment needs four clicks and is a curve through p1 to p4; after that, every three
        /// clicks add a curve through the last four points, so p4 to p7 share p4 with the previous
        /// segment. In line mode each click from the second on adds a straight line from the
        /// previous click. After every new segment the whole path is simplified and drawn again.
        /// </summary>
        private void pictureBoxMain_MouseDown(object sender, MouseEventArgs e) {

            isDrawing = true;
            using Pen pen = new Pen(toolStripButtonColor.BackColor, 2);
            if (isCurveMode) {
                using Pen curvePen = new Pen(toolStripButtonColor.BackColor, 1);

                // Add the new point. The curve will have four points when
                // the user has clicked four times.
                Point newPoint = new Point(0, 0);
                newPoint.X = e.X;
                newPoint.Y = e.Y;
                paintPoints.Add(newPoint);
                pathPointsCount++;
                clickCount++;

                // Before any image is loaded there is no surface to draw on, so the point list is
                // emptied and the click is ignored.
                if (mainGraphics == null) {
                    MessageBox.Show("Please add more than 4 points to make a curve line",
                        "Invalid action", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    paintPoints.Clear();
                    return;
                }

                // Update the drawing.     
                mainGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                mainGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                mainGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                mainGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                mainGraphics.DrawArc(pen, e.X, e.Y, 1, 1, 0, 360);

                // Four clicks since the last segment happens first when paintPoints reaches four;
                // clickCount is then reset, so later segments take the three-click branch below.
                if (paintPoints.Count >= 4 && clickCount == 4) {
                    curveCount = curveCount + 1;
                    // The path is empty or ends with a straight line, so a fresh curve is added;
                    // AddCurve through four points stores three Bezier segments, that is 1 + 3 × 3
                    // = 10 path points.
                    if (Enumerable.Count(drawPath.PathData.Types) == 0
                        || drawPath.PathData.Types[drawPath.PointCount - 1] == (byte) PathPointType.Line) {
                        drawPath.AddCurve(new Point[] {
                            paintPoints[paintPoints.Count - 4], paintPoints[paintPoints.Count - 3], paintPoints[paintPoints.Count - 2],
                            paintPoints[paintPoints.Count - 1]
                        });
                        mainGraphics.DrawPath(curvePen, drawPath);
                        clickCount = 0;
                        mainGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        return;
                    }
                    // Otherwise the curve is added only when the click is not already a point of
                    // the path.
                    bool isContained = drawPath.PathPoints.Contains(new PointF(e.X, e.Y));
                    if (!isContained) {
                        Point[] cp = {
                            paintPoints[paintPoints.Count - 4], paintPoints[paintPoints.Count - 3], paintPoints[paintPoints.Count - 2],
                            paintPoints[paintPoints.Count - 1]
                        };
                        drawPath.AddCurve(cp);
                        drawPath = SimplifyPath(drawPath);
                        mainGraphics.DrawPath(curvePen, drawPath);
                        clickCount = 0;
                        mainGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    }
                    return;
                }
                // Three clicks after a segment give four points ending with the new click, and the
                // first of them is the end of the previous segment.
                if (paintPoints.Count >= 4 && clickCount == 3) {
                    Point[] pts = {
                        paintPoints[paintPoints.Count - 4], paintPoints[paintPoints.Count - 3], paintPoints[paintPoints.Count - 2],
                        paintPoints[paintPoints.Count - 1]
                    };
                    drawPath.AddCurve(pts);
                    drawPath = SimplifyPath(drawPath);
                    mainGraphics.DrawPath(curvePen, drawPath);
                    clickCount = 0;
                    mainGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                }
            }
            else if (isLineMode) {
                using Pen linePen = new Pen(toolStripButtonColor.BackColor, 1);
                Point newPoint1 = new Point(0, 0);
                newPoint1.X = e.X;
                newPoint1.Y = e.Y;
                paintPoints.Add(newPoint1);
                pathPointsCount++;
                if (mainGraphics == null) {
                    MessageBox.Show("Something went wrong... #strange", "Invalid action", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    paintPoints.Clear();
                    return;
                }
                mainGraphics.DrawArc(pen, e.X, e.Y,
                    1, 1, 0, 360);

                // Two points make the first line, and each later click adds one more segment from
                // the previous point, so clicks A, B, C give A–B and B–C.
                if (paintPoints.Count >= 2) {
                    curveCount = curveCount + 1;
                    mainGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                    mainGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
                    mainGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    mainGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    drawPath.AddLine(paintPoints[paintPoints.Count - 2].X, paintPoints[paintPoints.Count - 2].Y,
                        paintPoints[paintPoints.Count - 1].X, paintPoints[paintPoints.Count - 1].Y);
                    // SimplifyPath folds the repeated shared end point into one, so the lines form
                    // a single run.
                    drawPath = SimplifyPath(drawPath);
                    mainGraphics.DrawPath(linePen, drawPath);
                }
            }
        }
        #endregion  
        #region mouse moving event handling

        /// <summary>
        /// Only the last mouse position and the point count are kept while the button is held;
        /// nothing is drawn here.
        /// </summary>
        private void pictureBoxMain_MouseMove(object sender, MouseEventArgs e) {
            if (isDrawing && !isCurveMode) {
                lastMouseX = e.X;
                lastMouseY = e.Y;
                pathPointsCount++;
            }
        }
        #endregion

        #region mouse up event handling

        private void pictureBoxMain_MouseUp(object sender, MouseEventArgs e) {
            isDrawing = false;
            pathPointsCount = 0;
        }

        #endregion
        #endregion

        #region save to file

        /// <summary>
        /// No earlier Save As target opens the dialog; a target other than the opened file is
        /// written again; saving over the opened file is refused.
        /// </summary>
        private void toolStripButtonSave_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(savePath)) {
                SaveFile();
                return;
            }
            if (savePath != openedPath) {
                SaveToFile(savePath);
                return;
            }
            MessageBox.Show(StringDecoder.pd(""), StringDecoder.pd(""), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion  
        #region Restore the layout           

        /// <summary>
        /// Runs once on Load. defaultWidth and defaultHeight are read here, after
        /// InitializeComponent has sized pictureBoxMain, and the toolbar buttons get AutoSize off
        /// so that their 30-pixel heights stay as set.
        /// </summary>
        private void ResetForm() {
            Bitmap icon = StickyArt.Properties.Resources.SaveAll;
            // The window icon comes from a resource bitmap turned into an icon handle.
            Icon = Icon.FromHandle(icon.GetHicon());

            Location = new Point(20, 20);
            Top = windowTop;
            Height = windowHeight - windowTop;
            BackColor = System.Drawing.Color.SlateGray;
            pictureBoxMain.BackColor = System.Drawing.Color.LightSlateGray;

            int h = 30;
            defaultWidth = pictureBoxMain.Width;
            defaultHeight = pictureBoxMain.Height;

            toolStrip1.ImageScalingSize = new System.Drawing.Size(25, 25);

            toolStrip1.AutoSize = false;
            toolStripButtonColor.AutoSize = false;
            toolStripButtonCurve.AutoSize = false;
            toolStripButtonGrid.AutoSize = false;
            toolStripButtonLine.AutoSize = false;
            toolStripButtonMakeImage.AutoSize = false;
            toolStripButtonUndo.AutoSize = false;
            toolStripButtonSave.AutoSize = false;
            toolStripButtonUndoAll.AutoSize = false;

            toolStripButtonColor.Height = h;
            toolStripButtonCurve.Height = h;
            toolStripButtonGrid.Height = h;
            toolStripButtonLine.Height = h;
            toolStripButtonMakeImage.Height = h;
            toolStripButtonUndo.Height = h;
            toolStripButtonSave.Height = h;
            toolStripButtonUndoAll.Height = h;

            toolStrip1.Height = 33;

            toolStripButtonColor.Width = 65;


            // Zoom scales the image to fit while keeping its aspect ratio; images placed by this
            // form already match the box size.
            pictureBoxMain.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBoxCopy.Image = saveCanvas;
            AutoScroll = true;
        }
        #endregion

        #region load operation for form, resizing etc
        private void ClockOptionsForm_Load(object sender, EventArgs e) {
            ResetForm();

        }
        #endregion        

        private void IgnoreEvent(object sender, EventArgs e) {
        }

        #region Clear the present status
        private void RepaintImage(object sender, PaintEventArgs e) {
            if (isGridVisible) {
                gridGraphics.Clear(System.Drawing.Color.Transparent);
                if (mainImage != null) {
                    gridGraphics.DrawImage(mainImage, 0, 0);
                }
                isGridVisible = false;
            }
        }

        /// <summary>
        /// The button's BackColor is the current pen color; every pen in this form reads
        /// toolStripButtonColor.BackColor, and ClearAll puts it back to the control color.
        /// </summary>
        private void toolStripButtonColor_Click(object sender, EventArgs e) {
            ColorDialog colorDialog = new ColorDialog();

            // Update the button color if the user clicks OK 
            if (colorDialog.ShowDialog() == DialogResult.OK)
                toolStripButtonColor.BackColor = colorDialog.Color;
        }

        /// <summary>
        /// ClearAll empties the path and points, and Refresh repaints the image, which erases the
        /// marks drawn on screen.
        /// </summary>
        private void toolStripButtonUndoAll_Click(object sender, EventArgs e) {
            clickCount = 0;
            paintPoints.Clear();
            ClearAll();
            Refresh();
        }
        #endregion
 
        #region RESIZE ROUTINE
        // make sure that the size does not exceed the screen size
        private void ResetLayout(int imgWidth, int imgHeight) {
            // bottomMargin is measured before the box changes size, so the form keeps the same gap
            // under the picture after growing.
            int formBottom = Bottom;
            int bottomMargin = Bottom - pictureBoxMain.Bottom;

            pictureBoxMain.Width = defaultWidth;
            // The box width resets to defaultWidth and the height follows the image aspect with
            // integer division: with width 493, a 1000 × 800 image gives 493 × 800 / 1000 = 394.
            pictureBoxMain.Height = (defaultWidth * imgHeight) / imgWidth;
            int currentBottom = pictureBoxMain.Bottom;
            // When the picture would pass the form's bottom, the form grows by the overflow plus
            // the margin, on the first screen tall enough to hold the new height.
            if (currentBottom > formBottom) {
                foreach (Screen screen in Screen.AllScreens) {
                    // Increase form height to hold photo height if the screen allows it
                    int formHeight = Height + bottomMargin + pictureBoxMain.Bottom - formBottom;
                    if (formHeight <= screen.Bounds.Height) {
                        Height = Height + bottomMargin + pictureBoxMain.Bottom - formBottom;
                        break;
                    }
                }
            }

            // Resize pictureBoxCopy to match
            pictureBoxCopy.Width = pictureBoxMain.Width;
            // The copy box takes the main box size here, before the shrink below, so it keeps the
            // unshrunk size.
            pictureBoxCopy.Height = pictureBoxMain.Height;

            // Check picture boxes against each screen
            foreach (Screen screen in Screen.AllScreens) {
                // The shrink runs once for each screen whose bounds do not contain the form's
                // bounds, taking 5% off the box width (with the height recomputed from the aspect)
                // and 5% off the form height.
                if (!screen.Bounds.Contains(Bounds)) {
                    //decrease cur width to fit screen
                    pictureBoxMain.Width = (int) (pictureBoxMain.Width*0.95);
                    // recalc height
                    pictureBoxMain.Height = (pictureBoxMain.Width*imgHeight)/imgWidth;
                    Height = (int) (Height*0.95);
                }
            }
        }
        #endregion

        #region Apply line to the image
        private void toolStripButtonLine_Click(object sender, EventArgs e) {
            isLineMode = true;
            isCurveMode = false;
            toolStripButtonLine.BackColor = System.Drawing.Color.GreenYellow;
            toolStripButtonCurve.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
        }
        #endregion
        #region Open an image

        private void toolStripButtonOpen_Click(object sender, EventArgs e) {
            DialogResult result = DialogResult.None;
            // Configure open file dialog box
            openFileDialog1.InitialDirectory = "";
            openFileDialog1.Filter =
                "Image Files (*.BMP;*.JPG;*.GIF)|*.BMP;*.JPG;*.GIF|PDF Files (*.pdf)|*.pdf|Word files (*.doc)|*.doc|Word Files(*.docx)|*.docx|Excel Files (*.xls)|*.xls|Excel Files (*xlsx)|*.xlsx|(*.vsd)|*.vsd|(*.txt)|*.txt|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.CheckPathExists = true;


            // Open file dialog box 
            result = openFileDialog1.ShowDialog();

            // Process open file dialog box results 
            switch (result) {
                case DialogResult.OK:
                    // The dialog allows many file types, but only files that GDI+ can decode as
                    // images get past this check.
                    if (!IsImageFile(openFileDialog1.FileName)) {
                        MessageBox.Show("The file is not an image.", "Invalid operation", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        break;
                    }
                    rotationCount = 0;
                    rotatedImage = null;
                    // Clearing first drops the old path, points, modes and cut-out, and sets the
                    // pen color back to the control color.
                    ClearAll();
                    if (originalImage != null) {
                        originalImage.Dispose();
                    }
                    // GDI+ keeps the file open while an Image loaded with FromFile is alive, so
                    // the previous one is disposed above before the new one is loaded.
                    originalImage = Image.FromFile(openFileDialog1.FileName);
                    openedPath = openFileDialog1.FileName;

                    // The layout is set first so that the stretch uses the new box size, and the
                    // path coordinates then line up with mainImage pixels.
                    ResetLayout(originalImage.Width, originalImage.Height);
                    mainImage = StretchImage(originalImage, pictureBoxMain.Width, pictureBoxMain.Height);

                    pictureBoxMain.Image = mainImage;

                    mainGraphics?.Dispose();
                    // The Graphics is tied to the control surface, so it is rebuilt for the new
                    // image, and drawing the image through it shows the picture at once.
                    mainGraphics = pictureBoxMain.CreateGraphics();
                    mainGraphics.DrawImage(mainImage, new Point(0, 0));
                    mainRatio = (float) pictureBoxMain.Width/(float) pictureBoxMain.Height;
                    break;
            }
        }

        #endregion
        #region Clear the present status
        /// <summary>
        /// Resets the drawing state and the toolbar highlights; Refresh then erases any marks drawn
        /// on screen.
        /// </summary>
        private void ClearAll() {
            drawPath.Reset();
            isCurveMode = false;
            toolStripButtonColor.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);

            isLineMode = false;
            toolStripButtonCurve.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            toolStripButtonLine.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            pictureBoxCopy.Image = null;
            isGridVisible = false;
            toolStripButtonGrid.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            toolStripTextBoxWidth.Text = null;
            toolStripTextBoxHeight.Text = null;
            clickCount = 0;
            paintPoints.Clear();
            Refresh();
        }
        #endregion
        
        #region Make the drawing image 

        /// <summary>
        /// When MaskImage returns null because the path has no size, the previous cut-out and its
        /// size boxes stay as they were.
        /// </summary>
        private void toolStripButtonMakeImage_Click(object sender, EventArgs e) {
            Bitmap masked = MaskImage(mainImage, paintPoints);
            if (masked != null) {
                pictureBoxCopy.Image = masked;
                madeImage = new Bitmap(masked);
                pictureBoxCopy.Size = masked.Size;
            }

            if (pictureBoxCopy.Image != null) {
                // The ratio and the two text boxes are what the size text boxes use later.
                madeImageRatio = (float) madeImage.Width/(float) madeImage.Height;
                toolStripTextBoxWidth.Text = madeImage.Width.ToString();
                toolStripTextBoxHeight.Text = madeImage.Height.ToString();
            }
        }

        private Bitmap MaskImage(Bitmap original, List<Point> points) {
            // The bitmap spans from the origin to the path's far corner (Right and Bottom are used
            // as width and height), times 1.5. For bounds Left 50, Top 40, Width 100, Height 80
            // that is 150 × 120, so 225 × 180; an empty path has bounds 0,0,0,0 and gets the
            // warning.
            RectangleF bounds = drawPath.GetBounds();
            RectangleF bBox = new RectangleF(bounds.Left, drawPath.GetBounds().Top, drawPath.GetBounds().Right, drawPath.GetBounds().Bottom);

            if ((int) bBox.Width*(int) bBox.Height == 0) {
                MessageBox.Show("Sticky content view should be longer than 0", "Invalid operation", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return null;
            }
            Bitmap b = new Bitmap((int) (bBox.Width*1.5), (int) (bBox.Height*1.5));
            using (Graphics g = Graphics.FromImage(b)) {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(System.Drawing.Color.Transparent);
                // The texture brush tiles mainImage from the origin, so each filled pixel takes
                // the image pixel at the same coordinates; only the path's region is filled, and
                // the rest stays transparent.
                using (Brush brush = new TextureBrush(original)) {
                    g.FillRegion(brush, new Region(drawPath));
                }
            }

            // The masked bitmap is passed to ImageCropper.CropImage, and its result is the
            // cut-out.
            return ImageCropper.CropImage(b);
        } // mask image routine          
        #endregion

        #region Delete one step drawing

        private GraphicsPath FilterPathPoints(GraphicsPath path) {
            PathData data = path.PathData;
            PointF previous = new Point(-1, -1);
            GraphicsPath xPath = new GraphicsPath();

            foreach (PointF point in data.Points) {
                if (previous.X == -1) {
                    previous = point;
                    continue;
                }
                if (point.X != previous.X) {
                    xPath.AddLine(previous, point);
                    previous = point;
                }
            }
            xPath.CloseFigure();
            data = xPath.PathData;
            previous = new Point(-1, -1);
            GraphicsPath yPath = new GraphicsPath();
            foreach (PointF point in data.Points) {
                if (previous.Y == -1) {
                    previous = point;
                    continue;
                }
                if (point.Y != previous.Y) {
                    yPath.AddLine(previous, point);
                    previous = point;
                }
            }

            yPath.CloseFigure();
            return yPath;
        }

        // Takes off the step that ends at lastPoint (one point for a line, three for a Bezier segment)
        // and the clicked point that made it.
        private GraphicsPath RemoveLastStep(GraphicsPath path, PointF lastPoint) {
            // end is the last place the given point appears. When its type, with flag bits masked
            // off, is Bezier, it and the two control points before it are removed; otherwise only
            // that one point goes. For a single curve of 10 points, end 9 gives start 7, leaving 7
            // points. A result with fewer than 2 points gives null.
            paintPoints.RemoveAt(paintPoints.Count - 1);
            List<PointF> points = new List<PointF>(path.PathPoints);
            List<byte> types = new List<byte>(path.PathTypes);
            int end = points.LastIndexOf(lastPoint);
            int start = Math.Max(0, end - ((types[end] & (byte) PathPointType.PathTypeMask) == (byte) PathPointType.Bezier ? 2 : 0));
            points.RemoveRange(start, end - start + 1);
            types.RemoveRange(start, end - start + 1);
            if (points.Count < 2) {
                return null;
            }
            return new GraphicsPath(points.ToArray(), types.ToArray());
        }

        /// <summary>
        /// Toggles the flag and its highlight; DrawGrid then either draws the grid or erases it.
        /// </summary>
        private void toolStripButtonGrid_Click(object sender, EventArgs e) {
            if (isGridVisible) {
                isGridVisible = false;
                toolStripButtonGrid.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            }
            else {
                isGridVisible = true;
                toolStripButtonGrid.BackColor = System.Drawing.Color.GreenYellow;
            }
            DrawGrid();
        }

        /// <summary>
        /// The grid is 100 horizontal and 100 vertical lines, 10 pixels apart, covering 1000 × 1000
        /// pixels, drawn on screen only. Turning it off repaints the control, which erases the grid
        /// along with the marks, so the path is drawn again with a 3-pixel pen.
        /// </summary>
        private void DrawGrid() {
            using (Graphics graphics = pictureBoxMain.CreateGraphics()) {
                gridGraphics = graphics;
                if (isGridVisible) {
                    const int lineCount = 100;
                    const int spacing = 10;
                    Pen pen = new Pen(System.Drawing.Color.LightSteelBlue, 0.5F);
                    for (int x = 0; x < lineCount; x++)
                        gridGraphics.DrawLine(pen, 0, x*spacing, lineCount*spacing, x*spacing);
                    for (int y = 0; y < lineCount; y++)
                        gridGraphics.DrawLine(pen, y*spacing, 0, y*spacing, lineCount*spacing);
                }
                else {
                    gridGraphics.Dispose();
                    pictureBoxMain.Refresh();

                    if (mainGraphics != null) {
                        mainGraphics.DrawPath(new Pen(toolStripButtonColor.BackColor, 3F), drawPath);
                    }
                }
            }
        }

        /// <summary>
        /// Method to draw background grids.
        /// </summary>
        /// <param name="sender">Object sending this event</param>
        /// <param name="e">Event arguments</param>
        private void GridPanel_Paint(object sender, PaintEventArgs e) {
            gridGraphics = e.Graphics;
            if (isGridVisible) {
                const int lineCount = 100;
                const int spacing = 10;
                Pen pen = new Pen(System.Drawing.Color.LightSteelBlue, 0.5F);
                for (int x = 0; x < lineCount; x++) {
                    gridGraphics.DrawLine(pen, 0, x*spacing, lineCount*spacing, x*spacing);
                }
                for (int y = 0; y < lineCount; y++) {
                    gridGraphics.DrawLine(pen, y*spacing, 0, y*spacing, lineCount*spacing);
                }
            }
            else {
                gridGraphics.Clear(System.Drawing.Color.White);
            }
        }
        #endregion
        
        #region RESIZE ROUTINE

        /// <summary>
        /// Returns a new bitmap of exactly deWidth × deHeight; a null source gives a blank bitmap
        /// of that size, and Bitmap's constructor throws for a zero or negative size.
        /// </summary>
        public static Bitmap StretchImage(Image source, int deWidth, int deHeight) {
            Rectangle rect = new Rectangle(0, 0, deWidth, deHeight);
            Bitmap bmp = new Bitmap(deWidth, deHeight);
            if (source != null) {
                // A bitmap made under Mono's libgdiplus has no resolution (0 dpi), which SetResolution refuses.
                if (source.HorizontalResolution > 0)
                    bmp.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                using (Graphics g = Graphics.FromImage(bmp)) {
                    // SourceCopy writes source pixels, alpha included, instead of blending them
                    // with the empty bitmap.
                    g.CompositingMode = CompositingMode.SourceCopy;
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                    using (ImageAttributes wrapMode = new ImageAttributes()) {
                        // Mirrored tiling lets bicubic sampling at the edges read copies of edge
                        // pixels rather than transparent ones, which avoids a faint border.
                        wrapMode.SetWrapMode(WrapMode.TileFlipXY);
                        g.DrawImage(source, rect, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, wrapMode);
                    }
                }
            }

            return bmp;
        }
        #endregion        
        
        #region Save the present image

        private void toolStripButtonSaveAs_Click(object sender, EventArgs e) {
            SaveFile();
        }

        /// <summary>
        /// Only PNG is offered. A chosen path equal to the opened file is refused; otherwise the
        /// file is written and becomes the target for later Save clicks.
        /// </summary>
        private void SaveFile() {
            SaveFileDialog saveFile = new SaveFileDialog();
            // set a default file name
            saveFile.FileName = "";
            // set filters - this can be done in properties as well
            saveFile.InitialDirectory = "";
            saveFile.Filter = "Pg Bitmap file (*.png)|*.png";
            saveFile.FilterIndex = 1;
            saveFile.Title = "Save as you like...";
            saveFile.RestoreDirectory = true;
            saveFile.OverwritePrompt = true;
            saveFile.CheckPathExists = true;

            DialogResult result = saveFile.ShowDialog();

            if (result != DialogResult.OK) {
                return;
            }

            if (saveFile.FileName != openedPath) {
                SaveToFile(saveFile.FileName);
                savePath = saveFile.FileName;
                return;
            }

            MessageBox.Show("You are not allowed to change the extesion of the saved image..",
                "Invalid operation", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void SaveToFile(string fileName) {
            // The bounds are taken from the current path, in main-box coordinates.
            System.Drawing.RectangleF bBox = drawPath.GetBounds();
            Point location = pictureBoxCopy.Location;
            Rectangle rect = new Rectangle(location.X, pictureBoxCopy.Location.Y, pictureBoxCopy.Width, pictureBoxCopy.Height);
            saveCanvas = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);


            saveImage = null;
            if (pictureBoxCopy.Image != null) {
                // A copy is saved, so the bitmap shown in pictureBoxCopy is not the one being
                // encoded.
                saveImage = new Bitmap(pictureBoxCopy.Image);
            }
            using (Graphics g = Graphics.FromImage(saveCanvas)) {
                if (saveImage == null) {
                    MessageBox.Show("There is nothing to save.", "Save File", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else {
                    // The file gets the whole copy-box image; the drawing below then puts the part
                    // of it inside the path bounds into saveCanvas at the origin, in memory only.
                    saveImage.Save(fileName);
                    Rectangle dstRect = new Rectangle(0, 0, (int) bBox.Width, (int) bBox.Height);
                    g.DrawImage(saveImage, dstRect, bBox, GraphicsUnit.Pixel);
                }
            }
        }
        #endregion
        
        
        #region Undo operation

        private void toolStripButtonUndo_Click(object sender, EventArgs e) {
            // Undo of the first curve (four points whose path ends in a Bezier), or with fewer
            // than three points, clears everything. Otherwise the last step and the last click are
            // removed, the control is repainted, and the remaining path is drawn again.
            if (paintPoints.Count == 4 && drawPath.PathData.Types[drawPath.PointCount - 1] == (byte) PathPointType.Bezier) {
                clickCount = 0;
                paintPoints.Clear();
                drawPath.Reset();
                pictureBoxMain.Refresh();
            }
            else if (paintPoints.Count < 3) {
                clickCount = 0;
                paintPoints.Clear();
                drawPath.Reset();
                pictureBoxMain.Refresh();
            }
            else if (drawPath != null && drawPath.PointCount != 0) {
                clickCount = 0;
                drawPath = RemoveLastStep(drawPath, drawPath.GetLastPoint());
                pictureBoxMain.Refresh();
                if (drawPath != null) {
                    mainGraphics.DrawPath(new Pen(toolStripButtonColor.BackColor, 1), drawPath);
                    mainGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                }
                else {
                    // RemoveLastStep returned null because fewer than two path points were left,
                    // so no clicks are kept either.
                    paintPoints.Clear();
                }
            }
            else {
                clickCount = 0;
                paintPoints.Clear();
                if (drawPath != null) {
                    drawPath.Reset();
                }
                pictureBoxMain.Refresh();
            }
            // Refresh wiped the grid from the screen as well, so it is drawn again when switched
            // on.
            if (isGridVisible) {
                DrawGrid();
            }
        }
        #endregion
        
        #region Put curved line to the shape

        /// <summary>
        /// Rebuilds the path point by point. A point equal to the next one is kept once with its
        /// own type, and the copy is skipped: for the points P3 (Bezier) and P3 (Start), only P3 as
        /// Bezier is kept, so the next segment continues the same figure. A Start point lying
        /// between two points of the same type is dropped, which joins the figures. The last point
        /// is always kept.
        /// </summary>
        private GraphicsPath SimplifyPath(GraphicsPath path) {
            int index = 0;
            int count = 0;
            List<PointF> points = new List<PointF>();
            List<byte> types = new List<byte>();
            while (index < path.PointCount) {
                if (index != path.PointCount - 1 && path.PathData.Points[index] != path.PathData.Points[index + 1]) {
                    bool redundant = index > 0
                                     && path.PathData.Types[index - 1] == path.PathData.Types[index + 1]
                                     && path.PathData.Types[index] == (byte) PathPointType.Start;
                    if (!redundant) {
                        points.Add(path.PathData.Points[index]);
                        types.Add(path.PathData.Types[index]);
                    }
                }
                else if (index != path.PointCount - 1) {
                    // repeated point: keep it once and skip the copy
                    points.Add(path.PathData.Points[index]);
                    types.Add(path.PathData.Types[index]);
                    index++;
                }
                else {
                    points.Add(path.PathData.Points[index]);
                    types.Add(path.PathData.Types[index]);
                }
                index++;
            }
            count = points.Count;

            PointF[] pF = new PointF[count];
            Byte[] tF = new Byte[count];

            for (int i = 0; i <= count - 1; i++) {
                pF[i] = points[i];
                tF[i] = types[i];
            }
            return new GraphicsPath(pF, tF);
        }

        #endregion
        
        #region Handle Ctrl+V Onto the Main Image and ctrl+C on pictureBoxCopy Image

        private void ClockOptionsForm_KeyDown(object sender, KeyEventArgs e) {
            // Ctrl+V is checked first and returns, so a key event never does both.
            if (e.Control && e.KeyCode == Keys.V) {
                PasteImage();
                return;
            }

            if (e.Control && e.KeyCode == Keys.C) {
                CopyImage();
            }
        }

        private void CopyImage() {
            Image img = pictureBoxCopy.Image;
            if (img != null) {
                // A fresh bitmap goes to the clipboard, independent of the image the picture box
                // holds.
                Bitmap bitmap = new Bitmap(pictureBoxCopy.Image);
                Clipboard.SetData(DataFormats.Bitmap, bitmap);
            }
        }

        private void PasteImage() {
            IDataObject data = Clipboard.GetDataObject();
            // Bitmap data on the clipboard takes priority over a copied file list. Pasting leaves
            // drawPath, paintPoints and openedPath as they were, unlike Open.
            if (Clipboard.ContainsImage()) {
                rotationCount = 0;
                rotatedImage = null;
                originalImage = Clipboard.GetImage();

                ResetLayout(originalImage.Width, originalImage.Height);
                mainImage = StretchImage(originalImage, pictureBoxMain.Width, pictureBoxMain.Height);

                pictureBoxMain.Image = mainImage;

                mainGraphics?.Dispose();
                mainGraphics = pictureBoxMain.CreateGraphics();
                mainGraphics.DrawImage(mainImage, new Point(0, 0));
                mainRatio = (float) pictureBoxMain.Width/(float) pictureBoxMain.Height;
                return;
            }

            if (data.GetDataPresent(DataFormats.FileDrop)) {
                string[] fileNames = (string[]) data.GetData(DataFormats.FileDrop);
                // Each image file in the list is loaded in turn, so the last decodable one is what
                // stays on screen.
                foreach (string fileName in fileNames) {
                    if (IsImageFile(fileName)) {
                        rotationCount = 0;
                        rotatedImage = null;
                        originalImage = Image.FromFile(fileName);

                        ResetLayout(originalImage.Width, originalImage.Height);
                        mainImage = StretchImage(originalImage, pictureBoxMain.Width, pictureBoxMain.Height);

                        pictureBoxMain.Image = mainImage;

                        mainGraphics?.Dispose();
                        mainGraphics = pictureBoxMain.CreateGraphics();
                        mainGraphics.DrawImage(mainImage, new Point(0, 0));
                        mainRatio = (float) pictureBoxMain.Width/(float) pictureBoxMain.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the whole file just to test it; any exception means it is not an image, and the
        /// using block closes the file again.
        /// </summary>
        private bool IsImageFile(string fileName) {
            try {
                using (Image img = Image.FromFile(fileName)) {
                    return true;
                }
            } catch (Exception) {
                return false;
            }
        }

        #endregion
        
        #region Handle right mouse click against pictureBoxCopy
        private void pictureBoxCopy_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Right) {
                return;
            }
            // The menu is not attached to the box, so it is shown by hand at the cursor's screen
            // position.
            contextMenuStripCopyPaste.Show(Control.MousePosition);
        } // copy to clipboard on right click

        private void copyImageToClipboardToolStripMenuItem_Click(object sender, EventArgs e) {
            CopyImage();
        }
        #endregion
        #region Redraw on mouse wheel and scroll
        /// <summary>
        /// Marks drawn on screen do not survive a repaint, so the path and every click dot are
        /// drawn again, then the grid if it is on.
        /// </summary>
        private void ClockOptionsForm_MouseWheel(object sender, MouseEventArgs e) {
            if (mainGraphics != null) {
                Pen pointPen = new Pen(toolStripButtonColor.BackColor, 2);
                Pen pathPen = new Pen(toolStripButtonColor.BackColor, 1);
                mainGraphics.DrawPath(pathPen, drawPath);
                foreach (Point point in paintPoints) {
                    mainGraphics.DrawArc(pointPen, point.X, point.Y, 1, 1, 0, 360);
                }
            }
            if (isGridVisible) {
                DrawGrid();
            }
        }
        #endregion

        /// <summary>
        /// Same redraw as the mouse wheel handler: the path, the click dots, then the grid if it is
        /// on.
        /// </summary>
        private void ClockOptionsForm_Scroll(object sender, ScrollEventArgs e) {
            if (mainGraphics != null) {
                Pen pointPen = new Pen(toolStripButtonColor.BackColor, 2);
                Pen pathPen = new Pen(toolStripButtonColor.BackColor, 1);
                mainGraphics.DrawPath(pathPen, drawPath);
                foreach (Point point in paintPoints) {
                    mainGraphics.DrawArc(pointPen, point.X, point.Y, 1, 1, 0, 360);
                }
            }
            if (isGridVisible) {
                DrawGrid();
            }
        }

        #region rotate the image and autosize pictureBoxCopy according to text entered in text box widths and height


        private void toolStripButtonRotate_Click(object sender, EventArgs e) {
            if (mainImage != null) {
                // This is the same bitmap pictureBoxMain shows, so RotateFlip turns it in place by
                // 270° clockwise, a quarter turn counter-clockwise.
                Bitmap rotated = mainImage;
                rotated.RotateFlip(RotateFlipType.Rotate270FlipNone);
                rotationCount++;

                float ratio = (float) rotated.Width/(float) rotated.Height;
                // The rotated image is stretched to the box width at its new aspect: 493 × 394
                // turns into 394 × 493, a ratio of about 0.8, so the height is round(493 / 0.8) =
                // 617.
                string newHeight = Math.Round(pictureBoxMain.Width/ratio).ToString();

                rotated = StretchImage(rotated, pictureBoxMain.Width, int.Parse(newHeight));
                // RefreshPanel drops the drawing and sets the box back to its default size before
                // the layout is recomputed for the new aspect.
                RefreshPanel();

                foreach (Screen screen in Screen.AllScreens) {
                    if (screen.Bounds.Contains(Bounds) || pictureBoxMain.Bottom < Bottom) {
                        ResetLayout(rotated.Width, rotated.Height);
                    }
                }
                mainImage = rotated;
                pictureBoxMain.Image = mainImage;
                pictureBoxMain.Size = mainImage.Size;
                pictureBoxCopy.Size = mainImage.Size;
                mainGraphics?.Dispose();
                mainGraphics = pictureBoxMain.CreateGraphics();
                mainGraphics.DrawImage(mainImage, new Point(0, 0));
                mainRatio = (float) pictureBoxMain.Width/(float) pictureBoxMain.Height;
            }
        }

        private static Bitmap RotateImage(Image inputImage) {
            // Works on a copy, so the input image is left unturned.
            Bitmap outputImage = new Bitmap(inputImage);
            outputImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
            return outputImage;
        }

        /// <summary>
        /// Puts the window and main box back to their load-time sizes and drops all drawing state,
        /// including the cut-out.
        /// </summary>
        private void RefreshPanel() {
            Top = windowTop;
            Height = windowHeight - windowTop;
            pictureBoxMain.Width = defaultWidth;
            pictureBoxMain.Height = defaultHeight;
            toolStripTextBoxWidth.Text = null;
            toolStripTextBoxHeight.Text = null;
            clickCount = 0;
            paintPoints.Clear();
            ClearAll();
            Refresh();
        }

        private void toolStripTextBoxWidth_MouseLeave(object sender, EventArgs e) {
            int width;
            // Typed widths that are not positive integers, or that come before any cut-out exists,
            // are ignored. With a ratio of 1.5, a width of 300 gives a height of 200.
            if (madeImageRatio != 0 && int.TryParse(toolStripTextBoxWidth.Text, out width) && width > 0) {
                toolStripTextBoxHeight.Text = Math.Round(width/madeImageRatio).ToString();

                Bitmap resized = StretchImage(madeImage, width, int.Parse(toolStripTextBoxHeight.Text));
                pictureBoxCopy.Image = resized;
                pictureBoxCopy.Size = resized.Size;
            }
        }

        private void toolStripTextBoxHeight_MouseLeave(object sender, EventArgs e) {
            int height;
            // The mirror of the width handler: a height of 200 with a ratio of 1.5 gives a width
            // of 300, stretched from madeImage.
            if (madeImageRatio != 0 && int.TryParse(toolStripTextBoxHeight.Text, out height) && height > 0) {
                toolStripTextBoxWidth.Text = Math.Round(height*madeImageRatio).ToString();

                Bitmap resized = StretchImage(madeImage, int.Parse(toolStripTextBoxWidth.Text), height);
                pictureBoxCopy.Image = resized;
                pictureBoxCopy.Size = resized.Size;
            }
        }

        private void toolStripTextBoxWidth_Click(object sender, EventArgs e) {
        }
        #endregion


        #region resize image
        private void toolStripButtonIncreaseImgSize_Click(object sender, EventArgs e) {
            Image img = pictureBoxMain.Image;
            if (img != null) {
                clickCount = 0;
                paintPoints.Clear();
                ClearAll();
                // The new size is built from originalImage rather than the displayed image. The
                // loop replays rotationCount quarter turns: with 2, the first pass turns the copy
                // and the second pass turns that result.
                Bitmap image = new Bitmap(originalImage);

                if (rotationCount != 0) {
                    for (int i = 1; i <= rotationCount; i++) {
                        if (rotatedImage == null) {
                            rotatedImage = image;
                        }
                        image = RotateImage(rotatedImage);
                        rotatedImage = image;
                    }
                }

                // The new width is 5% more than the current width, with the height from mainRatio:
                // 493 gives 518.
                string newWidth = Math.Round(pictureBoxMain.Width*1.05).ToString();
                string newHeight = Math.Round(pictureBoxMain.Width*1.05/mainRatio).ToString();

                // Growth is allowed only while the main box's right edge stays left of
                // pictureBoxCopy. From left 12 and width 493, clicks give 518, 544 and 571; the
                // next, 600, reaches 612, which is not below 600.
                if (int.Parse(newWidth) + pictureBoxMain.Left < pictureBoxCopy.Left) {
                    image = StretchImage(image, int.Parse(newWidth), int.Parse(newHeight));
                    RefreshPanel();
                    pictureBoxMain.Size = mainImage.Size;
                    pictureBoxCopy.Size = mainImage.Size;
                    mainImage = image;
                    pictureBoxMain.Image = mainImage;
                    pictureBoxMain.Size = mainImage.Size;
                    pictureBoxCopy.Size = mainImage.Size;
                    mainGraphics?.Dispose();
                    mainGraphics = pictureBoxMain.CreateGraphics();
                    mainGraphics.DrawImage(mainImage, new Point(0, 0));
                    rotatedImage = null;
                    return;
                }
                rotatedImage = null;
                MessageBox.Show("Image cannot be resized larger than the original", "Invalid operation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        } // increase custom size by 5%



        private void toolStripButtonDecreaseImgSize_Click(object sender, EventArgs e) {
            Image img = pictureBoxMain.Image;
            if (img != null) {
                clickCount = 0;
                paintPoints.Clear();
                ClearAll();
                // Rebuilt from originalImage with the same rotation replay as the increase button,
                // so shrinking does not stack resampling loss.
                Bitmap image = new Bitmap(originalImage);

                if (rotationCount != 0) {
                    for (int i = 1; i <= rotationCount; i++) {
                        if (rotatedImage == null) {
                            rotatedImage = image;
                        }
                        image = RotateImage(rotatedImage);
                        rotatedImage = image;
                    }
                }

                // The new width is 5% less than the current width, with the height from mainRatio:
                // 493 gives 468.
                string newWidth = Math.Round(pictureBoxMain.Width*0.95).ToString();
                string newHeight = Math.Round(pictureBoxMain.Width*0.95/mainRatio).ToString();

                // Shrinking goes ahead only while the current box still has a positive area.
                if (pictureBoxMain.Width*pictureBoxMain.Height > 0) {
                    image = StretchImage(image, int.Parse(newWidth), int.Parse(newHeight));
                    RefreshPanel();
                    pictureBoxMain.Size = mainImage.Size;
                    pictureBoxCopy.Size = mainImage.Size;
                    mainImage = image;
                    pictureBoxMain.Image = mainImage;
                    pictureBoxMain.Size = mainImage.Size;
                    pictureBoxCopy.Size = mainImage.Size;
                    mainGraphics?.Dispose();
                    mainGraphics = pictureBoxMain.CreateGraphics();
                    mainGraphics.DrawImage(mainImage, new Point(0, 0));
                    rotatedImage = null;
                    return;
                }
                rotatedImage = null;
                MessageBox.Show("Image cannot be resized larger than the original", "Invalid operation",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        } // decrease custom size by 5%

#endregion
    }
}
