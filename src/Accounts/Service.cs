/*
 * Keeps a cash ledger in a local Access database. Money in and money out are stored as rows of
 * RecordTable, and each row carries the running balance. Reusable remark texts are kept in
 * RemarkTable with the time each was last used. CreateNewDatabase builds the file and both tables,
 * and the positional INSERT statements depend on the column order it sets. Every other method
 * opens its own connection, runs its query or queries, and closes it, so calls share nothing but
 * the database file. A new record's balance is the caller-supplied last balance (which
 * GetLastCount can supply) plus or minus the amount, and ExportExcel writes any table to a
 * timestamped workbook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Threading;
using System.Reflection;

namespace Accounts
{
    class Service
    {
        /// <summary>
        /// Every method opens a fresh connection with this string, and CreateNewDatabase also uses
        /// it, with an engine type added, to create the file.
        /// </summary>
        const string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=accounts.mdb";
        public static void CreateNewDatabase()
        {
            // 1、创建数据库实例对象
            ADOX.Catalog catalog = new ADOX.Catalog();
            //创建ACCESS 2000数据库
            catalog.Create(connString + ";Jet OLEDB:Engine Type=5");

            // 2、创建数据库连接对象
            ADODB.Connection conn = new ADODB.Connection();
            // The catalog needs an open connection to the new file before tables can be appended
            // to it.
            conn.Open(connString, null, null, -1);
            // 3、设置要使用的数据库
            catalog.ActiveConnection = conn;

            //创建数据表
            //记录表
            ADOX.Table tableRecord = new ADOX.Table();
            // Columns are appended in the order Time, InNumber, OutNumber, Payment, Remark, Count,
            // and the INSERT statements below name no columns, so they rely on exactly this order.
            tableRecord.Name = "RecordTable";
            tableRecord.Columns.Append("Time", ADOX.DataTypeEnum.adDate, 0);
            tableRecord.Columns.Append("InNumber", ADOX.DataTypeEnum.adCurrency, 0);
            tableRecord.Columns.Append("OutNumber", ADOX.DataTypeEnum.adCurrency, 0);
            tableRecord.Columns.Append("Payment", ADOX.DataTypeEnum.adVarWChar, 50);
            tableRecord.Columns.Append("Remark", ADOX.DataTypeEnum.adVarWChar, 50);
            // Count stores the balance after the entry, so each row carries the running total.
            tableRecord.Columns.Append("Count", ADOX.DataTypeEnum.adCurrency, 0);
            catalog.Tables.Append(tableRecord);

            // RemarkTable pairs each remark with the time it was last used, and that time orders
            // the remark list.
            ADOX.Table tableRemark = new ADOX.Table();
            tableRemark.Name = "RemarkTable";
            tableRemark.Columns.Append("Time", ADOX.DataTypeEnum.adDate, 0);
            tableRemark.Columns.Append("Remark", ADOX.DataTypeEnum.adVarWChar, 50);
            catalog.Tables.Append(tableRemark);

            conn.Close();
        }
        
        /// <summary>
        /// 获取最后一条操作记录的结余
        /// </summary>
        public static decimal GetLastCount()
        {
            // Stays 0 when the table has no rows, so the first entry starts from a zero balance.
            decimal count = 0;

            // The row with the latest Time holds the current balance.
            string sql = "SELECT TOP 1 Count FROM RecordTable ORDER BY Time DESC";
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            OleDbDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Currency columns come back as decimal, which is why this unboxing cast fits.
                count = (decimal)reader["Count"];
            }
            reader.Close();
            conn.Close();
            return count;
        }

        public static int AddCheckInRecord(decimal number, string remark, decimal lastCount,string payment)
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            // OleDb binds parameters by position, not by name, so they are added in the same order
            // as the table's columns.
            string sql = "insert into RecordTable values(@Time,@InNumber,@OutNumber,@Payment,@Remark,@Count)";
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.Parameters.Add("@Time", OleDbType.Date).Value = DateTime.Now;
            // The amount goes to InNumber, and OutNumber stays 0. For a last balance of 100 and an
            // amount of 30, the stored Count is 130.
            cmd.Parameters.Add("@InNumber", OleDbType.Double).Value = number;
            cmd.Parameters.Add("@OutNumber", OleDbType.Double).Value = 0;
            cmd.Parameters.Add("@Payment", OleDbType.VarChar).Value = payment;
            cmd.Parameters.Add("@Remark", OleDbType.VarChar).Value = remark;
            // The new balance is the last one plus the amount.
            cmd.Parameters.Add("@Count", OleDbType.Double).Value = lastCount + number;
            int ret = cmd.ExecuteNonQuery();
            conn.Close();
            return ret;
        }

        public static string[] GetRemarkList()
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT Remark FROM RemarkTable ORDER BY Time DESC";
            OleDbDataReader reader = cmd.ExecuteReader();
            List<string> list = new List<string>();
            while (reader.Read())
            {
                list.Add(reader["Remark"].ToString());
            }
            reader.Close();
            conn.Close();
            return list.ToArray();
        }

        public static string[] UpdateRemark(string remark)
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "select * from RemarkTable where Remark=@Remark";
            cmd.Parameters.Add("@Remark", OleDbType.VarChar).Value = remark;
            OleDbDataReader reader = cmd.ExecuteReader();
            // Only existence matters here. The reader is closed before the next command because a
            // connection can have only one open reader at a time.
            bool exist = reader.Read();
            reader.Close();
            // An existing remark gets the current time, so the list read below puts it first.
            // Otherwise the remark is added as a new row.
            if (exist)
            {
                OleDbCommand cmdUpdate = conn.CreateCommand();
                cmdUpdate.CommandText = "update RemarkTable set [Time]=@Time,[Remark]=@Remark where Remark=@Remark";
                cmdUpdate.Parameters.Add("@Time", OleDbType.Date).Value = DateTime.Now;
                cmdUpdate.Parameters.Add("@Remark", OleDbType.VarChar).Value = remark;
                cmdUpdate.ExecuteNonQuery();
            }
            else
            {
                OleDbCommand cmdInsert = conn.CreateCommand();
                cmdInsert.CommandText = "insert into RemarkTable values(@Time,@Remark)";
                cmdInsert.Parameters.Add("@Time", OleDbType.Date).Value = DateTime.Now;
                cmdInsert.Parameters.Add("@Remark", OleDbType.VarChar).Value = remark;
                cmdInsert.ExecuteNonQuery();
            }

            // Returns the refreshed list, newest first, using the same query as GetRemarkList on
            // the still-open connection.
            OleDbCommand cmdList = conn.CreateCommand();
            cmdList.CommandText = "SELECT Remark FROM RemarkTable ORDER BY Time DESC";
            OleDbDataReader readerList = cmdList.ExecuteReader();
            List<string> list = new List<string>();
            while (readerList.Read())
            {
                list.Add(readerList["Remark"].ToString());
            }
            readerList.Close();
            conn.Close();
            return list.ToArray();
        }

        public static double GetTodayCheckIn()
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            // DateTime.Today is midnight, so this covers everything from the start of today.
            // InNumber>0 leaves out check-out rows, which store 0 there.
            cmd.CommandText = "SELECT InNumber FROM RecordTable where [Time]>=@Today and InNumber>0";
            cmd.Parameters.Add("@Today", OleDbType.Date).Value = DateTime.Today;
            OleDbDataReader reader = cmd.ExecuteReader();
            double sum = 0;
            while (reader.Read())
            {
                // For example, check-ins of 20 and 35.5 today sum to 55.5.
                sum += Convert.ToDouble(reader["InNumber"]);
            }
            reader.Close();
            conn.Close();
            return sum;
        }

        public static System.Data.DataTable GetDetailToday()
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            // Both check-in and check-out rows from midnight today onward are included, in
            // whatever order the database returns them.
            cmd.CommandText = "SELECT * FROM RecordTable where [Time]>=@Today";
            cmd.Parameters.Add("@Today", OleDbType.Date).Value = DateTime.Today;
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            conn.Close();
            return dt;
        }

        public static System.Data.DataTable GetDetailYesterday()
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            // Half-open range from yesterday's midnight up to, but not including, today's
            // midnight. A row stamped exactly at today's midnight therefore falls into today's
            // detail instead.
            cmd.CommandText = "SELECT * FROM RecordTable where [Time]>=@Yesterday and [Time]<@Today";
            cmd.Parameters.Add("@Yesterday", OleDbType.Date).Value = DateTime.Today.AddDays(-1);
            cmd.Parameters.Add("@Today", OleDbType.Date).Value = DateTime.Today;
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            conn.Close();
            return dt;
        }

        public static System.Data.DataTable GetDetailAll()
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            OleDbCommand cmd = conn.CreateCommand();
            // Newest first, and ExportAllToExcel writes the rows in this order.
            cmd.CommandText = "SELECT * FROM RecordTable order by [Time] desc";
            OleDbDataAdapter da = new OleDbDataAdapter(cmd);
            DataTable dt = new DataTable();
            da.Fill(dt);
            conn.Close();
            return dt;
        }

        public static int AddCheckOutRecord(decimal number, string remark, decimal lastCount,string payment)
        {
            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();
            string sql = "insert into RecordTable values(@Time,@InNumber,@OutNumber,@Payment,@Remark,@Count)";
            OleDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.Parameters.Add("@Time", OleDbType.Date).Value = DateTime.Now;
            cmd.Parameters.Add("@InNumber", OleDbType.Double).Value = 0;
            // The amount goes to OutNumber instead. For a last balance of 100 and an amount of 30,
            // the stored Count is 70.
            cmd.Parameters.Add("@OutNumber", OleDbType.Double).Value = number;
            cmd.Parameters.Add("@Payment", OleDbType.VarChar).Value = payment;
            cmd.Parameters.Add("@Remark", OleDbType.VarChar).Value = remark;
            // The new balance is the last one less the amount.
            cmd.Parameters.Add("@Count", OleDbType.Double).Value = lastCount - number;
            int ret = cmd.ExecuteNonQuery();
            conn.Close();
            return ret;
        }

        /// <summary>
        /// All entries are exported, newest first, as GetDetailAll gives them.
        /// </summary>
        public static void ExportAllToExcel()
        {
            DataTable dt =Service.GetDetailAll();
            ExportExcel(dt);       
        }

        public static void ExportExcel(DataTable dt)
        {
            // A missing or empty table produces no workbook at all.
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }
            Microsoft.Office.Interop.Excel.Application excel;
            Microsoft.Office.Interop.Excel.Worksheet worksheet;
            //申明对象   
            excel = new Microsoft.Office.Interop.Excel.Application();
            if (excel == null)
            {
                return;
            }

            // The thread culture is switched to zh-CN for the interop calls and restored only
            // after Excel has quit.
            var currCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
            //加载一个工作簿
            Microsoft.Office.Interop.Excel.Workbooks workbooks = excel.Workbooks;
            // A workbook with a single worksheet is created, and its first sheet receives all the
            // data.
            Microsoft.Office.Interop.Excel.Workbook workBook = workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            //获取得第一个工作薄
            worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workBook.Worksheets[1];
            #region 写数据   当数据量多的时候，会导致CPU高，
            //写入标题
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Excel cells are 1-based, so table column i goes to sheet column i + 1, and the
                // header takes row 1.
                worksheet.Cells[1, i + 1] = dt.Columns[i].ColumnName;
                Microsoft.Office.Interop.Excel.Range range = (Microsoft.Office.Interop.Excel.Range)worksheet.Cells[1, i + 1];
                range.Interior.ColorIndex = 15;//15代表灰色
                range.Font.Bold = true;         //字体加粗
            }
            //写入数值
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Data starts in row 2, below the header. Table row 0, column 0 lands in cell
                    // (2, 1), and every value is written as text through ToString.
                    worksheet.Cells[r + 2, i + 1] = dt.Rows[r][i].ToString();
                }
            }
            #endregion
            // The file name is the current time to the second, and the file is saved in the
            // executable's startup folder.
            string saveFileName = System.Windows.Forms.Application.StartupPath+"\\"+DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
            workBook.SaveAs(saveFileName, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value);
            // Excel is quit only after the workbook has been saved.
            excel.Quit();
            Thread.CurrentThread.CurrentCulture = currCulture;
        }
    }
}
