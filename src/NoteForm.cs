/*
 * Edits notes, each holding an id, an optional image file, memo text and a project name, through a
 * grid bound to a BindingSource that is filled from RecordStore by date, by project, or by date
 * and project together. Picking a row loads that note into the rich text box, the picture box and
 * the tool strip project box. Edits are tracked in the memoById and projectById maps and in a set
 * of flags: CheckChanges compares the maps with the stored record and sets memoChanged or
 * projectChanged, while image edits set imageEdited and the picture box event sets imageReplaced.
 * Before the row, date or project filter changes, or the form closes, an OK/Cancel box either
 * saves through SaveRecord or discards by clearing the maps and flags. The load methods append to
 * bs1, so callers clear it with ClearGrid before reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.IO;
using System.Data.SqlServerCe;


namespace StickyNotes
{
    public class NoteForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.ComboBox cb_chose;
        private System.Windows.Forms.DateTimePicker dateNow;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Button btn_delete;
        private System.Windows.Forms.Button btn_newwrite;
        private System.Windows.Forms.Button btn_write;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.RichTextBox rtb;
        private System.Windows.Forms.Panel panel1;
        private NotifyingPictureBox pb_noimg;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ContextMenuStrip cm_popupPic;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBox1;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.Button btn_bwrite;
        private System.Windows.Forms.Label label61;
        private System.Windows.Forms.ContextMenuStrip msMenu;
        private System.Windows.Forms.ToolStripMenuItem msMenu_Paste;
        private System.Windows.Forms.ToolStripMenuItem msMenu_Clear;

        /// <summary>
        /// Shared store used for LoadMaxId and DeleteRecord. Other queries create a fresh
        /// RecordStore. Callers refresh MaxID before comparing row ids with it: a row whose id is
        /// above MaxID is a placeholder that is not stored yet.
        /// </summary>
        private RecordStore sticky = new RecordStore();

        /// <summary>
        /// Row count noted by LoadGrid after filling. The adjustment depends on the branch: none
        /// for several records, minus one for a single record, plus one for a placeholder.
        /// </summary>
        int pnRowCount = 0;
        /// <summary>
        /// Id proposed for the next new note. SaveRecord resets it to 1 and date or project changes
        /// set it to 0. Btn_newwrite_Click compares it with MaxID + 1 to tell whether its
        /// placeholder row is already present.
        /// </summary>
        int newMemID = 1;
        /// <summary>
        /// Holds the NoteRecord items shown in the grid. LoadGrid, LoadByProject and
        /// SearchByDateAndProject only append to it.
        /// </summary>
        private BindingSource bs1 = new BindingSource();
        /// <summary>
        /// File name, relative to imgPath, of the shown note's image, or empty when it has none.
        /// SaveRecord deletes the file it names before writing a replacement under a new name.
        /// </summary>
        private string _UploadImgPath = "";
        /// <summary>
        /// Bitmap copy of the displayed picture, refreshed on every image change. SaveRecord writes
        /// this copy to disk rather than the displayed image.
        /// </summary>
        private Bitmap _cbb; // Picture clipboard 
        /// <summary>
        /// Current editor memo text keyed by note id, kept up to date by Rtb_TextChanged. An empty
        /// map tells the callers of CheckChanges that there is nothing to compare.
        /// </summary>
        private Dictionary<int, string> memoById = new Dictionary<int, string>();
        /// <summary>
        /// Current project text keyed by note id. ToolStripTextBox1_TextChanged rebuilds it so that
        /// it holds only the current note's entry.
        /// </summary>
        private Dictionary<int, string> projectById = new Dictionary<int, string>();
        /// <summary>
        /// Set only by user image actions: paste, Ctrl+X and the Clear menu item. Loading a row
        /// never sets it.
        /// </summary>
        private bool imageEdited;
        /// <summary>
        /// Set by the picture box's ImageChanged event, which also follows row loads. SaveRecord
        /// writes a new image file only when this and imageEdited are both true.
        /// </summary>
        private bool imageReplaced;
        private bool memoChanged;
        private bool projectChanged;
        /// <summary>
        /// One-shot flag set by SelectCurrentRow on an empty grid. The next deferred
        /// SelectionChanged consumes it and skips its prompt.
        /// </summary>
        private bool skipSavePrompt;
        /// <summary>
        /// True while the grid is being switched to a project view, so that the save paths reload
        /// by project instead of by date.
        /// </summary>
        private bool projectFilter;
        /// <summary>
        /// True during DateNow_ValueChanged, so that the OK branch of SelectionChanged leaves the
        /// reload to that handler.
        /// </summary>
        private bool dateChanging;
        /// <summary>
        /// True during Btn_bwrite_Click. The OK branch of SelectionChanged then skips reloading by
        /// project.
        /// </summary>
        private bool searching;
        /// <summary>
        /// Set by Btn_newwrite_Click and cleared at the end of its placeholder block. While it is
        /// set, SelectionChanged skips SelectCurrentRow and SavePendingChanges appends a
        /// placeholder row after reloading for today.
        /// </summary>
        private bool addingNew;
        /// <summary>
        /// Set when a SelectionChanged call is queued and cleared when it runs. CellClick returns
        /// early while it is set.
        /// </summary>
        private bool selectionPending;
        /// <summary>
        /// Id, as text, of the note the editor would save. It is emptied after a save, a discard or
        /// a delete, and CheckChanges then returns at once.
        /// </summary>
        string memID = "0";
        /// <summary>
        /// Id of the row last loaded into the editor. CheckChanges compares values only when memID
        /// equals it, and the two maps are keyed by its integer value.
        /// </summary>
        string currentID;
        string mainPath;
        /// <summary>
        /// Image folder under local application data. Image paths are built as imgPath + "\\" +
        /// file name.
        /// </summary>
        string imgPath;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                // Mono's ContextMenuStrip(IContainer) doesn't join the container, so components misses these.
                cm_popupPic.Dispose();
                msMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires the Click, Opening, FormClosing and Load
        /// handlers. The remaining handlers are attached in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.btn_bwrite = new System.Windows.Forms.Button();
            this.label61 = new System.Windows.Forms.Label();
            this.label62 = new System.Windows.Forms.Label();
            this.label63 = new System.Windows.Forms.Label();
            this.cb_chose = new System.Windows.Forms.ComboBox();
            this.dateNow = new System.Windows.Forms.DateTimePicker();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.btn_delete = new System.Windows.Forms.Button();
            this.btn_newwrite = new System.Windows.Forms.Button();
            this.btn_write = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.rtb = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pb_noimg = new NotifyingPictureBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cm_popupPic = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.msMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.msMenu_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.msMenu_Clear = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage1.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_noimg)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.cm_popupPic.SuspendLayout();
            this.msMenu.SuspendLayout();
            this.SuspendLayout();
            this.tabPage1.Controls.Add(this.groupBox7);
            this.tabPage1.Controls.Add(this.groupBox8);
            this.tabPage1.Controls.Add(this.dataGridView1);
            this.tabPage1.Controls.Add(this.rtb);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(937, 588);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.groupBox7.Controls.Add(this.btn_bwrite);
            this.groupBox7.Controls.Add(this.label61);
            this.groupBox7.Controls.Add(this.label62);
            this.groupBox7.Controls.Add(this.label63);
            this.groupBox7.Controls.Add(this.cb_chose);
            this.groupBox7.Controls.Add(this.dateNow);
            this.groupBox7.Location = new System.Drawing.Point(702, 28);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(225, 126);
            this.groupBox7.TabIndex = 4;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "";
            this.btn_bwrite.Location = new System.Drawing.Point(133, 91);
            this.btn_bwrite.Name = "btn_bwrite";
            this.btn_bwrite.Size = new System.Drawing.Size(75, 23);
            this.btn_bwrite.TabIndex = 5;
            this.btn_bwrite.Text = "";
            this.btn_bwrite.UseVisualStyleBackColor = true;
            this.btn_bwrite.Click += new System.EventHandler(this.Btn_bwrite_Click);
            this.label61.AutoSize = true;
            this.label61.ForeColor = System.Drawing.SystemColors.MenuText;
            this.label61.Location = new System.Drawing.Point(6, 96);
            this.label61.Name = "label61";
            this.label61.Size = new System.Drawing.Size(120, 12);
            this.label61.TabIndex = 4;
            this.label61.Text = "";
            this.label62.AutoSize = true;
            this.label62.Location = new System.Drawing.Point(5, 25);
            this.label62.Name = "label62";
            this.label62.Size = new System.Drawing.Size(65, 12);
            this.label62.TabIndex = 3;
            this.label62.Text = "";
            this.label63.AutoSize = true;
            this.label63.ForeColor = System.Drawing.SystemColors.MenuText;
            this.label63.Location = new System.Drawing.Point(5, 61);
            this.label63.Name = "label63";
            this.label63.Size = new System.Drawing.Size(77, 12);
            this.label63.TabIndex = 2;
            this.label63.Text = "";
            this.cb_chose.FormattingEnabled = true;
            this.cb_chose.Location = new System.Drawing.Point(87, 58);
            this.cb_chose.Name = "cb_chose";
            this.cb_chose.Size = new System.Drawing.Size(132, 20);
            this.cb_chose.TabIndex = 1;
            this.dateNow.Location = new System.Drawing.Point(87, 22);
            this.dateNow.Name = "dateNow";
            this.dateNow.Size = new System.Drawing.Size(120, 19);
            this.dateNow.TabIndex = 0;
            this.groupBox8.Controls.Add(this.btn_delete);
            this.groupBox8.Controls.Add(this.btn_newwrite);
            this.groupBox8.Controls.Add(this.btn_write);
            this.groupBox8.ForeColor = System.Drawing.SystemColors.Desktop;
            this.groupBox8.Location = new System.Drawing.Point(606, 25);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(90, 129);
            this.groupBox8.TabIndex = 3;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = StringDecoder.Decode("Aŧɫ͵");
            this.btn_delete.Location = new System.Drawing.Point(8, 94);
            this.btn_delete.Name = "btn_delete";
            this.btn_delete.Size = new System.Drawing.Size(75, 23);
            this.btn_delete.TabIndex = 2;
            this.btn_delete.Text = "";
            this.btn_delete.UseVisualStyleBackColor = true;
            this.btn_delete.Click += new System.EventHandler(this.Btn_delete_Click);
            this.btn_newwrite.Location = new System.Drawing.Point(8, 23);
            this.btn_newwrite.Name = "btn_newwrite";
            this.btn_newwrite.Size = new System.Drawing.Size(75, 23);
            this.btn_newwrite.TabIndex = 1;
            this.btn_newwrite.Text = StringDecoder.Decode("Mŧɶ");
            this.btn_newwrite.UseVisualStyleBackColor = true;
            this.btn_newwrite.Click += new System.EventHandler(this.Btn_newwrite_Click);
            this.btn_write.Location = new System.Drawing.Point(8, 58);
            this.btn_write.Name = "btn_write";
            this.btn_write.Size = new System.Drawing.Size(75, 23);
            this.btn_write.TabIndex = 0;
            this.btn_write.Text = StringDecoder.Decode("WŢɴͤ");
            this.btn_write.UseVisualStyleBackColor = true;
            this.btn_write.Click += new System.EventHandler(this.Btn_write_Click);
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(10, 405);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new System.Drawing.Size(590, 166);
            this.dataGridView1.TabIndex = 2;
            this.rtb.Location = new System.Drawing.Point(606, 160);
            this.rtb.Name = "rtb";
            this.rtb.Size = new System.Drawing.Size(321, 411);
            this.rtb.TabIndex = 1;
            this.rtb.Text = "";
            this.panel1.Controls.Add(this.pb_noimg);
            this.panel1.Location = new System.Drawing.Point(10, 15);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(590, 384);
            this.panel1.TabIndex = 0;
            this.pb_noimg.Image = null;
            this.pb_noimg.Location = new System.Drawing.Point(14, 13);
            this.pb_noimg.Name = "pb_noimg";
            this.pb_noimg.Size = new System.Drawing.Size(561, 359);
            this.pb_noimg.TabIndex = 0;
            this.pb_noimg.TabStop = false;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(945, 614);
            this.tabControl1.TabIndex = 0;
            this.toolStripMenuItem1.Name = "FF";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(32, 19);
            this.toolStripMenuItem2.Name = "く";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(116, 22);
            this.toolStripMenuItem2.Text = "く";
            this.cm_popupPic.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.toolStripTextBox1});
            this.cm_popupPic.Name = "cms_mainCtrl_list";
            this.cm_popupPic.Size = new System.Drawing.Size(213, 29);
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.Size = new System.Drawing.Size(152, 23);
            this.toolStripTextBox1.Text = "Z";
            this.msMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.msMenu_Paste, this.msMenu_Clear});
            this.msMenu.Name = "msMenu";
            this.msMenu.Size = new System.Drawing.Size(158, 48);
            this.msMenu.Opening += new System.ComponentModel.CancelEventHandler(this.MsMenu_Opening);
            this.msMenu_Paste.Name = "msMenu_Paste";
            this.msMenu_Paste.Size = new System.Drawing.Size(157, 22);
            this.msMenu_Paste.Text = "(X";
            this.msMenu_Paste.Click += new System.EventHandler(this.MsMenu_Paste_Click);
            this.msMenu_Clear.Name = "msMenu_Clear";
            this.msMenu_Clear.Size = new System.Drawing.Size(157, 22);
            this.msMenu_Clear.Text = "J";
            this.msMenu_Clear.Click += new System.EventHandler(this.MsMenu_Clear_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(969, 638);
            this.Controls.Add(this.tabControl1);
            this.Name = StringDecoder.Decode("IŦɯͮ");
            this.Text = StringDecoder.Decode("IŦɯͮ");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NoteForm_FormClosing);
            this.Load += new System.EventHandler(this.NoteForm_Load);
            this.tabPage1.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_noimg)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.cm_popupPic.ResumeLayout(false);
            this.cm_popupPic.PerformLayout();
            this.msMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Loads the first grid and the project list before attaching the change handlers, so the
        /// initial fill of the grid and combo box raises none of the handlers attached here.
        /// </summary>
        public NoteForm()
        {
            InitializeComponent();
            InitPaths();
            InitTabImage();
            LoadGrid();
            LoadProjects();
            // Lets the form's KeyDown see Ctrl+V and Ctrl+X before the focused child control does.
            KeyPreview = true;
            this.KeyDown += new KeyEventHandler(NoteForm_KeyDown);
            rtb.KeyDown += new KeyEventHandler(Rtb_KeyDown);
            rtb.TextChanged += new EventHandler(Rtb_TextChanged);
            dataGridView1.CellClick += new DataGridViewCellEventHandler(DataGridView1_CellClick);
            pb_noimg.ImageChanged += new EventHandler(Pb_noimg_ImageChanged);
            dateNow.ValueChanged += new EventHandler(DateNow_ValueChanged);
            tabControl1.MouseDown += new MouseEventHandler(TabControl1_MouseDown);
            toolStripTextBox1.MouseLeave += new EventHandler(ToolStripTextBox1_MouseLeave);
            toolStripTextBox1.TextChanged += new EventHandler(ToolStripTextBox1_TextChanged);
            cb_chose.SelectedValueChanged += new EventHandler(Cb_chose_SelectedValueChanged);
            pb_noimg.MouseDown += new MouseEventHandler(Pb_noimg_MouseDown);
            // Handled once the grid has moved its current cell: the handler may reload the grid.
            // Mono raises CellClick before this handler runs; CellClick then leaves the row change to it, so it asks once.
            dataGridView1.SelectionChanged += (s, e) => { selectionPending = true; BeginInvoke(new EventHandler(DataGridView1_SelectionChanged), s, e); };
        }

        /// <summary>
        /// Only builds the path. Nothing here creates the folder.
        /// </summary>
        private void InitPaths()
        {
            mainPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            imgPath = Path.Combine(mainPath, "StickyArt");
        }

        /// <summary>
        /// Ctrl+V pastes an image and Ctrl+X clears the picture and marks it as edited. The key is
        /// not marked handled, so the focused control receives it as well.
        /// </summary>
        private void NoteForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V)
            {
                PasteImage();
                return;
            }
            if (e.Control && e.KeyCode == Keys.X)
            {
                pb_noimg.Image = null;
                imageEdited = true;
            }
        }

        private void Rtb_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// A bitmap on the clipboard takes priority. Otherwise each dropped file that loads as an
        /// image replaces the picture in turn, so the last readable image wins, and files that are
        /// not images are ignored.
        /// </summary>
        private void PasteImage()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (Clipboard.ContainsImage())
            {
                pb_noimg.Image = Clipboard.GetImage();
                imageEdited = true;
                return;
            }
            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])data.GetData(DataFormats.FileDrop);
                foreach (string file in files)
                {
                    if (IsImageFile(file))
                    {
                        pb_noimg.Image = Image.FromFile(file);
                        imageEdited = true;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the file and disposes the image at once. Any exception counts as "not an image",
        /// so an accepted file is decoded twice, once here and once by the caller.
        /// </summary>
        private bool IsImageFile(string path)
        {
            try
            {
                using (Image image = Image.FromFile(path))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs from the queued call set up in the constructor. If nothing changed, it loads the
        /// selected row into the editor. Otherwise it prompts, unless skipSavePrompt is set: OK
        /// saves and reloads according to the current mode, and Cancel discards the edits and
        /// reloads the row from the store. It then re-reads the current row unless a new note is
        /// being added.
        /// </summary>
        private void DataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            selectionPending = false;
            if (dataGridView1.SelectedCells.Count <= 0)
            {
                return;
            }

            List<string> ids = new List<string>();
            List<string> images = new List<string>();
            List<string> memos = new List<string>();
            List<string> projects = new List<string>();
            List<string> dates = new List<string>();
            RecordStore store = new RecordStore();
            // Refreshes MaxID so that a placeholder row can be told apart from a stored note.
            sticky.LoadMaxId();
            if (memoById.Count != 0 || projectById.Count != 0)
            {
                CheckChanges();
            }

            if (!memoChanged && !imageEdited && !projectChanged)
            {
                // LoadRecordById fills the parallel lists, and only index 0 is used. For example,
                // a selected id of "7" with MaxID 6 is a placeholder: the editor is cleared and
                // the method returns before touching the maps.
                store.LoadRecordById(dataGridView1.Rows[dataGridView1.SelectedCells[0].RowIndex].Cells[0].Value.ToString(), ids, images, memos, projects, dates);
                memID = dataGridView1.Rows[dataGridView1.SelectedCells[0].RowIndex].Cells[0].Value.ToString();
                currentID = memID;
                if (int.Parse(memID) > sticky.MaxID)
                {
                    pb_noimg.Image = null;
                    rtb.Text = "";
                    _UploadImgPath = "";
                    return;
                }
                // Setting rtb.Text below can raise Rtb_TextChanged, which stores the text under
                // currentID. The two ContainsKey checks that follow may therefore find the key
                // already present.
                toolStripTextBox1.Text = projects[0];
                tabPage1.Text = toolStripTextBox1.Text;
                if (!string.IsNullOrEmpty(images[0]) && File.Exists(imgPath + "\\" + images[0]))
                {
                    pb_noimg.Image = Image.FromFile(imgPath + "\\" + images[0]);
                    _UploadImgPath = images[0];
                }
                else
                {
                    pb_noimg.Image = null;
                    _UploadImgPath = "";
                }
                if (!string.IsNullOrEmpty(memos[0]))
                {
                    rtb.Text = memos[0];
                }
                else
                {
                    rtb.Text = "";
                }
                if (!memoById.ContainsKey(int.Parse(currentID)))
                {
                    memoById.Add(int.Parse(currentID), memos[0]);
                }
                if (!projectById.ContainsKey(int.Parse(currentID)))
                {
                    projectById.Add(int.Parse(currentID), projects[0]);
                }
                return;
            }

            // Consumes the one-shot flag so that only this single prompt is skipped.
            if (skipSavePrompt)
            {
                skipSavePrompt = false;
                return;
            }

            // OK saves the editor into memID. Cancel drops the edits.
            DialogResult result = MessageBox.Show("" + memID + "", StringDecoder.Decode("IŦɯͮ"), MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                // The maps are emptied before saving so that the comparison starts fresh after the
                // reload below.
                memoById.Clear();
                projectById.Clear();
                SaveRecord(memID);
                // Only a project change can add a new name to the combo box.
                if (projectChanged)
                {
                    LoadProjects();
                }
                // A project view reloads by project unless a search is running. During a date
                // change the date handler does its own reload. Otherwise both date branches reload
                // the grid for the picker's date in the same way.
                if (projectFilter)
                {
                    ClearGrid();
                    projectFilter = false;
                    projectChanged = false;
                    if (!searching)
                    {
                        LoadByProject(cb_chose.Text);
                    }
                }
                else if (dateChanging)
                {
                    dateChanging = false;
                }
                else if (dateNow.Value.ToShortDateString() == DateTime.Today.ToShortDateString())
                {
                    ClearGrid();
                    projectChanged = false;
                    LoadGrid();
                    dataGridView1.Refresh();
                }
                else if (dateNow.Value.ToShortDateString() != DateTime.Today.ToShortDateString())
                {
                    ClearGrid();
                    projectChanged = false;
                    LoadGrid();
                    dataGridView1.Refresh();
                }
                memoChanged = false;
                projectChanged = false;
            }
            else if (result == DialogResult.Cancel)
            {
                // Discards the edits: the flags and maps are reset and the selected row's stored
                // values are put back into the editor.
                memoById.Clear();
                projectById.Clear();
                memoChanged = false;
                imageEdited = false;
                imageReplaced = false;
                projectChanged = false;
                store.LoadRecordById(dataGridView1.Rows[dataGridView1.SelectedCells[0].RowIndex].Cells[0].Value.ToString(), ids, images, memos, projects, dates);
                memID = dataGridView1.Rows[dataGridView1.SelectedCells[0].RowIndex].Cells[0].Value.ToString();
                rtb.Clear();
                if (int.Parse(memID) > sticky.MaxID)
                {
                    pb_noimg.Image = null;
                    rtb.Text = "";
                    toolStripTextBox1.Text = "";
                    tabPage1.Text = toolStripTextBox1.Text;
                }
                else
                {
                    toolStripTextBox1.Text = projects[0];
                    tabPage1.Text = toolStripTextBox1.Text;
                    if (!string.IsNullOrEmpty(images[0]) && File.Exists(imgPath + "\\" + images[0]))
                    {
                        pb_noimg.Image = Image.FromFile(imgPath + "\\" + images[0]);
                        _UploadImgPath = images[0];
                    }
                    else
                    {
                        pb_noimg.Image = null;
                    }
                    if (!string.IsNullOrEmpty(memos[0]))
                    {
                        rtb.Text = memos[0];
                    }
                    else
                    {
                        rtb.Text = "";
                    }
                }
            }

            // Re-reads the editor from the grid's current row. This is skipped while a new note is
            // being added.
            if (!addingNew)
            {
                SelectCurrentRow();
            }
        }

        /// <summary>
        /// Synchronous counterpart of the prompt in SelectionChanged, run before the date or
        /// project filter changes and by SelectCurrentRow on an empty grid. An image counts here
        /// only when it is both edited and replaced. Each path ends with the flags cleared and
        /// memID empty.
        /// </summary>
        private void SavePendingChanges()
        {
            sticky.LoadMaxId();
            if (memoById.Count != 0 || projectById.Count != 0)
            {
                CheckChanges();
            }

            if (memoChanged || (imageEdited && imageReplaced) || projectChanged)
            {
                DialogResult result = MessageBox.Show("" + memID + "", StringDecoder.Decode("IŦɯͮ"), MessageBoxButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    memoById.Clear();
                    projectById.Clear();
                    SaveRecord(memID);
                    if (projectChanged)
                    {
                        LoadProjects();
                    }
                    // The placeholder row uses the MaxID loaded at the start of this method. For
                    // example, with MaxID 12 the row "13" is added, dated today. For a past date
                    // the grid reloads only when no project is chosen.
                    if (projectFilter)
                    {
                        ClearGrid();
                        projectFilter = false;
                        LoadByProject(cb_chose.Text);
                    }
                    else if (dateNow.Value.ToShortDateString() == DateTime.Today.ToShortDateString())
                    {
                        ClearGrid();
                        projectFilter = false;
                        LoadGrid();
                        if (addingNew)
                        {
                            dataGridView1.Refresh();
                            NoteRecord record = new NoteRecord((sticky.MaxID + 1).ToString(), "", "", "", DateTime.Now.ToShortDateString(), false);
                            bs1.Add(record);
                        }
                    }
                    else if (dateNow.Value.ToShortDateString() != DateTime.Today.ToShortDateString() && string.IsNullOrEmpty(cb_chose.Text))
                    {
                        ClearGrid();
                        projectChanged = false;
                        LoadGrid();
                        if (addingNew)
                        {
                            dataGridView1.Refresh();
                            NoteRecord record = new NoteRecord((sticky.MaxID + 1).ToString(), "", "", "", DateTime.Now.ToShortDateString(), false);
                            bs1.Add(record);
                        }
                        dataGridView1.Refresh();
                    }
                    memoChanged = false;
                    projectChanged = false;
                    imageEdited = false;
                    imageReplaced = false;
                    memID = "";
                }
                else if (result == DialogResult.Cancel)
                {
                    memoById.Clear();
                    projectById.Clear();
                    memoChanged = false;
                    imageEdited = false;
                    imageReplaced = false;
                    projectChanged = false;
                    memID = "";
                }
                return;
            }

            memoById.Clear();
            projectById.Clear();
            memoChanged = false;
            imageEdited = false;
            imageReplaced = false;
            projectChanged = false;
            memID = "";
        }

        /// <summary>
        /// Only ever sets flags, never clears them. It returns without effect when memID is empty
        /// or differs from currentID. When no record is stored under the id, any non-empty memo
        /// counts as a change. For example, a stored memo "a" with memoById[5] = "ab" sets
        /// memoChanged. A project change counts only when the stored project is non-empty, so a
        /// project added to a note without one is flagged elsewhere, by
        /// ToolStripTextBox1_MouseLeave.
        /// </summary>
        private void CheckChanges()
        {
            List<string> ids = new List<string>();
            List<string> images = new List<string>();
            List<string> memos = new List<string>();
            List<string> projects = new List<string>();
            List<string> dates = new List<string>();
            RecordStore store = new RecordStore();
            if (string.IsNullOrEmpty(memID))
            {
                return;
            }
            store.LoadRecordById(memID, ids, images, memos, projects, dates);
            if (ids.Count > 0)
            {
                if (string.Compare(memID, currentID) != 0)
                {
                    return;
                }
                if (memoById.ContainsKey(int.Parse(currentID)) && memoById[int.Parse(currentID)] != memos[0])
                {
                    memoChanged = true;
                }
                if (projectById.ContainsKey(int.Parse(currentID)) && projectById[int.Parse(currentID)] != projects[0] && !string.IsNullOrEmpty(projects[0]))
                {
                    projectChanged = true;
                }
            }
            else
            {
                if (memoById.ContainsKey(int.Parse(currentID)) && !string.IsNullOrEmpty(memoById[int.Parse(currentID)]))
                {
                    memoChanged = true;
                }
            }
        }

        /// <summary>
        /// Writes the editor to the store. It first copies or removes the image file, then lets
        /// LoadFoundId decide between insert and update, and finally resets the flags, newMemID and
        /// _UploadImgPath.
        /// </summary>
        private void SaveRecord(string id)
        {
            RecordStore record = new RecordStore();
            if (pb_noimg.Image != null)
            {
                _cbb = new Bitmap(pb_noimg.Image);
            }
            else
            {
                // With no picture, the old file is deleted. When the name is empty the path is the
                // folder itself, for which File.Exists is false, so nothing is deleted.
                _cbb = null;
                try
                {
                    if (File.Exists(imgPath + "\\" + _UploadImgPath))
                    {
                        File.Delete(imgPath + "\\" + _UploadImgPath);
                    }
                }
                catch (Exception)
                {
                }
            }

            // A new file is written only for a user edit that also changed the picture. A plain
            // row load sets imageReplaced but not imageEdited.
            if (_cbb != null && imageEdited && imageReplaced)
            {
                try
                {
                    if (File.Exists(imgPath + "\\" + _UploadImgPath))
                    {
                        // Image.FromFile keeps its file open until the image is disposed.
                        // Collecting and running finalizers releases images that are no longer
                        // referenced, so that File.Delete can succeed.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        File.Delete(imgPath + "\\" + _UploadImgPath);
                    }
                }
                catch (Exception)
                {
                }
                // The name uses a 14-digit timestamp to the second. If that name already exists,
                // the second attempt adds three millisecond digits.
                _UploadImgPath = StringDecoder.Decode("lũɢͥѤ") + DateTime.Now.ToString("yyyyMMddHHmmss") + StringDecoder.Decode("*šɯͱ");
                if (File.Exists(imgPath + "\\" + _UploadImgPath))
                {
                    _UploadImgPath = StringDecoder.Decode("lũɢͥѤ") + DateTime.Now.ToString("yyyyMMddHHmmssfff") + StringDecoder.Decode("*šɯͱ");
                }
                _cbb.Save(imgPath + "\\" + _UploadImgPath);
            }
            else if (_cbb == null || !File.Exists(imgPath + "\\" + _UploadImgPath))
            {
                _UploadImgPath = "";
            }

            record.MemID = id;
            record.ImagePath = _UploadImgPath;
            record.Date = DateTime.Now.ToShortDateString();
            record.MemContents = rtb.Text;
            record.Projects = toolStripTextBox1.Text;
            record.LoadFoundId();
            // A FOUNDID of 0 means no row holds this id yet, so the note is inserted instead of
            // updated.
            if (record.FOUNDID == 0)
            {
                record.InsertRecord();
            }
            else
            {
                record.UpdateRecord(id);
            }
            imageEdited = false;
            imageReplaced = false;
            newMemID = 1;
            _UploadImgPath = "";
            memoChanged = false;
            projectChanged = false;
        }

        /// <summary>
        /// Same steps as SaveRecord, except that it calls the Quietly insert and update variants of
        /// the store. It is used by the new-note and search buttons, and the two methods need to be
        /// changed together.
        /// </summary>
        private void SaveRecordQuietly(string id)
        {
            RecordStore record = new RecordStore();
            if (pb_noimg.Image != null)
            {
                _cbb = new Bitmap(pb_noimg.Image);
            }
            else
            {
                _cbb = null;
                try
                {
                    if (File.Exists(imgPath + "\\" + _UploadImgPath))
                    {
                        File.Delete(imgPath + "\\" + _UploadImgPath);
                    }
                }
                catch (Exception)
                {
                }
            }

            if (_cbb != null && imageEdited && imageReplaced)
            {
                try
                {
                    if (File.Exists(imgPath + "\\" + _UploadImgPath))
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        File.Delete(imgPath + "\\" + _UploadImgPath);
                    }
                }
                catch (Exception)
                {
                }
                _UploadImgPath = StringDecoder.Decode("lũɢͥѤ") + DateTime.Now.ToString("yyyyMMddHHmmss") + StringDecoder.Decode("*šɯͱ");
                if (File.Exists(imgPath + "\\" + _UploadImgPath))
                {
                    _UploadImgPath = StringDecoder.Decode("lũɢͥѤ") + DateTime.Now.ToString("yyyyMMddHHmmssfff") + StringDecoder.Decode("*šɯͱ");
                }
                _cbb.Save(imgPath + "\\" + _UploadImgPath);
            }
            else if (_cbb == null || !File.Exists(imgPath + "\\" + _UploadImgPath))
            {
                _UploadImgPath = "";
            }

            record.MemID = id;
            record.ImagePath = _UploadImgPath;
            record.Date = DateTime.Now.ToShortDateString();
            record.MemContents = rtb.Text;
            record.Projects = toolStripTextBox1.Text;
            record.LoadFoundId();
            if (record.FOUNDID == 0)
            {
                record.InsertRecordQuietly();
            }
            else
            {
                record.UpdateRecordQuietly(id);
            }
            imageEdited = false;
            imageReplaced = false;
            newMemID = 1;
            _UploadImgPath = "";
            memoChanged = false;
            projectChanged = false;
        }

        /// <summary>
        /// Appends the records stored under the picker's short date string. With no record for that
        /// date it appends one placeholder with id MaxID + 1, dated the picker's date. For example,
        /// MaxID 0 gives row "1" and leaves newMemID alone, while MaxID 9 gives row "10" and sets
        /// newMemID to 10.
        /// </summary>
        private void LoadGrid()
        {
            List<string> ids = new List<string>();
            List<string> images = new List<string>();
            List<string> memos = new List<string>();
            List<string> projects = new List<string>();
            List<string> dates = new List<string>();
            RecordStore store = new RecordStore();
            store.Date = dateNow.Value.ToShortDateString();
            store.LoadRecordsByKey(dateNow.Value.ToShortDateString(), ids, images, memos, projects, dates);
            if (ids.Count > 1)
            {
                for (int i = 0; i < ids.Count; i++)
                {
                    NoteRecord record = new NoteRecord(ids[i], images[i], memos[i], projects[i], dates[i], false);
                    bs1.Add(record);
                }
                pnRowCount = dataGridView1.Rows.Count;
            }
            else if (ids.Count == 1)
            {
                NoteRecord record = new NoteRecord(ids[0], images[0], memos[0], projects[0], dates[0], false);
                bs1.Add(record);
                pnRowCount = dataGridView1.Rows.Count - 1;
            }
            else if (ids.Count == 0)
            {
                store.LoadMaxId();
                int maxId = store.MaxID;
                if (maxId == 0)
                {
                    NoteRecord record = new NoteRecord((maxId + 1).ToString(), "", "", "", dateNow.Value.ToShortDateString(), false);
                    bs1.Add(record);
                }
                else
                {
                    newMemID = maxId + 1;
                    NoteRecord record = new NoteRecord((maxId + 1).ToString(), "", "", "", dateNow.Value.ToShortDateString(), false);
                    bs1.Add(record);
                }
                pnRowCount = dataGridView1.Rows.Count + 1;
            }
            // The same bs1 instance is reassigned on each load.
            dataGridView1.DataSource = bs1;
        }

        /// <summary>
        /// Does nothing until a row has been loaded. Afterwards it keeps memoById equal to the
        /// editor text for currentID and seeds the project entry from the tab caption if none
        /// exists.
        /// </summary>
        private void Rtb_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(currentID))
            {
                return;
            }
            if (!memoById.ContainsKey(int.Parse(currentID)))
            {
                memoById.Add(int.Parse(currentID), rtb.Text);
            }
            else
            {
                memoById[int.Parse(currentID)] = rtb.Text;
            }
            if (!projectById.ContainsKey(int.Parse(currentID)))
            {
                projectById.Add(int.Parse(currentID), tabPage1.Text);
            }
        }

        /// <summary>
        /// Raised by the picture box after its image is set, including by row loads, so
        /// imageReplaced alone does not mean the user edited the image. The previous copy is
        /// disposed before a new one is taken.
        /// </summary>
        private void Pb_noimg_ImageChanged(object sender, EventArgs e)
        {
            imageReplaced = true;
            if (pb_noimg.Image != null)
            {
                _cbb?.Dispose();
                _cbb = new Bitmap(pb_noimg.Image);
            }
        }

        /// <summary>
        /// Returns while a SelectionChanged call is queued, so that a row change is handled once,
        /// there. Otherwise it repeats the load-or-prompt logic for each selected cell. Its OK
        /// branch clears the grid before saving and then reloads by date, whatever filter is
        /// active.
        /// </summary>
        private void DataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (selectionPending)
            {
                return;
            }
            List<string> ids = new List<string>();
            List<string> images = new List<string>();
            List<string> memos = new List<string>();
            List<string> projects = new List<string>();
            List<string> dates = new List<string>();
            RecordStore store = new RecordStore();
            sticky.LoadMaxId();
            foreach (DataGridViewCell cell in dataGridView1.SelectedCells)
            {
                if (memoById.Count != 0 || projectById.Count != 0)
                {
                    CheckChanges();
                }

                if (!memoChanged && !imageEdited && !projectChanged)
                {
                    store.LoadRecordById(dataGridView1.Rows[cell.RowIndex].Cells[0].Value.ToString(), ids, images, memos, projects, dates);
                    memID = dataGridView1.Rows[cell.RowIndex].Cells[0].Value.ToString();
                    currentID = memID;
                    rtb.Clear();
                    // Marks a placeholder row, whose id is above MaxID: the editor is cleared and
                    // the loop moves to the next cell.
                    if (int.Parse(memID) > sticky.MaxID)
                    {
                        pb_noimg.Image = null;
                        rtb.Text = "";
                        _UploadImgPath = "";
                        continue;
                    }
                    toolStripTextBox1.Text = projects[0];
                    tabPage1.Text = toolStripTextBox1.Text;
                    if (!string.IsNullOrEmpty(images[0]) && File.Exists(imgPath + "\\" + images[0]))
                    {
                        pb_noimg.Image = Image.FromFile(imgPath + "\\" + images[0]);
                        _UploadImgPath = images[0];
                    }
                    else
                    {
                        pb_noimg.Image = null;
                        _UploadImgPath = "";
                    }
                    if (!string.IsNullOrEmpty(memos[0]))
                    {
                        rtb.Text = memos[0];
                    }
                    else
                    {
                        rtb.Text = "";
                    }
                    if (!memoById.ContainsKey(int.Parse(currentID)))
                    {
                        memoById.Add(int.Parse(currentID), memos[0]);
                    }
                    if (!projectById.ContainsKey(int.Parse(currentID)))
                    {
                        projectById.Add(int.Parse(currentID), projects[0]);
                    }
                    continue;
                }

                DialogResult result = MessageBox.Show("" + memID + "", StringDecoder.Decode("IŦɯͮ"), MessageBoxButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    memoById.Clear();
                    projectById.Clear();
                    ClearGrid();
                    SaveRecord(memID);
                    if (projectChanged)
                    {
                        LoadProjects();
                    }
                    LoadGrid();
                    dataGridView1.Refresh();
                    memoChanged = false;
                    projectChanged = false;
                }
                else if (result == DialogResult.Cancel)
                {
                    // Cancel discards the edits and reloads the stored values for this row. A null
                    // text shows as empty.
                    memoById.Clear();
                    projectById.Clear();
                    memoChanged = false;
                    imageEdited = false;
                    imageReplaced = false;
                    projectChanged = false;
                    store.LoadRecordById(dataGridView1.Rows[cell.RowIndex].Cells[0].Value.ToString(), ids, images, memos, projects, dates);
                    memID = dataGridView1.Rows[cell.RowIndex].Cells[0].Value.ToString();
                    rtb.Clear();
                    if (int.Parse(memID) > sticky.MaxID)
                    {
                        pb_noimg.Image = null;
                        rtb.Text = null;
                        toolStripTextBox1.Text = "";
                        tabPage1.Text = toolStripTextBox1.Text;
                    }
                    else
                    {
                        toolStripTextBox1.Text = projects[0];
                        tabPage1.Text = toolStripTextBox1.Text;
                        if (!string.IsNullOrEmpty(images[0]) && File.Exists(imgPath + "\\" + images[0]))
                        {
                            pb_noimg.Image = Image.FromFile(imgPath + "\\" + images[0]);
                            _UploadImgPath = images[0];
                        }
                        else
                        {
                            pb_noimg.Image = null;
                        }
                        if (!string.IsNullOrEmpty(memos[0]))
                        {
                            rtb.Text = memos[0];
                        }
                        else
                        {
                            rtb.Text = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves with a prompt-free path and reloads by date. LoadGrid adds at least one row in
        /// every branch, so Rows[0] exists.
        /// </summary>
        private void Btn_write_Click(object sender, EventArgs e)
        {
            ClearGrid();
            SaveRecord(memID);
            LoadGrid();
            dataGridView1.Refresh();
            // Mono makes no row current when the grid reloads; the first row is made current so that SelectionChanged shows it.
            dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
        }

        /// <summary>
        /// Deletes every bound record whose Delete flag is set. memID is then emptied so that no
        /// prompt follows, and the grid reloads in the view that is active.
        /// </summary>
        private void Btn_delete_Click(object sender, EventArgs e)
        {
            foreach (NoteRecord record in bs1)
            {
                if (record.Delete)
                {
                    sticky.DeleteRecord(record.No);
                }
            }
            memID = "";
            if (projectFilter)
            {
                ClearGrid();
                LoadByProject(cb_chose.Text);
                projectFilter = false;
                return;
            }
            ClearGrid();
            LoadGrid();
        }

        /// <summary>
        /// First saves any pending edit without a prompt, then adds a placeholder row for a new
        /// note unless one is already present.
        /// </summary>
        private void Btn_newwrite_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount != 0 && (memoById.Count != 0 || projectById.Count != 0))
            {
                CheckChanges();
            }
            if (memoChanged || (imageEdited && imageReplaced) || projectChanged)
            {
                ClearGrid();
                SaveRecordQuietly(memID);
                LoadGrid();
                dataGridView1.Refresh();
                dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
                memoChanged = false;
                imageEdited = false;
                imageReplaced = false;
                projectChanged = false;
            }

            addingNew = true;
            sticky.LoadMaxId();
            // For example, with MaxID 4 and newMemID 1 after a save, 5 differs from 1, so row "5"
            // is added and newMemID becomes 5. A second click finds MaxID + 1 equal to 5 and map
            // entries under 5, so no second row is added. Math.Max guards against a
            // CurrentCellAddress.Y of -1 when there is no current cell.
            if (sticky.MaxID + 1 != newMemID
                || (!projectById.ContainsKey(newMemID)
                    && !memoById.ContainsKey(newMemID)
                    && dataGridView1.Rows[Math.Max(0, dataGridView1.CurrentCellAddress.Y)].Cells[0].Value.ToString() != newMemID.ToString()))
            {
                pb_noimg.Image = null;
                _UploadImgPath = "";
                newMemID = sticky.MaxID + 1;
                NoteRecord record = new NoteRecord((sticky.MaxID + 1).ToString(), "", "", "", DateTime.Now.ToShortDateString(), false);
                bs1.Add(record);
                dataGridView1.Refresh();
                try
                {
                    // Any exception from making the last row current is ignored.
                    dataGridView1.CurrentCell = dataGridView1.Rows[dataGridView1.Rows.Count - 1].Cells[0];
                }
                catch
                {
                }
                memID = newMemID.ToString();
                // The new note takes the project chosen in the combo box, if any.
                if (string.IsNullOrEmpty(cb_chose.Text))
                {
                    toolStripTextBox1.Text = "";
                }
                else
                {
                    toolStripTextBox1.Text = cb_chose.Text;
                }
                tabPage1.Text = toolStripTextBox1.Text;
                if (!projectById.ContainsKey(newMemID))
                {
                    projectById.Add(newMemID, toolStripTextBox1.Text);
                }
                if (!memoById.ContainsKey(newMemID))
                {
                    memoById.Add(newMemID, rtb.Text);
                }
                addingNew = false;
            }
        }

        /// <summary>
        /// A right click on the tab strip opens the project name box.
        /// </summary>
        private void TabControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cm_popupPic.Show(tabControl1, new Point(25, 25));
            }
        }

        /// <summary>
        /// Copies the project text to the tab caption and flags projectChanged every time the
        /// pointer leaves, whether or not the text changed.
        /// </summary>
        private void ToolStripTextBox1_MouseLeave(object sender, EventArgs e)
        {
            tabPage1.Text = toolStripTextBox1.Text;
            tabControl1.Invalidate();
            projectChanged = true;
        }

        /// <summary>
        /// The tab shows the Project resource at 25×25, with blue treated as transparent.
        /// </summary>
        private void InitTabImage()
        {
            ImageList imageList = new ImageList();
            imageList.TransparentColor = Color.Blue;
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(25, 25);
            imageList.Images.Add(StickyArt.Properties.Resources.Project);
            tabControl1.ImageList = imageList;
            tabPage1.ImageIndex = 0;
            tabPage1.Text = toolStripTextBox1.Text;
        }

        /// <summary>
        /// Prompts when there are edits and a note id. Both answers let the form close, and Cancel
        /// only skips the save.
        /// </summary>
        private void NoteForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (memoById.Count != 0 || projectById.Count != 0)
            {
                CheckChanges();
            }
            if ((memoChanged || imageEdited || projectChanged) && !string.IsNullOrEmpty(memID))
            {
                DialogResult result = MessageBox.Show("" + memID + "", StringDecoder.Decode("IŦɯͮ"), MessageBoxButtons.OKCancel);
                if (result == DialogResult.OK)
                {
                    SaveRecord(memID);
                    memoById.Clear();
                    projectById.Clear();
                    memoChanged = false;
                    projectChanged = false;
                    imageEdited = false;
                    imageReplaced = false;
                    ClearGrid();
                }
            }
        }

        /// <summary>
        /// SetupForm relies on the grid columns that the constructor's LoadGrid created by binding
        /// bs1.
        /// </summary>
        private void NoteForm_Load(object sender, EventArgs e)
        {
            SetupForm();
            dataGridView1.Refresh();
            SelectCurrentRow();
        }

        /// <summary>
        /// Sets the icon, window style, colours and grid column layout. The indexes 0 to 5 require
        /// at least six bound columns, and only columns 3 and 5 stay editable.
        /// </summary>
        private void SetupForm()
        {
            Bitmap iconImage = StickyArt.Properties.Resources.SaveAll;
            this.Icon = System.Drawing.Icon.FromHandle(iconImage.GetHicon());
            this.Text = dateNow.Value.ToString("d") + StringDecoder.Decode("(ŉɦͯѮ");
            this.Location = new Point(20, 20);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // With a fixed border and a maximum size equal to the current size, the window cannot
            // be resized.
            this.MaximumSize = this.Size;
            groupBox8.BackColor = Color.LavenderBlush;
            groupBox7.BackColor = Color.Azure;
            pb_noimg.BackColor = Color.GhostWhite;
            rtb.SelectionFont = new Font("", 12f);
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                column.HeaderCell.Style.Font = new Font(StringDecoder.Decode("DŶɪͣѭ"), 12f, FontStyle.Bold, GraphicsUnit.Pixel);
            }
            dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = Color.Azure;
            dataGridView1.Columns[0].Width = 50;
            dataGridView1.Columns[1].Width = 100;
            dataGridView1.Columns[2].Width = 180;
            dataGridView1.Columns[3].Width = 130;
            dataGridView1.Columns[4].Width = 70;
            dataGridView1.Columns[5].Width = 60;
            dataGridView1.Columns[0].ReadOnly = true;
            dataGridView1.Columns[1].ReadOnly = true;
            dataGridView1.Columns[2].ReadOnly = true;
            dataGridView1.Columns[4].ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            // An auto-sized picture inside an auto-scrolling panel lets large images be scrolled.
            pb_noimg.SizeMode = PictureBoxSizeMode.AutoSize;
            panel1.AutoScroll = true;
            panel1.Controls.Add(pb_noimg);
        }

        /// <summary>
        /// dateChanging stops the OK branch of the queued SelectionChanged from reloading a second
        /// time. newMemID is reset so that the next new-note click adds a placeholder. Each reload
        /// starts with ClearGrid, so whichever branch runs, the grid ends with a single load for
        /// the new date and empty maps.
        /// </summary>
        private void DateNow_ValueChanged(object sender, EventArgs e)
        {
            dateChanging = true;
            // Under Mono the deferred SelectionChanged comes after the reload below, so a pending edit is asked about here.
            SavePendingChanges();
            this.Text = dateNow.Value.ToShortDateString() + StringDecoder.Decode("(ŉɦͯѮ");
            newMemID = 0;
            ClearGrid();
            dataGridView1.Refresh();
            LoadGrid();
            if (dateNow.Value.ToShortDateString() == DateTime.Today.ToShortDateString())
            {
                memoById.Clear();
                projectById.Clear();
                ClearGrid();
                dataGridView1.Refresh();
                LoadGrid();
            }
            else
            {
                memoById.Clear();
                projectById.Clear();
                ClearGrid();
                dataGridView1.Refresh();
                LoadGrid();
            }
            dataGridView1.Refresh();
            SelectCurrentRow();
            dateChanging = false;
        }

        /// <summary>
        /// Empties the bound list first, then any rows still in the grid.
        /// </summary>
        private void ClearGrid()
        {
            bs1.Clear();
            dataGridView1.Rows.Clear();
        }

        /// <summary>
        /// Replaces the whole map with the current note's project, dropping entries for other ids.
        /// </summary>
        private void ToolStripTextBox1_TextChanged(object sender, EventArgs e)
        {
            projectById.Clear();
            if (!string.IsNullOrEmpty(currentID))
            {
                projectById.Add(int.Parse(currentID), toolStripTextBox1.Text);
            }
        }

        /// <summary>
        /// Adds only names not yet in the combo box and never removes any.
        /// </summary>
        private void LoadProjects()
        {
            List<string> names = new List<string>();
            RecordStore store = new RecordStore();
            store.LoadNames(names);
            for (int i = 0; i < names.Count; i++)
            {
                if (!cb_chose.Items.Contains(names[i]))
                {
                    cb_chose.Items.Add(names[i]);
                }
            }
        }

        /// <summary>
        /// projectFilter is set only when the chosen project differs from the editor's, so that a
        /// save reloads by project. When they are equal, the grid is cleared and loaded again, and
        /// the second load replaces the first.
        /// </summary>
        private void Cb_chose_SelectedValueChanged(object sender, EventArgs e)
        {
            newMemID = 0;
            if (cb_chose.Text != toolStripTextBox1.Text)
            {
                projectFilter = true;
            }
            // Under Mono the deferred SelectionChanged comes after the reload below, so a pending edit is asked about here.
            SavePendingChanges();
            ClearGrid();
            dataGridView1.Refresh();
            LoadByProject(cb_chose.Text);
            if (cb_chose.Text == toolStripTextBox1.Text)
            {
                ClearGrid();
                LoadByProject(cb_chose.Text);
            }
            dataGridView1.Refresh();
            SelectCurrentRow();
            projectFilter = false;
        }

        /// <summary>
        /// Loads the editor from the current row, or from row 0 when there is no current cell. Cell
        /// 0 holds the id, cell 1 the image file name, cell 2 the memo and cell 3 the project. On
        /// an empty grid it handles pending changes with the next prompt suppressed and blanks the
        /// editor.
        /// </summary>
        private void SelectCurrentRow()
        {
            if (dataGridView1.Rows.Count != 0)
            {
                int rowIndex = Math.Max(0, dataGridView1.CurrentCellAddress.Y);
                currentID = CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[0].Value);
                memID = currentID;
                rtb.Text = CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[2].Value);
                if (!string.IsNullOrEmpty(CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[1].Value)) && File.Exists(imgPath + "\\" + CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[1].Value)))
                {
                    pb_noimg.Image = Image.FromFile(imgPath + "\\" + CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[1].Value));
                    _UploadImgPath = CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[1].Value);
                }
                else
                {
                    pb_noimg.Image = null;
                    _UploadImgPath = "";
                }
                if (!string.IsNullOrEmpty(CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[3].Value)))
                {
                    toolStripTextBox1.Text = CellValueHelper.ToText(dataGridView1.Rows[rowIndex].Cells[3].Value);
                }
                else
                {
                    toolStripTextBox1.Text = "";
                }
                tabPage1.Text = toolStripTextBox1.Text;
                return;
            }

            skipSavePrompt = true;
            SavePendingChanges();
            rtb.Text = null;
            pb_noimg.Image = null;
            toolStripTextBox1.Text = "";
            tabPage1.Text = toolStripTextBox1.Text;
        }

        /// <summary>
        /// Appends the records of one project, then refreshes the CurrencyManager so that bound
        /// controls re-read the list.
        /// </summary>
        private void LoadByProject(string project)
        {
            List<string> ids = new List<string>();
            List<string> images = new List<string>();
            List<string> memos = new List<string>();
            List<string> projects = new List<string>();
            List<string> dates = new List<string>();
            RecordStore store = new RecordStore();
            store.LoadRecordsByProject(project, ids, images, memos, projects, dates);
            for (int i = 0; i < ids.Count; i++)
            {
                NoteRecord record = new NoteRecord(ids[i], images[i], memos[i], projects[i], dates[i], false);
                bs1.Add(record);
            }
            CurrencyManager manager = (CurrencyManager)dataGridView1.BindingContext[bs1];
            if (manager != null)
            {
                manager.Refresh();
            }
            dataGridView1.DataSource = bs1;
        }

        /// <summary>
        /// Appends the records that match both the date string and the project, and rebinds the
        /// grid.
        /// </summary>
        private void SearchByDateAndProject(string date, string project)
        {
            List<string> ids = new List<string>();
            List<string> images = new List<string>();
            List<string> memos = new List<string>();
            List<string> projects = new List<string>();
            List<string> dates = new List<string>();
            RecordStore store = new RecordStore();
            store.SearchRecords(date, project, ids, images, memos, projects, dates);
            for (int i = 0; i < ids.Count; i++)
            {
                NoteRecord record = new NoteRecord(ids[i], images[i], memos[i], projects[i], dates[i], false);
                bs1.Add(record);
            }
            dataGridView1.DataSource = bs1;
        }

        /// <summary>
        /// Saves any pending edit without a prompt, then searches the picker's date within the
        /// chosen project. An empty project shows a warning instead of searching.
        /// </summary>
        private void Btn_bwrite_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount != 0 && (memoById.Count != 0 || projectById.Count != 0))
            {
                CheckChanges();
            }
            if (memoChanged || (imageEdited && imageReplaced) || projectChanged)
            {
                ClearGrid();
                SaveRecordQuietly(memID);
                LoadGrid();
                dataGridView1.Refresh();
                memoChanged = false;
                imageEdited = false;
                imageReplaced = false;
                projectChanged = false;
            }

            searching = true;
            if (string.IsNullOrEmpty(cb_chose.Text))
            {
                MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                newMemID = 0;
                ClearGrid();
                dataGridView1.Refresh();
                SearchByDateAndProject(dateNow.Value.ToShortDateString(), cb_chose.Text);
                dataGridView1.Refresh();
                SelectCurrentRow();
            }
            searching = false;
        }

        /// <summary>
        /// A right click on the picture opens the paste and clear menu at the cursor.
        /// </summary>
        private void Pb_noimg_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                msMenu.Show(Control.MousePosition);
            }
        }

        private void MsMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void MsMenu_Paste_Click(object sender, EventArgs e)
        {
            PasteImage();
        }

        /// <summary>
        /// Clearing counts as a user edit, so a later save deletes the stored file.
        /// </summary>
        private void MsMenu_Clear_Click(object sender, EventArgs e)
        {
            pb_noimg.Image = null;
            imageEdited = true;
        }
    }
}
