/*
 * Stores note records in one SQL Server Compact table, Tb_Img, in a database file under the user's
 * local application data folder. Callers set the write-only properties to stage a record, then
 * call an insert or update method that binds those values as parameters, while the load methods
 * append matching rows to caller-supplied lists. Every method opens its own connection from
 * connectionString; most report failures in a message box, while the Quietly variants swallow them
 * and the two ID lookups turn failures into 0. CreateTable does anything only after CreateDatabase
 * has succeeded on the same instance.
 */
using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace StickyNotes
{
    /// <summary>
    /// One instance holds one staged record, and staged values persist between calls, so a later
    /// insert or update reuses them unless they are set again.
    /// </summary>
    class RecordStore
    {
        /// <summary>
        /// Read only by LoadFoundId, which looks up this ID.
        /// </summary>
        public String MemID { set { memId = value; } }

        public String ImagePath { set { imagePath = value; } }

        public String MemContents { set { memContents = value; } }

        public String Date { set { date = value; } }

        /// <summary>
        /// Set by LoadMaxId; 0 until it runs or when it fails.
        /// </summary>
        public int MaxID { get { return maxId; } }

        /// <summary>
        /// Set by LoadFoundId; 0 until it runs or when the lookup finds nothing or fails.
        /// </summary>
        public int FOUNDID { get { return foundId; } }

        private string memId;
        private string imagePath;
        private string memContents;
        private string date;
        /// <summary>
        /// Set only when CreateDatabase succeeds, and gates CreateTable so the table is created
        /// only alongside a file made by this instance.
        /// </summary>
        private bool databaseCreated;
        private int maxId;
        private int foundId;
        private string projects;

        public string Projects
        {
            set { projects = value; }
        }


        /// <summary>
        /// Creates the database file named by connectionString; if creation throws, the exception
        /// text is shown and databaseCreated stays false.
        /// </summary>
        public void CreateDatabase()
        {
            try
            {

                SqlCeEngine SQ = new SqlCeEngine(connectionString);

                SQ.CreateDatabase();
                databaseCreated = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error - " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing unless CreateDatabase succeeded earlier on this instance, so calling it
        /// against an existing database issues no CREATE TABLE.
        /// </summary>
        public void CreateTable()
        {
            // ID is an identity column the database fills, so inserts never supply it; Date may be
            // null, and the text columns cap at 1000, 2000 and 100 characters.
            var TCmd = "CREATE TABLE Tb_Img (ID int Identity, ImagePath nvarchar(1000), MemContents nvarchar(2000), Date DateTime Null,Projects nvarchar(100))";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            if (databaseCreated == true)
            {
                try
                {
                    Conn.Open();
                    SqlCeCommand SCmd = new SqlCeCommand(TCmd, Conn);
                    SCmd.ExecuteNonQuery();

                    Conn.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error - " + ex.Message);
                }
            }
        }


        public void InsertRecord()
        {
            // Inserts the staged path, contents, project and date as a new row; the new ID is not
            // returned, so LoadMaxId is what reads the highest ID afterwards.
            String SQL = "INSERT INTO Tb_Img(ImagePath, MemContents,Projects,Date) VALUES(@ImagePath, @MemContents,@Projects,@Date)";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("ImagePath", imagePath);
                Cmd.Parameters.Add("MemContents", memContents);
                Cmd.Parameters.Add("Projects", projects);
                // The date is passed as a string into the DateTime column, so it must be in a form
                // the database converts; a conversion error lands in the catch below.
                Cmd.Parameters.Add("@Date", date);
                Cmd.ExecuteNonQuery();
                Conn.Close();
                // Reached only after ExecuteNonQuery returns, so the confirmation follows a
                // completed write.
                MessageBox.Show("저장했습니다.");
            }
            catch (Exception ex)
            {
                // The message includes the staged contents so the failed item can be recognised.
                MessageBox.Show("아이템 " + memContents + "저장실패: " + ex.Message);
            }
        }

        /// <summary>
        /// Same insert as InsertRecord with no confirmation and every exception ignored, so the
        /// caller cannot tell whether a row was written.
        /// </summary>
        public void InsertRecordQuietly()
        {
            String SQL = "INSERT INTO Tb_Img(ImagePath, MemContents,Projects,Date) VALUES(@ImagePath, @MemContents,@Projects,@Date)";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("ImagePath", imagePath);
                Cmd.Parameters.Add("MemContents", memContents);
                Cmd.Parameters.Add("Projects", projects);
                Cmd.Parameters.Add("@Date", date);
                Cmd.ExecuteNonQuery();
                Conn.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overwrites all four staged columns of the row whose ID equals id; an id that matches no
        /// row changes nothing yet still shows the confirmation.
        /// </summary>
        public void UpdateRecord(String id)
        {
            String SQL = "UPDATE Tb_Img SET ImagePath = @ImagePath, MemContents = @MemContents, Projects = @Projects, Date = @Date WHERE ID = @ID";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@ID", id);
                Cmd.Parameters.Add("ImagePath", imagePath);
                Cmd.Parameters.Add("MemContents", memContents);
                Cmd.Parameters.Add("Projects", projects);
                Cmd.Parameters.Add("@Date", date);
                Cmd.ExecuteNonQuery();
                Conn.Close();
                MessageBox.Show("저장했습니다.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 " + memContents + "저장실패: " + ex.Message);
            }
        }

        /// <summary>
        /// Same update as UpdateRecord with no message on success or failure.
        /// </summary>
        public void UpdateRecordQuietly(String id)
        {
            String SQL = "UPDATE Tb_Img SET ImagePath = @ImagePath, MemContents = @MemContents, Projects = @Projects, Date = @Date WHERE ID = @ID";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@ID", id);
                Cmd.Parameters.Add("ImagePath", imagePath);
                Cmd.Parameters.Add("MemContents", memContents);
                Cmd.Parameters.Add("Projects", projects);
                Cmd.Parameters.Add("@Date", date);
                Cmd.ExecuteNonQuery();
                Conn.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Built once in the constructor and shared by every method.
        /// </summary>
        private String connectionString;

        public RecordStore()
        {
            // The path joins the local application data folder, a fixed subfolder and the product
            // name with ae.sdf appended, e.g. product name Notes gives the file Notesae.sdf.
            connectionString = "Data Source = " + System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Limon\" + System.Windows.Forms.Application.ProductName + @"ae.sdf";
        }


        /// <summary>
        /// Appends one entry per matching row to each of the five lists in the same order, so index
        /// i in every list describes the same row; the lists are not cleared first, and rows arrive
        /// highest ID first.
        /// </summary>
        public void LoadRecordsByKey(String Projects, System.Collections.Generic.List<string> fdtid, System.Collections.Generic.List<string> fdtpath, System.Collections.Generic.List<string> fdtcontent, System.Collections.Generic.List<string> fdtprojectlist, System.Collections.Generic.List<string> fdtdate)
        {
            String SQL = "select * from Tb_Img where Projects = @Project order by ID desc";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@Project", Projects);
                Cmd.ExecuteNonQuery();
                using (SqlCeDataReader Reader = Cmd.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        fdtpath.Add(Reader["ImagePath"].ToString());
                        fdtcontent.Add(Reader["MemContents"].ToString());
                        fdtprojectlist.Add(Reader["Projects"].ToString());
                        // A null Date reads back as an empty string, since DBNull converts to an
                        // empty string.
                        fdtdate.Add(Reader["Date"].ToString());
                        fdtid.Add(Reader["ID"].ToString());
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 불러오기 실패: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the highest ID; on an empty table ExecuteScalar returns null, the int cast throws,
        /// and the catch sets maxId to 0, as it does for any other failure.
        /// </summary>
        public void LoadMaxId()
        {
            String SQL = "select top 1 ID from Tb_Img ORDER BY ID DESC";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.ExecuteNonQuery();
                maxId = (int)Cmd.ExecuteScalar();
                Conn.Close();
            }
            catch (Exception)
            {
                maxId = 0;
            }
        }


        /// <summary>
        /// Looks up the staged memId; a matching row sets foundId to that ID, while no match gives
        /// a null scalar whose cast throws, so foundId becomes 0.
        /// </summary>
        public void LoadFoundId()
        {
            String SQL = "select ID from Tb_Img where ID = @MemID";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@MemID", memId);
                Cmd.ExecuteNonQuery();
                foundId = (int)Cmd.ExecuteScalar();
                Conn.Close();
            }
            catch (Exception)
            {
                foundId = 0;
            }
        }

        /// <summary>
        /// Same as LoadRecordsByKey but without ORDER BY, so row order is whatever the database
        /// returns.
        /// </summary>
        public void LoadRecordsByKeyFallback(String Projects, System.Collections.Generic.List<string> fdtid, System.Collections.Generic.List<string> fdtpath, System.Collections.Generic.List<string> fdtcontent, System.Collections.Generic.List<string> fdtprojectlist, System.Collections.Generic.List<string> fdtdate)
        {
            String SQL = "select * from Tb_Img where Projects = @Project";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@Project", Projects);
                Cmd.ExecuteNonQuery();
                using (SqlCeDataReader Reader = Cmd.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        fdtpath.Add(Reader["ImagePath"].ToString());
                        fdtcontent.Add(Reader["MemContents"].ToString());
                        fdtprojectlist.Add(Reader["Projects"].ToString());
                        fdtdate.Add(Reader["Date"].ToString());
                        fdtid.Add(Reader["ID"].ToString());
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 불러오기 실패: " + ex.Message);
            }
        }

        /// <summary>
        /// Appends the single row with this ID to each list, or nothing when no row matches.
        /// </summary>
        public void LoadRecordById(String id, System.Collections.Generic.List<string> fdtid, System.Collections.Generic.List<string> fdtpath, System.Collections.Generic.List<string> fdtcontent, System.Collections.Generic.List<string> fdtprojectlist, System.Collections.Generic.List<string> fdtdate)
        {
            String SQL = "select * from Tb_Img where ID = @ID";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@ID", id);
                using (SqlCeDataReader Reader = Cmd.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        fdtpath.Add(Reader["ImagePath"].ToString());
                        fdtcontent.Add(Reader["MemContents"].ToString());
                        fdtprojectlist.Add(Reader["Projects"].ToString());
                        fdtdate.Add(Reader["Date"].ToString());
                        fdtid.Add(Reader["ID"].ToString());
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 불러오기 실패: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes the row whose ID equals id; an id that matches no row deletes nothing and shows
        /// no message.
        /// </summary>
        public void DeleteRecord(String id)
        {
            String SQL = "delete from Tb_Img where id = @Project";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@Project", id);
                Cmd.ExecuteNonQuery();
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 " + id + "삭제실패: " + ex.Message);
            }
        }


        /// <summary>
        /// Appends each distinct project value once in sorted order without clearing the list; a
        /// null project appears as an empty string.
        /// </summary>
        public void LoadNames(System.Collections.Generic.List<string> fdtprojectlist)
        {
            String SQL = "select distinct Projects from Tb_Img order by Projects";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.ExecuteNonQuery();
                using (SqlCeDataReader Reader = Cmd.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        fdtprojectlist.Add(Reader["Projects"].ToString());
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 불러오기 실패: " + ex.Message);
            }
        }

        /// <summary>
        /// Same as LoadRecordsByKey but rows arrive lowest ID first.
        /// </summary>
        public void LoadRecordsByProject(String Projects, System.Collections.Generic.List<string> fdtid, System.Collections.Generic.List<string> fdtpath, System.Collections.Generic.List<string> fdtcontent, System.Collections.Generic.List<string> fdtprojectlist, System.Collections.Generic.List<string> fdtdate)
        {
            String SQL = "select * from Tb_Img where Projects = @Project order by ID";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@Project", Projects);
                Cmd.ExecuteNonQuery();
                using (SqlCeDataReader Reader = Cmd.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        fdtpath.Add(Reader["ImagePath"].ToString());
                        fdtcontent.Add(Reader["MemContents"].ToString());
                        fdtprojectlist.Add(Reader["Projects"].ToString());
                        fdtdate.Add(Reader["Date"].ToString());
                        fdtid.Add(Reader["ID"].ToString());
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 불러오기 실패: " + ex.Message);
            }
        }





        /// <summary>
        /// Matches rows of one project whose contents contain search anywhere, lowest ID first;
        /// since search is joined into a LIKE pattern, any percent sign or underscore in it still
        /// acts as a wildcard, and an empty search matches every row of the project with non-null
        /// contents.
        /// </summary>
        public void SearchRecords(String search, String Projects, System.Collections.Generic.List<string> fdtid, System.Collections.Generic.List<string> fdtpath, System.Collections.Generic.List<string> fdtcontent, System.Collections.Generic.List<string> fdtprojectlist, System.Collections.Generic.List<string> fdtdate)
        {
            String SQL = "select * from Tb_Img where MemContents like '%' + @MemContents + '%' and Projects = @Projects order by ID";
            SqlCeConnection Conn = new SqlCeConnection(connectionString);
            try
            {
                Conn.Open();
                SqlCeCommand Cmd = new SqlCeCommand(SQL, Conn);
                Cmd.Parameters.Add("@MemContents", search);
                Cmd.Parameters.Add("@Projects", Projects);
                Cmd.ExecuteNonQuery();
                using (SqlCeDataReader Reader = Cmd.ExecuteReader())
                {
                    while (Reader.Read())
                    {
                        fdtpath.Add(Reader["ImagePath"].ToString());
                        fdtcontent.Add(Reader["MemContents"].ToString());
                        fdtprojectlist.Add(Reader["Projects"].ToString());
                        fdtdate.Add(Reader["Date"].ToString());
                        fdtid.Add(Reader["ID"].ToString());
                    }
                }
                Conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("아이템 불러오기 실패: " + ex.Message);
            }
        }

    }
}
