using System;
using Xunit;

// The file tests share lock names, Entity's default file and the console: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace galdalio.sw.libary.system.Tests
{
    /// <summary>
    /// Gives each test a folder of its own under the temp folder, removed afterwards.
    /// </summary>
    public abstract class FolderTest : IDisposable
    {
        protected readonly string Folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        protected string Combine(string Name) => System.IO.Path.Combine(Folder, Name);

        public void Dispose() => System.IO.Directory.Delete(Folder, true);
    }
}
