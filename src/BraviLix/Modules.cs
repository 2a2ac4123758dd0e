/*
 * Holds the application's names and file locations and the helpers built on them: a data folder
 * under the user's local application data, Windows shortcuts made through the WScript shell COM
 * object, and a JSON settings file. The shortcut creators and SaveConfig call CheckCreateDataPath
 * first so the folder exists. LoadConfig falls back to defaults, with startup and desktop both on,
 * when the file is missing, empty or fails to deserialize.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace BraviLix
{
    class Modules
    {
        /// <summary>
        /// 软件正式名称
        /// </summary>
        public static string AppNameEN = "Accounts";
        public static string AppNameCN = "精诚财务";
        public static string DbFileName = "Accounts.sdf";

        private static string ShortCutFileName = AppNameCN + ".lnk";
        private const string ConfigFileName = "config.ini";

        #region "路径名"

        /// <summary>
        /// 取得数据目录的完整路径
        /// </summary>
        public static string GetDataPath()
        {
            // The LocalApplicationData folder joined with AppNameEN; GetDatabasePath and
            // GetConfigFileName both build on this path.
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + AppNameEN;
        }

        /// <summary>
        /// 取得数据库完整路径及名称
        /// </summary>
        internal static string GetDatabasePath()
        {
            return GetDataPath() + "\\" + DbFileName;
        }

        /// <summary>
        /// 检测数据目录是否存在，不存则尝试创建
        /// </summary>
        internal static void CheckCreateDataPath()
        {
            // Errors are swallowed, so this method never throws and callers get no sign that the
            // folder could not be made.
            try
            {
                string path = GetDataPath();
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch
            { }
        }

        #endregion

        #region "快捷方式"

        /// <summary>
        /// 创建桌面快捷方式
        /// </summary>
        public static void CreateDesktopLnk()
        {
            CheckCreateDataPath();

            string LnkPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Skips the shortcut when the program itself runs from the desktop folder (compared
            // case-insensitively), since the executable is already there.
            if (!LnkPath.ToLower().Equals(Application.StartupPath.ToLower()))
            {
                CreateDesktopLnkEx(LnkPath, ShortCutFileName);
            }
        }

        /// <summary>
        /// 创建启动项快捷方式
        /// </summary>
        public static void CreateStartupLnk()
        {
            CheckCreateDataPath();
            string LnkPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            // Unlike the desktop variant, this always writes the shortcut, replacing one of the
            // same name.
            CreateDesktopLnkEx(LnkPath, ShortCutFileName);
        }

        /// <summary>
        /// 删除启动项快捷方式
        /// </summary>
        public static void DeleteStartupLnk()
        {
            string LnkPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            DeleteLinkFile(LnkPath, ShortCutFileName);
        }

        #endregion

        #region "底层实现"

        /// <summary>
        /// 删除指定路径的快捷方式文件
        /// </summary>
        private static void DeleteLinkFile(string LnkPath, string LnkFileName)
        {
            string FullFileName = LnkPath + "\\" + LnkFileName;
            if (File.Exists(FullFileName))
            {
                FileInfo info = new FileInfo(FullFileName);
                // Attributes is a flags enum, so its text lists every set flag and finding
                // ReadOnly in it detects that flag. Setting Normal clears all attributes, because
                // File.Delete refuses read-only files.
                if (info.Attributes.ToString().IndexOf("ReadOnly") != -1){
                    info.Attributes = FileAttributes.Normal;
                }

                File.Delete(FullFileName);
            }
        }

        /// <summary>
        /// 通过WScript创建lnk文件
        /// </summary>
        private static void CreateDesktopLnkEx(string LnkPath, string LnkFileName)
        {
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(LnkPath + "\\" + LnkFileName);

            shortcut.TargetPath = Application.ExecutablePath;
            shortcut.Arguments = "";
            shortcut.Description = AppNameCN;
            shortcut.WorkingDirectory = Application.StartupPath;
            // ",0" selects the first icon stored in the executable.
            shortcut.IconLocation = Application.ExecutablePath + ",0";
            // 1 is the WScript value for a normal window.
            shortcut.WindowStyle = 1;
            shortcut.Save();
        }

        #endregion

        #region "配置项"
        private static string GetConfigFileName()
        {
            return GetDataPath() + "\\" + ConfigFileName;
        }

        public static ConfigInfo LoadConfig()
        {
            ConfigInfo cfg;
            string FullFileName = GetConfigFileName();
            if (File.Exists(FullFileName))
            {
                // Encoding.Default is used here and in SaveConfig, so the file is read with the
                // same code page it was written in.
                string JsonTxt = File.ReadAllText(FullFileName, Encoding.Default);
                cfg = JsonEngine.Deserialize<ConfigInfo>(JsonTxt);

                // Deserialize returns null for empty text or a parse failure (after showing its
                // message), and this step swaps in the defaults.
                cfg = CheckConfigInfo(cfg);
            }
            else
            {
                //没有配置文件或者配置文件格式不正确
                cfg = GetDefaultConfig();
            }

            return cfg;
        }

        private static ConfigInfo GetDefaultConfig()
        {
            return new ConfigInfo()
            {
                _startup = true,
                _desktop = true
            };
        }

        private static ConfigInfo CheckConfigInfo(ConfigInfo cfg)
        {
            if (cfg == null)
                return GetDefaultConfig();

            return cfg;
        }

        public static void SaveConfig(ConfigInfo cfg)
        {
            CheckCreateDataPath();

            string JsonTxt = JsonEngine.Serialize(cfg);
            File.WriteAllText(GetConfigFileName(), JsonTxt, Encoding.Default);
        }
        #endregion
    }
}
