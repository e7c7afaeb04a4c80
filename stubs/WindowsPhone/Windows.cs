// Stand-in for the Windows Phone SDK (Silverlight for Windows Phone 7.1): only the types and members
// that Camera-timer uses. Controls hold their properties; nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public List<object> ApplicationLifetimeObjects { get; private set; }
        public UIElement RootVisual { get; set; }
        /// <summary>
        /// Never raised by this stub: an exception thrown by a queued action leaves RunNext and
        /// ends the host instead.
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        // the app's content files, from its output folder
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // A file that is not there throws here, where the SDK's method returns null for a
            // resource it cannot find.
            return new StreamResourceInfo(File.OpenRead(Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString)));
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width;
        public double Height;
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        // the person answers on the next input line: ok or cancel
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("message " + caption + ": " + messageBoxText);
            return Console.ReadLine() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject
    {
        /// <summary>
        /// Every object shares the one UI queue, and nothing runs until the host calls RunNext.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        /// <summary>
        /// Raised only on the element itself: these routed events do not bubble to parent elements
        /// as they do on the phone.
        /// </summary>
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;

        internal void RaiseTap()
        {
            if (Tap != null) Tap(this, new GestureEventArgs());
        }

        internal void RaiseHold()
        {
            if (Hold != null) Hold(this, new GestureEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        // what the XAML of a page or control built: its x:Names, and every element for Loaded
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        internal readonly List<FrameworkElement> Parts = new List<FrameworkElement>();

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element;
            Names.TryGetValue(name, out element);
            return element;
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
            foreach (FrameworkElement part in Parts) part.RaiseLoaded();
        }
    }
}

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new List<UIElement>();
        }

        public List<UIElement> Children { get; private set; }
        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ButtonBase
    {
        public bool? IsChecked { get; set; }
    }

    public class ItemsControl : FrameworkElement
    {
        public ItemsControl()
        {
            Items = new List<object>();
        }

        public List<object> Items { get; private set; }
    }

    public class ListBox : ItemsControl
    {
        object selectedItem;

        // an item that is not in Items selects nothing
        public object SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = Items.Contains(value) ? value : null; }
        }

        public int SelectedIndex
        {
            get { return Items.IndexOf(selectedItem); }
            set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
        }
    }
}

namespace System.Windows.Media
{
    public class Brush : DependencyObject
    {
    }

    public class VideoBrush : Brush
    {
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Transform : DependencyObject
    {
    }

    public class TransformGroup : Transform
    {
        public TransformGroup()
        {
            Children = new List<Transform>();
        }

        public List<Transform> Children { get; private set; }
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        // reads the pixel size from the JPEG's frame header
        public void SetSource(Stream streamSource)
        {
            // Takes only JPEG, where the SDK's BitmapImage also decodes PNG; no pixels are
            // decoded, and only the size is set.
            BinaryReader reader = new BinaryReader(streamSource);
            streamSource.Position = 0;
            if (reader.ReadByte() != 0xFF || reader.ReadByte() != 0xD8)
                throw new ArgumentException("not a JPEG picture");
            while (true)
            {
                reader.ReadByte();
                int marker = reader.ReadByte();
                int length = Word(reader);
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    reader.ReadByte();
                    PixelHeight = Word(reader);
                    PixelWidth = Word(reader);
                    return;
                }
                reader.ReadBytes(length - 2);
            }
        }

        static int Word(BinaryReader reader)
        {
            return reader.ReadByte() << 8 | reader.ReadByte();
        }
    }

    // keeps the size it was made with; the renderer is not rebuilt, so Render draws nothing
    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
        }

        public void Render(UIElement element, Transform transform)
        {
        }

        /// <summary>
        /// Does nothing here, where the SDK's Invalidate asks for the bitmap to be redrawn.
        /// </summary>
        public void Invalidate()
        {
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigatingCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    // navigations run on the UI thread, after what is queued there
    public sealed class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            Dispatcher.UI.BeginInvoke(() => frame.Show(source));
            return true;
        }

        public void GoBack()
        {
            Dispatcher.UI.BeginInvoke(() => frame.Show(null));
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        // the one UI thread's queue, which the phone host runs
        internal static readonly Dispatcher UI = new Dispatcher();
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        /// <summary>
        /// Returns nothing here, where the SDK's BeginInvoke returns a DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            queue.Add(a);
        }

        // runs the next queued action, waiting for one at most the given time
        internal bool RunNext(int milliseconds)
        {
            Action a;
            if (!queue.TryTake(out a, milliseconds))
                return false;
            a();
            return true;
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        /// <summary>
        /// Only stored here; the SDK draws frame-rate counters on screen when this is true.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }
}
