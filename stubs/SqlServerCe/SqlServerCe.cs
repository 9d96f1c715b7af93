// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which no package registry serves here.
// It holds only what RecordStore calls and hands the work to SQLite through Mono.Data.Sqlite
// (Debian's libmono-sqlite4.0-cil). The file named after "Data Source =" is the database; the
// T-SQL that SQLite lacks (the Identity column, TOP n, '+' joining strings) is translated.
using System;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            SqliteConnection.CreateFile(SqlCeConnection.DataSource(connectionString));
        }
    }

    public class SqlCeConnection
    {
        internal readonly SqliteConnection Sqlite;

        public SqlCeConnection(string connectionString)
        {
            Sqlite = new SqliteConnection("Data Source=" + DataSource(connectionString) + ";FailIfMissing=True");
        }

        internal static string DataSource(string connectionString)
        {
            return Regex.Match(connectionString, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class SqlCeCommand
    {
        private readonly SqliteCommand command;

        public SqlCeCommand(string sql, SqlCeConnection connection)
        {
            command = new SqliteCommand(Translate(sql), connection.Sqlite);
            Parameters = new SqlCeParameterCollection(command);
        }

        public SqlCeParameterCollection Parameters { get; private set; }

        private static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bint\s+Identity\b", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\+(?=\s*')|(?<='\s*)\+", "||");
            return Regex.Replace(sql, @"\bselect\s+top\s+(\d+)\s+(.*)$", "select $2 LIMIT $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        // SQLite gives integers as Int64; an int column of SQL CE comes back as Int32.
        internal static object FromSqlite(object value)
        {
            return value is long ? (object)Convert.ToInt32(value) : value;
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return FromSqlite(command.ExecuteScalar());
        }

        public SqlCeDataReader ExecuteReader()
        {
            return new SqlCeDataReader(command.ExecuteReader());
        }
    }

    public class SqlCeParameterCollection
    {
        private readonly SqliteCommand command;

        internal SqlCeParameterCollection(SqliteCommand command)
        {
            this.command = command;
        }

        public void Add(string parameterName, object value)
        {
            command.Parameters.AddWithValue(parameterName.StartsWith("@") ? parameterName : "@" + parameterName, value);
        }
    }

    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader reader;

        internal SqlCeDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public object this[string name]
        {
            get
            {
                int i = reader.GetOrdinal(name);
                if (reader.IsDBNull(i))
                {
                    return DBNull.Value;
                }
                // A DateTime column holds the text that was written; read it back as SQL CE would.
                if (reader.GetFieldType(i) == typeof(DateTime))
                {
                    return DateTime.Parse(reader.GetString(i));
                }
                return SqlCeCommand.FromSqlite(reader.GetValue(i));
            }
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
