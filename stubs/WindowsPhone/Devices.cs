// Stand-in for the Windows Phone SDK's camera (Microsoft.Devices), a device no registry serves: the resolutions
// of a 5-megapixel phone camera, flash Off, On and Auto, and pictures that are the sample frames of camera/,
// taken in turn. Its operations finish on worker threads, as on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Devices
{
    public enum FlashMode
    {
        On = 1,
        Off = 2,
        Auto = 3,
        RedEyeReduction = 4
    }

    public class CameraOperationCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// The exception argument is dropped and no Exception property exists, so handlers get only
        /// Succeeded; the SDK class also exposes the exception that made the operation fail.
        /// </summary>
        public CameraOperationCompletedEventArgs(bool succeeded, Exception exception)
        {
            Succeeded = succeeded;
        }

        public bool Succeeded { get; private set; }
    }

    public sealed class ContentReadyEventArgs : EventArgs
    {
        public Stream ImageStream { get; internal set; }
    }

    public sealed class PhotoCamera : IDisposable
    {
        // camera operations still running on worker threads
        internal static int Busy;
        static readonly Size[] resolutions = { new Size(640, 480), new Size(800, 600), new Size(1024, 768),
            new Size(1600, 1200), new Size(2048, 1536), new Size(2592, 1944) };
        string[] frames;
        int shot;

        public PhotoCamera()
        {
            Resolution = resolutions[0];
        }

        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;
        public event EventHandler<CameraOperationCompletedEventArgs> AutoFocusCompleted;
        public event EventHandler<ContentReadyEventArgs> CaptureImageAvailable;
        public event EventHandler<CameraOperationCompletedEventArgs> CaptureCompleted;

        public IEnumerable<Size> AvailableResolutions
        {
            get { return resolutions; }
        }

        public Size Resolution { get; set; }
        public FlashMode FlashMode { get; set; }

        public bool IsFlashModeSupported(FlashMode value)
        {
            return value != FlashMode.RedEyeReduction;
        }

        public void Focus()
        {
            Run(() => Raise(AutoFocusCompleted));
        }

        /// <summary>
        /// The empty body leaves the queued focus to finish and still raise AutoFocusCompleted; on
        /// the phone this call cancels a pending focus.
        /// </summary>
        public void CancelFocus()
        {
        }

        public void CaptureImage()
        {
            Console.WriteLine("camera picture {0}x{1} flash {2}", Resolution.Width, Resolution.Height, FlashMode);
            Run(() =>
            {
                MemoryStream image = new MemoryStream();
                byte[] frame = File.ReadAllBytes(frames[shot++ % frames.Length]);
                image.Write(frame, 0, frame.Length);
                image.Position = 0;
                if (CaptureImageAvailable != null) CaptureImageAvailable(this, new ContentReadyEventArgs { ImageStream = image });
                Raise(CaptureCompleted);
            });
        }

        /// <summary>
        /// Nothing is released here, and the object stays usable after Dispose; the SDK camera
        /// frees the device and rejects later calls.
        /// </summary>
        public void Dispose()
        {
        }

        // the camera starts once a viewfinder brush shows it; with no frames it fails
        internal void Start()
        {
            Run(() =>
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "camera");
                frames = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.jpg").OrderBy(f => f).ToArray() : new string[0];
                if (Initialized != null) Initialized(this, new CameraOperationCompletedEventArgs(frames.Length > 0, null));
            });
        }

        void Raise(EventHandler<CameraOperationCompletedEventArgs> handler)
        {
            if (handler != null) handler(this, new CameraOperationCompletedEventArgs(true, null));
        }

        static void Run(Action operation)
        {
            Interlocked.Increment(ref Busy);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    operation();
                }
                finally
                {
                    Interlocked.Decrement(ref Busy);
                }
            });
        }
    }

    public static class VideoBrushExtensions
    {
        /// <summary>
        /// The brush is ignored, so no viewfinder picture is shown; the call only starts the
        /// camera, as setting it as a brush source does on the phone.
        /// </summary>
        public static void SetSource(this VideoBrush brush, PhotoCamera camera)
        {
            camera.Start();
        }
    }

    // the phone host presses the camera key
    public static class CameraButtons
    {
        public static event EventHandler ShutterKeyHalfPressed;
        public static event EventHandler ShutterKeyPressed;
        public static event EventHandler ShutterKeyReleased;

        internal static void Press()
        {
            foreach (EventHandler key in new[] { ShutterKeyHalfPressed, ShutterKeyPressed, ShutterKeyReleased })
                if (key != null) key(null, EventArgs.Empty);
        }
    }
}
