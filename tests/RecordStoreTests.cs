/*
 * Runs every RecordStore loader against the same seeded notes and checks that each one fills its
 * five lists from the matching columns, then checks that DeleteRecord removes just the id it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StickyNotes;
using Xunit;

namespace StickyArt.Tests
{
    public class RecordStoreTests
    {
        /// <summary>
        /// The shared signature lets one loop drive loaders that take different keys.
        /// </summary>
        private delegate void Loader(RecordStore store, List<string> ids, List<string> images, List<string> memos, List<string> projects, List<string> dates);

        [Fact]
        public void EveryLoaderFillsEachListFromItsOwnColumn()
        {
            App.Run((notes, cutter) =>
            {
                // Note 2 has an image name as its project and an empty memo, so a loader that
                // mixed up columns would fail the checks on note 3.
                NoteFormTests.Note("memo " + DateTime.Today.ToShortDateString(), "garden", "");
                NoteFormTests.Note("", "p.png", "p.png");
                NoteFormTests.Note("memo", "garden", "pic.png");
                Loader[] loaders =
                {
                    (s, i, p, m, j, d) => s.LoadRecordsByKey("garden", i, p, m, j, d),
                    (s, i, p, m, j, d) => s.LoadRecordsByKeyFallback("garden", i, p, m, j, d),
                    (s, i, p, m, j, d) => s.LoadRecordsByProject("garden", i, p, m, j, d),
                    (s, i, p, m, j, d) => s.SearchRecords("memo", "garden", i, p, m, j, d),
                    (s, i, p, m, j, d) => s.LoadRecordById("3", i, p, m, j, d),
                };
                foreach (Loader loader in loaders)
                {
                    List<string>[] lists = Enumerable.Range(0, 5).Select(n => new List<string>()).ToArray();
                    loader(new RecordStore(), lists[0], lists[1], lists[2], lists[3], lists[4]);
                    // The row is found by its id because a loader can return other notes too, such
                    // as note 1.
                    int row = lists[0].IndexOf("3");
                    Assert.Equal(new[] { "pic.png", "memo", "garden" }, new[] { lists[1][row], lists[2][row], lists[3][row] });
                    Assert.Equal(DateTime.Today, DateTime.Parse(lists[4][row]));
                }
                Assert.Empty(App.Boxes);
            });
        }

        [Fact]
        public void DeleteRecordRemovesOnlyTheIdsGiven()
        {
            App.Run((notes, cutter) =>
            {
                NoteFormTests.Note("a", "garden", "");
                NoteFormTests.Note("b", "garden", "");
                NoteFormTests.Note("c", "garden", "");
                // Of ids 1 to 3 in garden, only 2 is deleted.
                new RecordStore().DeleteRecord("2");
                List<string> ids = new List<string>();
                new RecordStore().LoadRecordsByProject("garden", ids, new List<string>(), new List<string>(), new List<string>(), new List<string>());
                Assert.Equal(new[] { "1", "3" }, ids);
            });
        }
    }
}
