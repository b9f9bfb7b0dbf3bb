// Small working replacement for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame lacks
// and no registry serves. The one storage device is a folder on disk, named by the environment
// variable BALLDROP_SAVE_DIR or else BallDrop under the user's local data folder; a container is a
// subfolder of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string path;

        StorageDevice(string path)
        {
            this.path = path;
        }

        static string DefaultPath
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("BALLDROP_SAVE_DIR");
                if (!string.IsNullOrEmpty(setting)) return setting;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BallDrop");
            }
        }

        /// <summary>
        /// True while the folder exists or can be made.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    Directory.CreateDirectory(path);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Chooses the one device there is, without asking, on the game's next update (as the
        /// Guide's selector answers after it has been shown), then calls the callback.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            AsyncOperation operation = new AsyncOperation(state);
            GamerServicesComponent.Post(() => operation.Complete(new StorageDevice(DefaultPath), callback));
            return operation;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((AsyncOperation)result).Wait();
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return run(() => new StorageContainer(Path.Combine(path, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((AsyncOperation)result).Wait();
        }

        static IAsyncResult run(Func<object> work, AsyncCallback callback, object state)
        {
            AsyncOperation operation = new AsyncOperation(state);
            Task.Run(() => operation.Complete(work(), callback));
            return operation;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string path;
        readonly List<Stream> openStreams = new List<Stream>();

        internal StorageContainer(string path)
        {
            this.path = path;
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(path, file));
        }

        public Stream CreateFile(string file)
        {
            return OpenFile(file, FileMode.Create, FileAccess.Write);
        }

        public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess)
        {
            Stream stream = new FileStream(Path.Combine(path, file), fileMode, fileAccess);
            openStreams.Add(stream);
            return stream;
        }

        /// <summary>
        /// Closes the files this container opened, which writes what they hold.
        /// </summary>
        public void Dispose()
        {
            foreach (Stream stream in openStreams)
            {
                stream.Dispose();
            }
            openStreams.Clear();
        }
    }
}
