// Stand-in for Windows Script Host's shortcuts (IWshRuntimeLibrary), as Modules uses them: Save
// writes the shortcut as a text file of its settings, making its folder when it is missing.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        int WindowStyle { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink) => new WshShortcut(PathLink);
    }

    class WshShortcut : IWshShortcut
    {
        private readonly string fullName;

        internal WshShortcut(string fullName) { this.fullName = fullName.Replace('\\', '/'); }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string Description { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }
        public int WindowStyle { get; set; }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullName));
            File.WriteAllLines(fullName, new[]
            {
                "[Shortcut]", "TargetPath=" + TargetPath, "Arguments=" + Arguments, "WorkingDirectory=" + WorkingDirectory,
                "IconLocation=" + IconLocation, "Description=" + Description, "WindowStyle=" + WindowStyle
            });
        }
    }
}
