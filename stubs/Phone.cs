// Stand-in for the phone's shell and scheduler (Microsoft.Phone.Shell, Microsoft.Phone.Scheduler,
// Microsoft.Phone.Controls): toasts and tile updates are written to standard output, and Invoke
// starts an agent as the phone's background host does.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public class ShellToast
    {
        public string Title { get; set; }
        public string Content { get; set; }

        public void Show()
        {
            Console.WriteLine("Toast: " + Title + ": " + Content);
        }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
    }

    public class ShellTile
    {
        private static readonly List<ShellTile> _activeTiles = new List<ShellTile> { new ShellTile() };

        /// <summary>The application's primary tile.</summary>
        public static IEnumerable<ShellTile> ActiveTiles { get { return _activeTiles; } }

        public void Update(ShellTileData data)
        {
            StandardTileData standard = data as StandardTileData;
            Console.WriteLine("Tile: " + data.Title + (standard != null ? ", BackgroundImage " + standard.BackgroundImage : ""));
        }
    }
}

namespace Microsoft.Phone.Controls { internal static class Namespace { } }

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledTask
    {
        protected ScheduledTask(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public sealed class ResourceIntensiveTask : ScheduledTask
    {
        public ResourceIntensiveTask(string name) : base(name) { }
    }

    public abstract class ScheduledTaskAgent
    {
        private bool _completed;

        /// <summary>
        /// Runs the agent as the phone's background host does, and tells whether it called
        /// NotifyComplete.
        /// </summary>
        public bool Invoke(ScheduledTask task)
        {
            _completed = false;
            OnInvoke(task);
            return _completed;
        }

        protected abstract void OnInvoke(ScheduledTask task);

        protected void NotifyComplete()
        {
            _completed = true;
        }
    }
}
