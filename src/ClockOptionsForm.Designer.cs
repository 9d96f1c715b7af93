namespace StickyNotes {
    public partial class ClockOptionsForm {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpen;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;
        private System.Windows.Forms.ToolStripButton toolStripButtonUndo;
        private System.Windows.Forms.ToolStripButton toolStripButtonUndoAll;
        private System.Windows.Forms.ToolStripButton toolStripButtonCurve;
        private System.Windows.Forms.ToolStripButton toolStripButtonLine;
        private System.Windows.Forms.ToolStripButton toolStripButtonGrid;
        private System.Windows.Forms.ToolStripButton toolStripButtonMakeImage;
        private System.Windows.Forms.PictureBox pictureBoxMain;
        private System.Windows.Forms.PictureBox pictureBoxCopy;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripButton toolStripButtonColor;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveAs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCopyPaste;
        private System.Windows.Forms.ToolStripMenuItem copyImageToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonRotate;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxHeight;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxWidth;
        private System.Windows.Forms.ToolStripButton toolStripButtonIncreaseImgSize;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonDecreaseImgSize;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(ClockOptionsForm));
            toolStripTextBoxWidth = new System.Windows.Forms.ToolStripTextBox();
            // 
            // toolStrip1
            // 
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            toolStripButtonRotate = new System.Windows.Forms.ToolStripButton();
            toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            toolStripButtonSaveAs = new System.Windows.Forms.ToolStripButton();
            toolStripButtonUndo = new System.Windows.Forms.ToolStripButton();
            toolStripButtonUndoAll = new System.Windows.Forms.ToolStripButton();
            toolStripButtonColor = new System.Windows.Forms.ToolStripButton();
            toolStripButtonGrid = new System.Windows.Forms.ToolStripButton();
            toolStripButtonCurve = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLine = new System.Windows.Forms.ToolStripButton();
            toolStripButtonMakeImage = new System.Windows.Forms.ToolStripButton();
            toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            toolStripTextBoxHeight = new System.Windows.Forms.ToolStripTextBox();
            toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            toolStripButtonIncreaseImgSize = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonDecreaseImgSize = new System.Windows.Forms.ToolStripButton();
            // 
            // openFileDialog1
            // 
            openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            // 
            // pictureBoxCopy
            // 
            pictureBoxCopy = new System.Windows.Forms.PictureBox();
            // 
            // pictureBoxMain
            // 
            pictureBoxMain = new System.Windows.Forms.PictureBox();
            // 
            // contextMenuStripCopyPaste
            // 
            contextMenuStripCopyPaste = new System.Windows.Forms.ContextMenuStrip(components);
            copyImageToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCopy).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxMain).BeginInit();
            contextMenuStripCopyPaste.SuspendLayout();
            SuspendLayout();
            // 
            // toolStripTextBoxWidth
            // 
            toolStripTextBoxWidth.Name = StringDecoder.pd("");
            toolStripTextBoxWidth.Size = new System.Drawing.Size(50, 25);
            toolStripTextBoxWidth.Click += toolStripTextBoxWidth_Click;
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(
                new System.Windows.Forms.ToolStripItem[]
                    {
                        toolStripButtonOpen, toolStripButtonIncreaseImgSize, toolStripSeparator1, toolStripButtonDecreaseImgSize,
                        toolStripLabel1, toolStripButtonRotate, toolStripButtonSave, toolStripButtonSaveAs, toolStripButtonUndo,
                        toolStripButtonUndoAll, toolStripButtonColor, toolStripButtonGrid, toolStripButtonCurve, toolStripButtonLine,
                        toolStripButtonMakeImage, toolStripTextBoxWidth, toolStripLabel2, toolStripTextBoxHeight, toolStripLabel3
                    });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = StringDecoder.pd("");
            toolStrip1.Size = new System.Drawing.Size(1180, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = StringDecoder.pd("");
            // 
            // toolStripButtonOpen
            // 
            toolStripButtonOpen.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.open));
            toolStripButtonOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonOpen.Name = StringDecoder.pd("");
            toolStripButtonOpen.Size = new System.Drawing.Size(56, 22);
            toolStripButtonOpen.Text = StringDecoder.pd("");
            toolStripButtonOpen.Click += toolStripButtonOpen_Click;
            // 
            // toolStripButtonRotate
            // 
            toolStripButtonRotate.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.pd(""))));
            toolStripButtonRotate.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRotate.Name = StringDecoder.pd("");
            toolStripButtonRotate.Size = new System.Drawing.Size(61, 22);
            toolStripButtonRotate.Text = StringDecoder.pd("");
            toolStripButtonRotate.Click += toolStripButtonRotate_Click;
            // 
            // toolStripButtonSave
            // 
            toolStripButtonSave.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.pd(""))));
            toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSave.Name = StringDecoder.pd("");
            toolStripButtonSave.Size = new System.Drawing.Size(51, 22);
            toolStripButtonSave.Text = StringDecoder.pd("");
            toolStripButtonSave.Click += toolStripButtonSave_Click;
            // 
            // toolStripButtonSaveAs
            // 
            toolStripButtonSaveAs.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.saveas));
            toolStripButtonSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSaveAs.Name = StringDecoder.pd("");
            toolStripButtonSaveAs.Size = new System.Drawing.Size(67, 22);
            toolStripButtonSaveAs.Text = StringDecoder.pd("");
            toolStripButtonSaveAs.Click += toolStripButtonSaveAs_Click;
            // 
            // toolStripButtonUndo
            // 
            toolStripButtonUndo.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.redo));
            toolStripButtonUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonUndo.Name = StringDecoder.pd("");
            toolStripButtonUndo.Size = new System.Drawing.Size(54, 22);
            toolStripButtonUndo.Text = StringDecoder.pd("");
            toolStripButtonUndo.Click += toolStripButtonUndo_Click;
            // 
            // toolStripButtonUndoAll
            // 
            toolStripButtonUndoAll.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.pd(""))));
            toolStripButtonUndoAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonUndoAll.Name = StringDecoder.pd("");
            toolStripButtonUndoAll.Size = new System.Drawing.Size(58, 22);
            toolStripButtonUndoAll.Text = StringDecoder.pd("");
            toolStripButtonUndoAll.Click += toolStripButtonUndoAll_Click;
            // 
            // toolStripButtonColor
            // 
            toolStripButtonColor.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.color));
            toolStripButtonColor.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonColor.Name = StringDecoder.pd("");
            toolStripButtonColor.Size = new System.Drawing.Size(55, 22);
            toolStripButtonColor.Text = StringDecoder.pd("");
            toolStripButtonColor.ToolTipText = StringDecoder.pd("");
            toolStripButtonColor.Click += toolStripButtonColor_Click;
            // 
            // toolStripButtonGrid
            // 
            toolStripButtonGrid.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.pd(""))));
            toolStripButtonGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonGrid.Name = StringDecoder.pd("");
            toolStripButtonGrid.Size = new System.Drawing.Size(49, 22);
            toolStripButtonGrid.Text = StringDecoder.pd("");
            toolStripButtonGrid.Click += toolStripButtonGrid_Click;
            // 
            // toolStripButtonCurve
            // 
            toolStripButtonCurve.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.curve));
            toolStripButtonCurve.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonCurve.Name = StringDecoder.pd("");
            toolStripButtonCurve.Size = new System.Drawing.Size(57, 22);
            toolStripButtonCurve.Text = StringDecoder.pd("");
            toolStripButtonCurve.Click += toolStripButtonCurve_Click;
            // 
            // toolStripButtonLine
            // 
            toolStripButtonLine.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.line));
            toolStripButtonLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLine.Name = StringDecoder.pd("");
            toolStripButtonLine.Size = new System.Drawing.Size(49, 22);
            toolStripButtonLine.Text = StringDecoder.pd("");
            toolStripButtonLine.Click += toolStripButtonLine_Click;
            // 
            // toolStripButtonMakeImage
            // 
            toolStripButtonMakeImage.Image = ((System.Drawing.Image)(StickyArt.Properties.Resources.makeimage));
            toolStripButtonMakeImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMakeImage.Name = StringDecoder.pd("");
            toolStripButtonMakeImage.Size = new System.Drawing.Size(91, 22);
            toolStripButtonMakeImage.Text = StringDecoder.pd("");
            toolStripButtonMakeImage.Click += toolStripButtonMakeImage_Click;
            // 
            // toolStripLabel2
            // 
            toolStripLabel2.Name = StringDecoder.pd("");
            toolStripLabel2.Size = new System.Drawing.Size(39, 22);
            toolStripLabel2.Text = StringDecoder.pd("");
            // 
            // toolStripTextBoxHeight
            // 
            toolStripTextBoxHeight.Name = StringDecoder.pd("");
            toolStripTextBoxHeight.Size = new System.Drawing.Size(50, 25);
            // 
            // toolStripLabel3
            // 
            toolStripLabel3.Name = StringDecoder.pd("");
            toolStripLabel3.Size = new System.Drawing.Size(37, 22);
            toolStripLabel3.Text = StringDecoder.pd("");
            // 
            // toolStripButtonIncreaseImgSize
            // 
            toolStripButtonIncreaseImgSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonIncreaseImgSize.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.pd(""))));
            toolStripButtonIncreaseImgSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonIncreaseImgSize.Name = StringDecoder.pd("");
            toolStripButtonIncreaseImgSize.Size = new System.Drawing.Size(23, 22);
            toolStripButtonIncreaseImgSize.Text = StringDecoder.pd("");
            toolStripButtonIncreaseImgSize.Click += toolStripButtonIncreaseImgSize_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = StringDecoder.pd("");
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonDecreaseImgSize
            // 
            toolStripButtonDecreaseImgSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonDecreaseImgSize.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.pd(""))));
            toolStripButtonDecreaseImgSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonDecreaseImgSize.Name = StringDecoder.pd("");
            toolStripButtonDecreaseImgSize.Size = new System.Drawing.Size(23, 22);
            toolStripButtonDecreaseImgSize.Text = StringDecoder.pd("");
            toolStripButtonDecreaseImgSize.Click += toolStripButtonDecreaseImgSize_Click;
            // 
            // pictureBoxCopy
            // 
            pictureBoxCopy.Location = new System.Drawing.Point(600, 60);
            pictureBoxCopy.Name = StringDecoder.pd("");
            pictureBoxCopy.Size = new System.Drawing.Size(472, 423);
            pictureBoxCopy.TabIndex = 2;
            pictureBoxCopy.TabStop = false;
            // 
            // pictureBoxMain
            // 
            pictureBoxMain.Location = new System.Drawing.Point(12, 60);
            pictureBoxMain.Name = StringDecoder.pd("");
            pictureBoxMain.Size = new System.Drawing.Size(493, 423);
            pictureBoxMain.TabIndex = 1;
            pictureBoxMain.TabStop = false;
            // 
            // contextMenuStripCopyPaste
            // 
            contextMenuStripCopyPaste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {copyImageToClipboardToolStripMenuItem});
            contextMenuStripCopyPaste.Name = StringDecoder.pd("");
            contextMenuStripCopyPaste.Size = new System.Drawing.Size(152, 26);
            // 
            // copyImageToClipboardToolStripMenuItem
            // 
            copyImageToClipboardToolStripMenuItem.Name = StringDecoder.pd("");
            copyImageToClipboardToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            copyImageToClipboardToolStripMenuItem.Text = StringDecoder.pd("");
            copyImageToClipboardToolStripMenuItem.Click += copyImageToClipboardToolStripMenuItem_Click;
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.Name = StringDecoder.pd("");
            toolStripLabel1.Size = new System.Drawing.Size(38, 22);
            toolStripLabel1.Text = StringDecoder.pd("");
            // 
            // ClockOptionsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1180, 524);
            Controls.Add(pictureBoxCopy);
            Controls.Add(pictureBoxMain);
            Controls.Add(toolStrip1);
            Name = StringDecoder.pd("");
            Text = StringDecoder.pd("");
            Load += ClockOptionsForm_Load;
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCopy).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxMain).EndInit();
            contextMenuStripCopyPaste.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
