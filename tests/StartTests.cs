/*
 * Checks a first start on an empty data folder: one grid row numbered "1", the clock form visible,
 * an empty Tb_Img table, and no message box.
 */
using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using StickyNotes;
using Xunit;

namespace StickyArt.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesTheTableAndShowsOneBlankRowNumberedOne()
        {
            App.Run((notes, cutter) =>
            {
                DataGridView grid = App.Get<DataGridView>(notes, "dataGridView1");
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal("1", grid.Rows[0].Cells[0].Value);
                Assert.True(cutter.Visible);
                // Reading RecordStore's private connection string opens the same file the program
                // created.
                SqlCeConnection conn = new SqlCeConnection(App.Get<string>(new RecordStore(), "connectionString"));
                conn.Open();
                // The count comes back as Int32, so it equals the int 0.
                Assert.Equal(0, new SqlCeCommand("select count(*) from Tb_Img", conn).ExecuteScalar());
                conn.Close();
            });
            Assert.Empty(App.Boxes);
        }
    }
}
