// Stand-in for the XNA Framework of the Windows Phone SDK: sound and touch are devices no registry serves,
// so a sound prints its length when played, and the gestures are the ones the phone host queues.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        /// <summary>
        /// Does nothing here; in XNA it dispatches the framework's pending events, which sound
        /// playback needs outside a Game.
        /// </summary>
        public static void Update()
        {
        }
    }

    public static class TitleContainer
    {
        // the app's content files, from its output folder
        public static Stream OpenStream(string name)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, name));
        }
    }

    public struct Vector2
    {
        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X;
        public float Y;
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect
    {
        readonly long milliseconds;

        SoundEffect(long milliseconds)
        {
            this.milliseconds = milliseconds;
        }

        // a RIFF/WAVE stream, as XNA reads it; anything else throws
        public static SoundEffect FromStream(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (Tag(reader) != "RIFF" || reader.ReadInt32() < 0 || Tag(reader) != "WAVE")
                throw new ArgumentException("Ensure that the specified stream contains valid PCM wave data.");
            int bytesPerSecond = 0;
            while (true)
            {
                string tag = Tag(reader);
                int size = reader.ReadInt32();
                if (tag == "data" && bytesPerSecond > 0)
                    return new SoundEffect(size * 1000L / bytesPerSecond);
                byte[] chunk = reader.ReadBytes(size);
                if (tag == "fmt ")
                    bytesPerSecond = BitConverter.ToInt32(chunk, 8);
            }
        }

        static string Tag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        /// <summary>
        /// Always true here; XNA returns false when a sound cannot be played, such as when too many
        /// are already playing.
        /// </summary>
        public bool Play()
        {
            Console.WriteLine("sound {0} ms", milliseconds);
            return true;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public sealed class MediaLibrary : IDisposable
    {
        public void SavePictureToCameraRoll(string name, Stream source)
        {
            using (FileStream file = File.Create(Path.Combine(Microsoft.Phone.PhoneStorage.Folder("CameraRoll"), name)))
                source.CopyTo(file);
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Input.Touch
{
    [Flags]
    public enum GestureType
    {
        None = 0,
        Flick = 128
    }

    public struct GestureSample
    {
        internal GestureSample(GestureType gestureType, Vector2 delta)
        {
            GestureType = gestureType;
            Delta = delta;
        }

        public GestureType GestureType { get; private set; }
        public Vector2 Delta { get; private set; }
    }

    public static class TouchPanel
    {
        static readonly ConcurrentQueue<GestureSample> gestures = new ConcurrentQueue<GestureSample>();

        public static GestureType EnabledGestures { get; set; }

        public static bool IsGestureAvailable
        {
            get { return !gestures.IsEmpty; }
        }

        public static GestureSample ReadGesture()
        {
            GestureSample gesture;
            gestures.TryDequeue(out gesture);
            return gesture;
        }

        // the phone host's gestures, when they are enabled
        internal static void Add(GestureSample gesture)
        {
            if ((EnabledGestures & gesture.GestureType) != 0)
                gestures.Enqueue(gesture);
        }
    }
}
