// Stand-in for ADOX and ADODB, the Jet catalog that Service.CreateNewDatabase uses: the database
// is a SQLite file (Mono.Data.Sqlite) and each appended table is created on it.
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace ADODB
{
    public class Connection
    {
        internal SqliteConnection Inner;

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            Inner = new SqliteConnection(Stubs.SqliteFile.ConnectionString(ConnectionString));
            Inner.Open();
        }

        public void Close() => Inner.Close();
    }
}

namespace ADOX
{
    public enum DataTypeEnum { adDate = 7, adCurrency = 6, adVarWChar = 202 }

    public class Catalog
    {
        public object ActiveConnection { get; set; }
        public Tables Tables { get; }

        public Catalog() { Tables = new Tables(this); }

        /// <summary>
        /// Makes the database file named by Data Source.
        /// </summary>
        public void Create(string ConnectString)
        {
            using (var connection = new SqliteConnection(Stubs.SqliteFile.ConnectionString(ConnectString)))
                connection.Open();
        }
    }

    public class Tables
    {
        private readonly Catalog catalog;

        internal Tables(Catalog catalog) { this.catalog = catalog; }

        public void Append(Table Item)
        {
            using (var command = ((ADODB.Connection)catalog.ActiveConnection).Inner.CreateCommand())
            {
                command.CommandText = "CREATE TABLE [" + Item.Name + "] (" + string.Join(", ", Item.Columns.Definitions) + ")";
                command.ExecuteNonQuery();
            }
        }
    }

    public class Table
    {
        public string Name { get; set; }
        public Columns Columns { get; } = new Columns();
    }

    public class Columns
    {
        internal readonly List<string> Definitions = new List<string>();

        /// <summary>
        /// Mono.Data.Sqlite reads DATETIME back as DateTime and CURRENCY as decimal.
        /// </summary>
        public void Append(string Item, DataTypeEnum Type, int DefinedSize)
        {
            string type = Type == DataTypeEnum.adDate ? "DATETIME"
                : Type == DataTypeEnum.adCurrency ? "CURRENCY" : "NVARCHAR(" + DefinedSize + ")";
            Definitions.Add("[" + Item + "] " + type);
        }
    }
}
