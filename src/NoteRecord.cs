/*
 * Holds one note's six fields as a plain mutable record; the constructor copies its arguments into
 * settable properties unchecked, so null strings stay null.
 */
namespace StickyNotes
{
    public class NoteRecord
    {
        public NoteRecord(string no, string imagePath, string memContents, string projects, string date, bool delete)
        {
            No = no;
            ImagePath = imagePath;
            MemContents = memContents;
            Projects = projects;
            Date = date;
            Delete = delete;
        }

        public string No { get; set; }
        public string ImagePath { get; set; }
        public string MemContents { get; set; }
        public string Projects { get; set; }
        public string Date { get; set; }
        public bool Delete { get; set; }
    }
}
