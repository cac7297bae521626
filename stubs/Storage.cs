// Stand-in for XNA 3.1's storage device (Microsoft.Xna.Framework.Storage), which MonoGame does
// not have: the device is a real folder under the user's home (the local application data
// folder, ~/.local/share or $XDG_DATA_HOME), and each title's container is a folder in it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        static string Root
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create); }
        }

        public bool IsConnected
        {
            get { return Directory.Exists(Root); }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(System.IO.Path.Combine(Root, titleName));
        }
    }

    public class StorageContainer
    {
        public StorageContainer(string path)
        {
            Directory.CreateDirectory(path);
            Path = path;
        }

        public string Path { get; }
    }
}
