// Stand-in for the XNA Framework 3.1 storage device: a folder. Its root is the environment
// variable XNA_STORAGE_ROOT, by default "XnaStorage" under the user's local application data.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "XnaStorage");
            StorageContainer container = new StorageContainer { Path = System.IO.Path.Combine(root, titleName) };
            Directory.CreateDirectory(container.Path);
            return container;
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer() { }

        public string Path { get; internal set; }

        public void Dispose() { }
    }
}
