// Stand-in for the Silverlight parts of the phone (System.Windows, System.Windows.Threading,
// System.Windows.Media, System.Windows.Media.Imaging): plain stand-ins that let the project's code
// run. The dispatcher runs an action at once; a picture keeps its bytes and is never decoded.
using System;
using System.IO;

namespace System.Windows
{
    public class Deployment
    {
        private static readonly Deployment _current = new Deployment();
        private readonly System.Windows.Threading.Dispatcher _dispatcher = new System.Windows.Threading.Dispatcher();

        public static Deployment Current { get { return _current; } }

        public System.Windows.Threading.Dispatcher Dispatcher { get { return _dispatcher; } }
    }

    public class Application
    {
        private static readonly Application _current = new Application();

        public static Application Current { get { return _current; } }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Controls { internal static class Namespace { } }
namespace System.Windows.Documents { internal static class Namespace { } }
namespace System.Windows.Ink { internal static class Namespace { } }
namespace System.Windows.Media.Animation { internal static class Namespace { } }

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        public void BeginInvoke(Action action)
        {
            action();
        }
    }
}

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        internal byte[] Bytes = new byte[0];

        public int PixelWidth { get { return 0; } }
        public int PixelHeight { get { return 0; } }

        /// <summary>Keeps the stream's bytes from its current position to its end.</summary>
        public void SetSource(Stream streamSource)
        {
            MemoryStream copy = new MemoryStream();
            streamSource.CopyTo(copy);
            Bytes = copy.ToArray();
        }
    }

    public class BitmapImage : BitmapSource
    {
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            Bytes = source.Bytes;
        }
    }

    public static class Extensions
    {
        /// <summary>Writes the picture's bytes back unchanged.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            targetStream.Write(bitmap.Bytes, 0, bitmap.Bytes.Length);
        }
    }
}
