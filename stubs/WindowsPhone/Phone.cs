// Stand-in for the Windows Phone SDK (Microsoft.Phone): the frame and its pages, the application's
// lifetime events, and the phone's storage, a folder named by PHONE_HOME (default "phone").
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        readonly NavigationService service;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
        }

        public event NavigatedEventHandler Navigated;
        /// <summary>
        /// Never raised by this stub, unlike the SDK's frame, which raises it when a navigation
        /// fails.
        /// </summary>
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            return service.Navigate(source);
        }

        public void GoBack()
        {
            service.GoBack();
        }

        // the current page's OnNavigatingFrom, then the new page (or, with no source, the back stack's),
        // its OnNavigatedTo, Navigated and Loaded
        internal void Show(Uri source)
        {
            PhoneApplicationPage current = (PhoneApplicationPage)Content;
            // The Cancel set in OnNavigatingFrom is ignored here and OnNavigatedFrom is never
            // called, whereas on the phone Cancel stops a cancellable navigation and the page left
            // gets OnNavigatedFrom.
            if (current != null)
                current.NavigatingFrom();
            if (source != null && current != null)
                backStack.Push(current);
            PhoneApplicationPage page = source == null ? backStack.Pop() : System.Windows.XamlLoader.CreatePage(source);
            page.NavigationService = service;
            Content = page;
            page.NavigatedTo();
            if (Navigated != null) Navigated(this, new NavigationEventArgs());
            page.RaiseLoaded();
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        internal void NavigatedTo()
        {
            OnNavigatedTo(new NavigationEventArgs());
        }

        internal void NavigatingFrom()
        {
            OnNavigatingFrom(new NavigatingCancelEventArgs());
        }

        internal void RaiseBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null) BackKeyPress(this, e);
        }
    }

    public class Pivot : ItemsControl
    {
        public object Title { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    // the phone host raises the lifetime events
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        /// <summary>
        /// Only stored: Disabled does not keep the screen from locking here as it does on the
        /// phone.
        /// </summary>
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        internal void Activate()
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs());
        }

        internal void Deactivate()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs());
        }

        internal void Close()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone
{
    internal static class PhoneStorage
    {
        internal static string Folder(string name)
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("PHONE_HOME") ?? "phone", name);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}

namespace System.IO.IsolatedStorage
{
    // one value a line: key, type, value; so each value comes back with its type
    public sealed class IsolatedStorageSettings
    {
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Values go to a text file in the host's folder rather than being serialized in isolated
        /// storage as the SDK does, so only types that Convert.ChangeType can rebuild from a string
        /// come back.
        /// </summary>
        readonly string file = Path.Combine(Microsoft.Phone.PhoneStorage.Folder("IsolatedStore"), "settings.txt");

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    if (File.Exists(applicationSettings.file))
                        foreach (string[] line in File.ReadAllLines(applicationSettings.file).Select(l => l.Split(' ', 3)))
                            applicationSettings.values[line[0]] = Convert.ChangeType(line[2], Type.GetType(line[1]), CultureInfo.InvariantCulture);
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object found;
            bool ok = values.TryGetValue(key, out found) && found is T;
            value = ok ? (T)found : default(T);
            return ok;
        }

        public void Save()
        {
            File.WriteAllLines(file, values.Select(v => v.Key + " " + v.Value.GetType().FullName + " " + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }
    }
}
