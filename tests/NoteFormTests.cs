/*
 * Tests the note form against the records its RecordStore keeps. Notes are seeded straight through
 * RecordStore in one App.Run, and each test then works the form in a second App.Run called with
 * false, relying on the seeded notes still being there. The tests drive project choice, row
 * clicks, the write, new, delete and search buttons, date changes, cutting a picture and closing
 * the form. They then read the store back through its loaders and compare the texts collected in
 * App.Boxes, with App.Answer giving the reply to any prompt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StickyNotes;
using Xunit;

namespace StickyArt.Tests
{
    public class NoteFormTests
    {
        /// <summary>
        /// Today's short date string is stored as each seeded note's date and also appears inside
        /// memo text for the search test.
        /// </summary>
        private static string Today { get { return DateTime.Today.ToShortDateString(); } }

        private static string ImgPath { get { return Path.Combine(App.DataHome, "StickyArt"); } }

        internal static void Note(string memo, string project, string image)
        {
            if (image != "")
            {
                // Each note picture is a blank 30 by 20 bitmap, which is why Shown reports that
                // size for a note with a picture.
                new Bitmap(30, 20).Save(ImgPath + "\\" + image);
            }
            RecordStore store = new RecordStore();
            store.MemContents = memo;
            store.Projects = project;
            store.ImagePath = image;
            store.Date = Today;
            store.InsertRecordQuietly();
        }

        // ids, images, memos, projects, dates of a project's notes, in ID order
        private static List<string>[] Notes(string project)
        {
            // The five lists receive ids, images, memos, projects and dates, in the order the
            // loader takes them.
            List<string>[] lists = Enumerable.Range(0, 5).Select(i => new List<string>()).ToArray();
            new RecordStore().LoadRecordsByProject(project, lists[0], lists[1], lists[2], lists[3], lists[4]);
            return lists;
        }

        private static void Seed(params string[] memoProjectImage)
        {
            App.Run((notes, cutter) =>
            {
                // Arguments come in triples of memo, project and image name; the notes get ids 1,
                // 2, 3 in that order, as the asserts below show.
                for (int i = 0; i < memoProjectImage.Length; i += 3)
                {
                    Note(memoProjectImage[i], memoProjectImage[i + 1], memoProjectImage[i + 2]);
                }
            });
        }

        private static string[] GridIds(NoteForm notes)
        {
            return App.Get<DataGridView>(notes, "dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
        }

        // What the form shows: memo, project, and the picture's size.
        private static string Shown(NoteForm notes)
        {
            Image picture = App.Get<PictureBox>(notes, "pb_noimg").Image;
            // For example, a note with memo "a", project "garden" and a picture gives
            // "a|garden|{Width=30, Height=20}"; a note with no picture ends with an empty part.
            return App.Get<RichTextBox>(notes, "rtb").Text + "|" + App.Get<ToolStripTextBox>(notes, "toolStripTextBox1").Text + "|" + (picture == null ? "" : picture.Size.ToString());
        }

        private static void ChooseProject(NoteForm notes, string project)
        {
            App.Get<ComboBox>(notes, "cb_chose").SelectedItem = project;
            Application.DoEvents();
        }

        private static void ClickCell(NoteForm notes, int column, int row)
        {
            DataGridView grid = App.Get<DataGridView>(notes, "dataGridView1");
            // The click lands at the centre of the cell and is sent as down, up and click,
            // followed by DoEvents so the form can react.
            Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            App.Raise(grid, "OnMouseDown", click);
            App.Raise(grid, "OnMouseUp", click);
            App.Raise(grid, "OnMouseClick", click);
            Application.DoEvents();
        }

        // A click focuses the button first, which ends an edit in the grid.
        private static void Click(NoteForm notes, string button)
        {
            Button clicked = App.Get<Button>(notes, button);
            clicked.Focus();
            clicked.PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void WriteStoresMemoProjectDateAndPicture()
        {
            App.Run((notes, cutter) =>
            {
                App.Get<RichTextBox>(notes, "rtb").Text = "first memo";
                // A right press on the tab strip comes before the project text is set, and that
                // text is applied when the mouse leaves the box.
                App.Raise(App.Get<TabControl>(notes, "tabControl1"), "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 30, 10, 0));
                ToolStripTextBox project = App.Get<ToolStripTextBox>(notes, "toolStripTextBox1");
                project.Text = "garden";
                App.Raise(project, "OnMouseLeave", EventArgs.Empty);
                Bitmap picture = new Bitmap(20, 10);
                picture.SetPixel(3, 4, Color.Red);
                string file = Path.Combine(App.DataHome, "picture.png");
                picture.Save(file);
                Clipboard.SetData(DataFormats.FileDrop, new[] { file });
                App.Press(notes, Keys.Control | Keys.V);
                Click(notes, "btn_write");

                List<string>[] garden = Notes("garden");
                Assert.Equal(new[] { "first memo" }, garden[2]);
                Assert.Equal(DateTime.Today, DateTime.Parse(garden[4][0]));
                // The stored image name is relative to the picture folder, and the saved file
                // keeps the pasted size and pixels.
                using (Bitmap saved = new Bitmap(ImgPath + "\\" + garden[1][0]))
                {
                    Assert.Equal(new Size(20, 10), saved.Size);
                    Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(3, 4).ToArgb());
                }

                // The next note after Write, written through New, is a note of its own.
                Click(notes, "btn_newwrite");
                App.Get<RichTextBox>(notes, "rtb").Text = "second memo";
                Click(notes, "btn_write");
                Assert.Equal(new[] { "first memo", "second memo" }, Notes("garden")[2]);
            });
            // App.Boxes can still be read after App.Run returns.
            Assert.Contains("저장했습니다.", App.Boxes);
        }

        [Fact]
        public void ChoosingAProjectListsItsNotesAndShowsTheFirst()
        {
            // Notes 1 and 3 belong to the garden project, and note 1 has a picture.
            Seed("a", "garden", "a.png", "b", "kitchen", "", "c", "garden", "");
            App.Run((notes, cutter) =>
            {
                ChooseProject(notes, "garden");
                Assert.Equal(new[] { "1", "3" }, GridIds(notes));
                Assert.Equal("a|garden|{Width=30, Height=20}", Shown(notes));
            }, false);
            Assert.Empty(App.Boxes);
        }

        [Fact]
        public void ClickingAnotherRowShowsItAndAsksToSaveAChange()
        {
            Seed("a", "garden", "a.png", "c", "garden", "");
            App.Run((notes, cutter) =>
            {
                ChooseProject(notes, "garden");
                App.Get<RichTextBox>(notes, "rtb").Text = "a changed";
                // With Cancel, the prompt shows but the edit is not written and the other row is
                // still shown.
                App.Answer = DialogResult.Cancel;
                ClickCell(notes, 2, 1);
                Assert.Equal("c|garden|", Shown(notes));
                Assert.Equal(new[] { "a", "c" }, Notes("garden")[2]);
                Assert.Equal(new[] { "1" }, App.Boxes);

                App.Get<RichTextBox>(notes, "rtb").Text = "c changed";
                // With OK, the edit of the shown note is saved before the clicked row is shown.
                App.Answer = DialogResult.OK;
                ClickCell(notes, 2, 0);
                Assert.Equal(new[] { "a", "c changed" }, Notes("garden")[2]);
                Assert.Equal(new[] { "1", "2", "저장했습니다." }, App.Boxes);
            }, false);
        }

        [Fact]
        public void ChoosingAnotherProjectAsksToSaveAnEdit()
        {
            Seed("a", "garden", "", "b", "kitchen", "");
            App.Run((notes, cutter) =>
            {
                ChooseProject(notes, "garden");
                App.Get<RichTextBox>(notes, "rtb").Text = "a changed";
                // Choosing another project with an edit pending shows the prompt, then the save
                // message, and stores the edit.
                ChooseProject(notes, "kitchen");
                Assert.Equal(new[] { "1", "저장했습니다." }, App.Boxes);
                Assert.Equal(new[] { "a changed" }, Notes("garden")[2]);
                Assert.Equal(new[] { "2" }, GridIds(notes));
            }, false);
        }

        [Fact]
        public void ChangingTheDateAsksToSaveAnEdit()
        {
            Seed("a", "garden", "");
            App.Run((notes, cutter) =>
            {
                ChooseProject(notes, "garden");
                App.Get<RichTextBox>(notes, "rtb").Text = "a changed";
                // A date change with an edit pending saves it the same way, and the title then
                // starts with the new date.
                App.Get<DateTimePicker>(notes, "dateNow").Value = DateTime.Today.AddDays(-1);
                Application.DoEvents();
                Assert.Equal(new[] { "1", "저장했습니다." }, App.Boxes);
                Assert.Equal(new[] { "a changed" }, Notes("garden")[2]);
                Assert.StartsWith(DateTime.Today.AddDays(-1).ToShortDateString(), notes.Text);
            }, false);
        }

        [Fact]
        public void NewNoteSavesQuietlyAndAddsABlankRowWithTheNextId()
        {
            Seed("a", "garden", "");
            App.Run((notes, cutter) =>
            {
                // New saves the draft with an empty project and shows no message; the blank row
                // gets id 3, the next one after seeded note 1 and the draft's 2.
                App.Get<RichTextBox>(notes, "rtb").Text = "draft";
                Click(notes, "btn_newwrite");
                Assert.Equal(new[] { "draft" }, Notes("")[2]);
                DataGridViewRow blank = App.Get<DataGridView>(notes, "dataGridView1").Rows.Cast<DataGridViewRow>().Last();
                Assert.Equal("3", blank.Cells[0].Value);
                Assert.Equal("", blank.Cells[2].Value);

                // A stored note that was edited is saved in its own row.
                ChooseProject(notes, "garden");
                App.Get<RichTextBox>(notes, "rtb").Text = "a changed";
                Click(notes, "btn_newwrite");
                Assert.Equal(new[] { "a changed" }, Notes("garden")[2]);
                Assert.Equal("|garden|", Shown(notes));
            }, false);
            Assert.DoesNotContain("저장했습니다.", App.Boxes);
        }

        [Fact]
        public void DeleteRemovesTheNotesTickedByAClick()
        {
            Seed("a", "garden", "", "b", "garden", "", "c", "garden", "");
            App.Run((notes, cutter) =>
            {
                ChooseProject(notes, "garden");
                // Clicks in column 5 tick rows 0 and 2, which are ids 1 and 3, so only id 2 is
                // left after delete.
                ClickCell(notes, 5, 0);
                ClickCell(notes, 5, 2);
                Click(notes, "btn_delete");
                Assert.Equal(new[] { "2" }, Notes("garden")[0]);
            }, false);
            Assert.Empty(App.Boxes);
        }

        [Fact]
        public void SearchNeedsAProjectAndFindsItsMemosHoldingTheDate()
        {
            // Only note 1 is a garden memo that holds today's date; note 3 holds the date too, but
            // it belongs to kitchen.
            Seed("met on " + Today, "garden", "", "nothing", "garden", "", Today, "kitchen", "");
            App.Run((notes, cutter) =>
            {
                string[] before = GridIds(notes);
                // With no project chosen, search shows one box with empty text and leaves the grid
                // as it was.
                Click(notes, "btn_bwrite");
                Assert.Equal(new[] { "" }, App.Boxes);
                Assert.Equal(before, GridIds(notes));

                ChooseProject(notes, "garden");
                Click(notes, "btn_bwrite");
                Assert.Contains("1", GridIds(notes));
                Assert.DoesNotContain("2", GridIds(notes));
                Assert.DoesNotContain("3", GridIds(notes));
            }, false);
        }

        [Fact]
        public void ANewDateShowsInTheTitleAndLoadsThatDatesNotes()
        {
            string date = new DateTime(2026, 1, 2).ToShortDateString();
            // The note's project is that day's short date string, so moving the picker to that day
            // lists it.
            Seed("new year", date, "");
            App.Run((notes, cutter) =>
            {
                App.Get<DateTimePicker>(notes, "dateNow").Value = new DateTime(2026, 1, 2);
                Application.DoEvents();
                Assert.StartsWith(date, notes.Text);
                Assert.Equal(new[] { "1" }, GridIds(notes));
            }, false);
        }

        [Fact]
        public void CutThenWriteDropsThePictureAndItsFile()
        {
            Seed("a", "garden", "a.png", "b", "kitchen", "");
            App.Run((notes, cutter) =>
            {
                ChooseProject(notes, "garden");
                // After a cut and write, the note keeps an empty image name and its picture file
                // is deleted.
                App.Press(notes, Keys.Control | Keys.X);
                Click(notes, "btn_write");
                Assert.Equal("", Notes("garden")[1].Last());
                Assert.False(File.Exists(ImgPath + "\\a.png"));

                // Leaving the project and coming back reloads the note, now without a picture.
                ChooseProject(notes, "kitchen");
                ChooseProject(notes, "garden");
                Assert.Equal("a|garden|", Shown(notes));
            }, false);
        }

        [Fact]
        public void ClosingWithAnUnsavedMemoAsksAndSaves()
        {
            App.Run((notes, cutter) =>
            {
                App.Get<RichTextBox>(notes, "rtb").Text = "last words";
                // OK answers the closing prompt, so the unsaved memo is stored under an empty
                // project.
                App.Answer = DialogResult.OK;
                notes.Close();
                Assert.Equal(new[] { "last words" }, Notes("")[2]);
            });
            Assert.Equal(new[] { "1", "저장했습니다." }, App.Boxes);
        }
    }
}
