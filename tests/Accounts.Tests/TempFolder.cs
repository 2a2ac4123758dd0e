using System;
using System.IO;
using Xunit;

// Tests change the working folder and the data folder of the process, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Accounts.Tests
{
    /// <summary>
    /// A new folder under the system's temporary folder, deleted at the end.
    /// </summary>
    public class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

        public TempFolder() { Directory.CreateDirectory(Path); }

        public virtual void Dispose() { Directory.Delete(Path, true); }
    }
}
