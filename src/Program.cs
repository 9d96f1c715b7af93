/*
 * Prepares the local application-data folders, builds the database and its table on first start,
 * then runs the NoteForm's message loop with ClockOptionsForm shown beside it.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace StickyNotes
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Directory.CreateDirectory(dataPath + @"\Limon");
            Directory.CreateDirectory(Path.Combine(dataPath, "StickyArt"));
            // Only a missing database file triggers creation, so an existing one keeps its rows.
            if (!File.Exists(dataPath + @"\Limon\" + Application.ProductName + @"ae.sdf"))
            {
                RecordStore store = new RecordStore();
                store.CreateDatabase();
                store.CreateTable();
            }
            // The cutter form lives until Application.Run returns, when the NoteForm closes, and
            // is disposed then.
            using (ClockOptionsForm cutter = new ClockOptionsForm())
            {
                cutter.Show();
                Application.Run(new NoteForm());
            }
        }
    }
}
