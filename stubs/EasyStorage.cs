// Stand-in for the EasyStorage save library: one save device, a folder on disk (saves/ under the
// working folder unless a test points Folder elsewhere). There is no device selector, so its
// events are never raised.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public enum SaveDeviceEventResponse
    {
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public interface ISaveDevice
    {
        void Save(string containerName, string fileName, FileAction saveAction);
        void Load(string containerName, string fileName, FileAction loadAction);
    }

    public class SharedSaveDevice : GameComponent, ISaveDevice
    {
        public static string Folder = "saves";

        string _folder;

        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        /// <summary>
        /// Takes the only device, the save folder, at once.
        /// </summary>
        public void PromptForDevice()
        {
            _folder = Folder;
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            string path = Path.Combine(_folder, containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                saveAction(stream);
        }

        /// <summary>
        /// A file not saved yet loads nothing.
        /// </summary>
        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            string path = Path.Combine(_folder, containerName, fileName);
            if (!File.Exists(path))
                return;
            using (FileStream stream = File.OpenRead(path))
                loadAction(stream);
        }
    }
}
