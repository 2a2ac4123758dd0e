/*
 * Starts the application. It ends any other running copy of the same executable, makes sure the
 * data folder and database exist, and loads the view model's collections. It then reads the
 * settings, creates the shortcuts they ask for, and opens the payment entry form. A database
 * failure shows a message and stops startup before the settings or the form are touched.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Accounts.Model;

using BraviLix;

namespace Accounts
{
    static class Program
    {
        private static AccountViewModel viewModel;
        public static AccountViewModel ViewModel { get { return viewModel; } }

        public static ConfigInfo AppCfg;

        [STAThread]
        static void Main()
        {
            // A copy found at the same path is killed, so the newest launch replaces the old one
            // instead of running beside it.
            System.Diagnostics.Process uniqueInstance = GetRunningInstance();
            if (uniqueInstance != null)
                uniqueInstance.Kill();

            // An error while creating or loading the database is shown, and the program ends
            // before the form opens.
            try
            {
                Modules.CheckCreateDataPath();

                // The record book (Service) lives in accounts.mdb in the working folder.
                if (!System.IO.File.Exists("accounts.mdb"))
                    Service.CreateNewDatabase();

                string dbFile = "Data Source=" + Modules.GetDatabasePath();

                // This context is used only to create the database when it is missing and is
                // disposed at once; the view model gets the same connection string and opens its
                // own.
                using (AccountDataContext db = new AccountDataContext(dbFile))
                {
                    if (!db.DatabaseExists())
                    {
                        db.CreateDatabase();
                    }
                }

                viewModel = new AccountViewModel(dbFile);
                viewModel.LoadCollectionsFromDatabase();
            } catch (Exception ex)
            {
                MessageBox.Show("数据库创建或加载失败：" + ex.Message, Modules.AppNameCN);
                return;
            }

            AppCfg = Modules.LoadConfig();

            if (AppCfg._desktop)
                Modules.CreateDesktopLnk();
            if (AppCfg._startup)
                Modules.CreateStartupLnk();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormAddPayment());
        }

        /// <summary>
        /// Matches on the full executable path, not just the process name, and skips its own Id;
        /// returns the first match, or null if there is none.
        /// </summary>
        public static System.Diagnostics.Process GetRunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            string path = current.MainModule.FileName;

            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.MainModule.FileName == path && process.Id != current.Id)
                    return process;
            }

            return null;
        }
    }
}
