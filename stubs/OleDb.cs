// Stand-in for System.Data.OleDb with the Jet provider (Mono's throws NotImplementedException):
// the types that Service.cs uses, over the SQLite file named by Data Source (Mono.Data.Sqlite).
// Compiled into Accounts.exe, where its types win over System.Data's (warning CS0436).
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Date = DbType.DateTime, Double = DbType.Double, VarChar = DbType.String }

    public class OleDbConnection
    {
        private readonly SqliteConnection inner;
        private readonly List<SqliteCommand> commands = new List<SqliteCommand>();

        public OleDbConnection(string connectionString) { inner = new SqliteConnection(Stubs.SqliteFile.ConnectionString(connectionString)); }

        public void Open() => inner.Open();

        /// <summary>
        /// Mono.Data.Sqlite keeps the file open while a command of the connection is not disposed.
        /// </summary>
        public void Close()
        {
            commands.ForEach(command => command.Dispose());
            inner.Close();
        }

        public OleDbCommand CreateCommand()
        {
            SqliteCommand command = inner.CreateCommand();
            commands.Add(command);
            return new OleDbCommand(command);
        }
    }

    public class OleDbCommand
    {
        internal readonly SqliteCommand Inner;

        internal OleDbCommand(SqliteCommand inner) { Inner = inner; Parameters = new OleDbParameterCollection(inner.Parameters); }

        /// <summary>
        /// Jet's "SELECT TOP n ..." is SQLite's "SELECT ... LIMIT n".
        /// </summary>
        public string CommandText
        {
            get => Inner.CommandText;
            set => Inner.CommandText = Regex.Replace(value, @"\bTOP (\d+) (.*)$", "$2 LIMIT $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
        public OleDbParameterCollection Parameters { get; }
        public OleDbDataReader ExecuteReader() => new OleDbDataReader(Inner.ExecuteReader());
        public int ExecuteNonQuery() => Inner.ExecuteNonQuery();
    }

    public class OleDbParameterCollection
    {
        private readonly SqliteParameterCollection inner;

        internal OleDbParameterCollection(SqliteParameterCollection inner) { this.inner = inner; }

        public DbParameter Add(string name, OleDbType type) => inner.Add(name, (DbType)type);
    }

    public class OleDbDataReader
    {
        private readonly SqliteDataReader inner;

        internal OleDbDataReader(SqliteDataReader inner) { this.inner = inner; }

        public object this[string name] => inner[name];
        public bool Read() => inner.Read();
        public void Close() => inner.Close();
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand command) { this.command = command; }

        public int Fill(DataTable dataTable)
        {
            using (var reader = command.Inner.ExecuteReader())
                dataTable.Load(reader);
            return dataTable.Rows.Count;
        }
    }
}
