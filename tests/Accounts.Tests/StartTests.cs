/*
 * Tests for the Accounts program. Each test uses the temporary folder from TempFolder as its
 * `Path`. The first test starts Accounts.exe under mono with HOME pointed at that folder. It waits
 * until two SQLite files hold four expected tables, then checks for a desktop shortcut. The second
 * test fills a fresh database through AccountDataContext and checks that AccountViewModel reads
 * the rows back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Accounts.Model;
using Mono.Data.Sqlite;
using Xunit;

namespace Accounts.Tests
{
    public class StartTests : TempFolder
    {
        /// <summary>
        /// Counts how many of the quoted, comma-separated table names in `names` exist in the file,
        /// so "'A','B'" yields 0, 1 or 2.
        /// </summary>
        private static long CountTables(string file, string names)
        {
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name IN (" + names + ")";
                return (long)command.ExecuteScalar();
            }
        }

        [Fact]
        public void StartMakesDatabasesAndShortcut()
        {
            var start = new ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Accounts.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = Path
            };
            // Removing XDG_DATA_HOME makes the data folder fall back to HOME/.local/share, which
            // the `sdf` path assumes.
            start.EnvironmentVariables["HOME"] = Path;
            // Makes Mono ignore case and backslash differences in file paths.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables.Remove("XDG_DATA_HOME");
            string sdf = Path + "/.local/share/Accounts/Accounts.sdf";
            string mdb = Path + "/accounts.mdb";

            Process program = Process.Start(start);
            try
            {
                long tables = 0;
                // Polls every 500 ms, up to 120 times (about 60 s), until all four tables exist or
                // the program quits.
                for (int i = 0; i < 120 && tables < 4 && !program.HasExited; i++)
                {
                    Thread.Sleep(500);
                    // A read that fails while the files are still being written is retried on the
                    // next round.
                    try
                    {
                        if (File.Exists(sdf) && File.Exists(mdb))
                            tables = CountTables(sdf, "'PaymentInfo','RemarkInfo'") + CountTables(mdb, "'RecordTable','RemarkTable'");
                    }
                    catch (SqliteException) { }
                }
                Assert.Equal(4, tables);
                Assert.True(File.Exists(Path + "/Desktop/精诚财务.lnk"));
            }
            finally
            {
                if (!program.HasExited)
                    program.Kill();
                // Waiting for exit lets the process release its files before the folder is
                // deleted.
                program.WaitForExit();
            }
        }

        [Fact]
        public void ViewModelLoadsTheRowsOfBothTables()
        {
            string connection = "Data Source=" + Path + "\\Accounts.sdf";
            using (var db = new AccountDataContext(connection))
            {
                db.CreateDatabase();
                db.PaymentInfos.InsertOnSubmit(new PaymentInfo { OpTime = DateTime.Now, InCome = true, OpValue = 12.5, Remark = "午饭" });
                db.RemarkInfos.InsertOnSubmit(new RemarkInfo { OpTime = DateTime.Now, Remark = "午饭" });
                db.SubmitChanges();
            }

            var viewModel = new AccountViewModel(connection);
            viewModel.LoadCollectionsFromDatabase();

            // `Single` fails unless exactly one row was loaded; ID 1 is expected because the
            // database is new.
            PaymentInfo payment = viewModel.Payments.Single();
            Assert.Equal(1, payment.ID);
            Assert.Equal(12.5, payment.OpValue);
            Assert.Equal("午饭", viewModel.Remarks.Single().Remark);
        }
    }
}
