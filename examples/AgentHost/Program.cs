/*
 * Runs ScheduledAgent once against a folder on the desktop. Main wipes the application's isolated
 * store and copies the folder's tree into it. It then invokes the agent with a PeriodicTask,
 * empties the folder and copies the store's tree back, so afterwards the folder holds what the
 * agent left. Clear, CopyIn and CopyOut each walk directories recursively and share no state.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using ErinnerungenTaskAgent;
using Microsoft.Phone.Scheduler;

namespace AgentHost
{
    /// <summary>
    /// Plays the phone's background host: the folder stands for the app's isolated storage, and
    /// the agent is invoked with a periodic task.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A missing or extra argument, or a folder that does not exist, ends with exit code 2
            // before the store is touched.
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: AgentHost <folder>");
                return 2;
            }
            string folder = Path.GetFullPath(args[0]);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Clearing first keeps files from an earlier run out of the agent's view; the
                // store handle is released before the agent runs.
                Clear(store, "");
                CopyIn(store, folder, "");
            }

            // The result only chooses which message is printed; Main returns 0 either way.
            bool completed = new ScheduledAgent().Invoke(new PeriodicTask("ErinnerungenTaskAgent"));
            Console.WriteLine(completed ? "NotifyComplete called" : "NotifyComplete not called");

            // Emptying the folder first means files the agent deleted from the store also
            // disappear from the folder, since CopyOut only adds and overwrites.
            foreach (string entry in Directory.GetFileSystemEntries(folder))
            {
                if (Directory.Exists(entry))
                    Directory.Delete(entry, true);
                else
                    File.Delete(entry);
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                CopyOut(store, "", folder);
            return 0;
        }

        /// <summary>
        /// Each subdirectory is emptied by the recursive call before DeleteDirectory, which does
        /// not remove a directory that still has content.
        /// </summary>
        private static void Clear(IsolatedStorageFile store, string dir)
        {
            foreach (string file in store.GetFileNames(Path.Combine(dir, "*")))
                store.DeleteFile(Path.Combine(dir, file));
            foreach (string sub in store.GetDirectoryNames(Path.Combine(dir, "*")))
            {
                Clear(store, Path.Combine(dir, sub));
                store.DeleteDirectory(Path.Combine(dir, sub));
            }
        }

        private static void CopyIn(IsolatedStorageFile store, string folder, string dir)
        {
            foreach (string file in Directory.GetFiles(folder))
            {
                using (Stream source = File.OpenRead(file))
                using (Stream target = store.CreateFile(Path.Combine(dir, Path.GetFileName(file))))
                    source.CopyTo(target);
            }
            foreach (string sub in Directory.GetDirectories(folder))
            {
                string name = Path.Combine(dir, Path.GetFileName(sub));
                // The directory is created before recursing so that CreateFile can place files
                // inside it.
                store.CreateDirectory(name);
                CopyIn(store, sub, name);
            }
        }

        private static void CopyOut(IsolatedStorageFile store, string dir, string folder)
        {
            foreach (string file in store.GetFileNames(Path.Combine(dir, "*")))
            {
                using (Stream source = store.OpenFile(Path.Combine(dir, file), FileMode.Open, FileAccess.Read))
                using (Stream target = File.Create(Path.Combine(folder, file)))
                    source.CopyTo(target);
            }
            foreach (string sub in store.GetDirectoryNames(Path.Combine(dir, "*")))
            {
                Directory.CreateDirectory(Path.Combine(folder, sub));
                CopyOut(store, Path.Combine(dir, sub), Path.Combine(folder, sub));
            }
        }
    }
}
