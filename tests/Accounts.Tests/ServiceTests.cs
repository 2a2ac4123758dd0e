/*
 * Runs Service against a fresh database in a temporary working folder, so each test starts with no
 * records and no remarks. The constructor switches the working folder and creates the database,
 * and Dispose switches back before the folder is removed. InsertAt writes straight into the same
 * file to place records at times Service can't set.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Accounts.Tests
{
    /// <summary>
    /// The record book as the window uses it, on a new accounts.mdb in a temporary working folder.
    /// </summary>
    public class ServiceTests : TempFolder
    {
        /// <summary>
        /// Captured before the constructor changes the working folder.
        /// </summary>
        private readonly string workingFolder = Directory.GetCurrentDirectory();

        public ServiceTests()
        {
            Directory.SetCurrentDirectory(Path);
            Service.CreateNewDatabase();
        }

        public override void Dispose()
        {
            Directory.SetCurrentDirectory(workingFolder);
            base.Dispose();
        }

        // As the window saves: income 100 and 50.5, then an expense of 30.
        private static void RecordThree()
        {
            Service.AddCheckInRecord(100m, "工资", Service.GetLastCount(), "现金");
            Service.AddCheckInRecord(50.5m, "奖金", Service.GetLastCount(), "现金");
            Service.AddCheckOutRecord(30m, "午饭", Service.GetLastCount(), "微信");
        }

        // Records of 1 at the given times, which the Service methods can't set.
        private static void InsertAt(params DateTime[] times)
        {
            using (var connection = new SqliteConnection("Data Source=accounts.mdb"))
            {
                connection.Open();
                foreach (DateTime time in times)
                {
                    var command = connection.CreateCommand();
                    // The columns, in order, are Time, InNumber, OutNumber, Payment, Remark and
                    // Count. Each row is an income of 1 whose balance is 1, whatever rows came
                    // before.
                    command.CommandText = "INSERT INTO RecordTable VALUES(@Time, 1, 0, '', '', 1)";
                    command.Parameters.Add("@Time", DbType.DateTime).Value = time;
                    command.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void IncomeAddsToBalanceAndExpenseTakesFromIt()
        {
            Assert.Equal(0m, Service.GetLastCount());
            RecordThree();
            Assert.Equal(120.5m, Service.GetLastCount());
            // Rows come newest first: 120.5 after the expense, then 150.5, then 100.
            Assert.Equal(new[] { 120.5m, 150.5m, 100m }, Service.GetDetailAll().Rows.Cast<DataRow>().Select(r => (decimal)r["Count"]));
        }

        [Fact]
        public void RemarkUsedAgainStandsOnceAtTheTop()
        {
            Assert.Empty(Service.GetRemarkList());
            Service.UpdateRemark("午饭");
            Service.UpdateRemark("工资");
            // Using 午饭 again moves it to the front instead of adding a second copy.
            Assert.Equal(new[] { "午饭", "工资" }, Service.UpdateRemark("午饭"));
            Assert.Equal(new[] { "午饭", "工资" }, Service.GetRemarkList());
        }

        [Fact]
        public void TodayCheckInSumsTodaysIncomeOnly()
        {
            RecordThree();
            // This is 100 + 50.5; the expense of 30 is left out.
            Assert.Equal(150.5, Service.GetTodayCheckIn());
        }

        [Fact]
        public void DetailsOfTodayYesterdayAndAll()
        {
            RecordThree();
            Assert.Equal(3, Service.GetDetailToday().Rows.Count);
            Assert.Equal(0, Service.GetDetailYesterday().Rows.Count);
            DataTable all = Service.GetDetailAll();
            // Rows come newest first, so the expense's 30 leads and both incomes show 0.
            Assert.Equal(new[] { 30m, 0m, 0m }, all.Rows.Cast<DataRow>().Select(r => (decimal)r["OutNumber"]));
        }

        [Fact]
        public void YesterdayIsFromItsMidnightUpToTodaysMidnight()
        {
            // One tick before yesterday's midnight falls in neither day. Yesterday's midnight
            // counts as yesterday, and today's midnight counts as today, not yesterday.
            InsertAt(DateTime.Today.AddDays(-1).AddTicks(-1), DateTime.Today.AddDays(-1), DateTime.Today);

            Assert.Equal(DateTime.Today.AddDays(-1), (DateTime)Service.GetDetailYesterday().Rows.Cast<DataRow>().Single()["Time"]);
            Assert.Equal(DateTime.Today, (DateTime)Service.GetDetailToday().Rows.Cast<DataRow>().Single()["Time"]);
        }

        [Fact]
        public void ExportWritesEveryRecordBesideTheProgram()
        {
            // The older record's balance is 1, so the three records that follow give 101, 151.5
            // and 121.5.
            InsertAt(DateTime.Today.AddDays(-3));
            RecordThree();
            // The file goes beside the program, not into the working folder. The new file is
            // therefore found by comparing the folder before and after the export, and the finally
            // block deletes it.
            string folder = System.Windows.Forms.Application.StartupPath;
            string[] before = Directory.GetFiles(folder, "*.xls");
            Service.ExportAllToExcel();
            string file = Directory.GetFiles(folder, "*.xls").Except(before).Single();
            try
            {
                Assert.Matches(@"^\d{14}\.xls$", System.IO.Path.GetFileName(file));
                ISheet sheet;
                using (var stream = File.OpenRead(file))
                    sheet = new HSSFWorkbook(stream).GetSheetAt(0);

                IRow header = sheet.GetRow(0);
                Assert.Equal(new[] { "Time", "InNumber", "OutNumber", "Payment", "Remark", "Count" }, header.Cells.Select(c => c.StringCellValue));
                Assert.True(header.GetCell(0).CellStyle.GetFont(sheet.Workbook).IsBold);
                // Row 0 is the header and rows 1 to 4 are the records, newest first, with each
                // value stored as text.
                Assert.Equal(4, sheet.LastRowNum);
                Assert.Equal(new[] { "121.5", "151.5", "101", "1" }, Enumerable.Range(1, 4).Select(r => sheet.GetRow(r).GetCell(5).StringCellValue));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
