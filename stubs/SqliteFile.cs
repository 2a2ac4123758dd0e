// Part of the stand-ins in this folder: the SQLite file that a Jet or SQL Server Compact
// connection string names.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Stubs
{
    public static class SqliteFile
    {
        /// <summary>
        /// Mono.Data.Sqlite's connection string for the file named by Data Source. Native SQLite
        /// does not see MONO_IOMAP, so backslashes become '/'.
        /// </summary>
        public static string ConnectionString(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            return new SqliteConnectionStringBuilder { DataSource = ((string)builder["Data Source"]).Replace('\\', '/') }.ToString();
        }
    }
}
