/*
 * Test helper that writes, reads, checks, lists and recursively clears files in the per-user,
 * per-application isolated store. Each method opens its own store handle and disposes it before
 * returning, so calls share only the store's contents. Test parallelization is disabled for the
 * assembly, so tests run one at a time against that store.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// The application's isolated store, which the agent and SqlDatabase share.
    /// </summary>
    internal static class Store
    {
        public static IsolatedStorageFile Open()
        {
            return IsolatedStorageFile.GetUserStoreForApplication();
        }

        /// <summary>
        /// With the default empty dir, Path.Combine yields "*", so the whole store root is cleared.
        /// </summary>
        public static void Clear(string dir = "")
        {
            using (IsolatedStorageFile store = Open())
            {
                foreach (string file in store.GetFileNames(Path.Combine(dir, "*")))
                    store.DeleteFile(Path.Combine(dir, file));
                foreach (string sub in store.GetDirectoryNames(Path.Combine(dir, "*")))
                {
                    // The subdirectory is emptied first because DeleteDirectory only removes empty
                    // directories.
                    Clear(Path.Combine(dir, sub));
                    store.DeleteDirectory(Path.Combine(dir, sub));
                }
            }
        }

        public static void Write(string name, string text)
        {
            Write(name, Encoding.UTF8.GetBytes(text));
        }

        public static void Write(string name, byte[] bytes)
        {
            using (IsolatedStorageFile store = Open())
            {
                // For "a.txt" this is empty and nothing is created; for "logs/a.txt" it is "logs".
                string dir = Path.GetDirectoryName(name);
                if (dir.Length > 0)
                    store.CreateDirectory(dir);
                // CreateFile replaces an existing file, so earlier content never lingers.
                using (Stream s = store.CreateFile(name))
                    s.Write(bytes, 0, bytes.Length);
            }
        }

        public static byte[] Read(string name)
        {
            using (IsolatedStorageFile store = Open())
            using (Stream s = store.OpenFile(name, FileMode.Open, FileAccess.Read))
            {
                // The whole file is copied into memory and returned as one array.
                MemoryStream copy = new MemoryStream();
                s.CopyTo(copy);
                return copy.ToArray();
            }
        }

        public static bool Exists(string name)
        {
            using (IsolatedStorageFile store = Open())
                return store.FileExists(name);
        }

        public static string[] Files(string pattern)
        {
            using (IsolatedStorageFile store = Open())
                return store.GetFileNames(pattern);
        }
    }
}
