using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace dCamera
{
    public partial class App : Application
    {
        // Easy access to the root frame
        public PhoneApplicationFrame RootFrame { get; private set; }
        /// <summary>
        /// These defaults remain in effect until a stored value overrides them.
        /// </summary>
        public int npics = 1;
        public int iflash = 1;
        public int shotno;
        public bool bbeep = true;
        public int ndelay = 10;
        public int resn = 1;

        // semi-constants
        public string vtitle = "Camera-timer version 1.1";
        public string vdate = "Released January 12, 2012";
        /// <summary>
        /// Persisted under the key "but".
        /// </summary>
        public bool boveride = true;

        // picture array
        public MemoryStream[] img = new MemoryStream[6];
        public SoundEffect beep, beep2;
        public bool bnewpics =false; // for new pics available
        public bool bloaded = false;

        // Constructor for the Application object.
        public App() {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Disable the application idle detection by setting the UserIdleDetectionMode property of the
                // application's PhoneApplicationService object to Disabled.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }
        
        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        { 
            // Load saved settings
            bloaded = false;
            LoadSettings();
            // The bound 6 matches the length of img; each slot is disposed and cleared so a launch
            // starts with no pictures.
            for (int n = 0; n < 6; ++n)
            {
                if (img[n] != null)
                {
                    img[n].Dispose();
                    img[n] = null;
                }
            }          
            // A decoding error is swallowed, so beep keeps its previous value (null on first
            // launch); the stream is disposed either way because SoundEffect.FromStream has
            // already read it.
            Stream fileStream = TitleContainer.OpenStream("beep-3.wav");
            try
            {
                beep = SoundEffect.FromStream(fileStream);
            }
            catch { }
            fileStream.Dispose();
            Stream fileStream2 = TitleContainer.OpenStream("beep-6.wav");
            try
            {
                beep2 = SoundEffect.FromStream(fileStream2);
            }
            catch { }
            fileStream2.Dispose();
            // XNA sound effects in a Silverlight app need FrameworkDispatcher.Update to be pumped,
            // so it is called once right after loading.
            FrameworkDispatcher.Update();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Activation resets the flags but leaves img as it stands, unlike Launching.
            bloaded = false;
            bnewpics = false;
            LoadSettings();
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Saved on both Deactivated and Closing, because each event runs without the other.
            SaveSettings();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            SaveSettings();
        }


		 // Loads the settings from isolated storage
		public void LoadSettings()
		{
			// Reused as the out target for every int key.
			int n;
			bool b;

			IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
			// Keys must match those written in SaveSettings; a missing key leaves the field at its
			// declared default, and loaded values are not range-checked.
			if (settings.TryGetValue<int>("npc", out n))
			{
				npics = n;
			}
			if (settings.TryGetValue<int>("ndl", out n))
			{
				ndelay= n;
			}
			if (settings.TryGetValue<int>("ifl", out n))
			{
				iflash = n;
			}
            if (settings.TryGetValue<int>("shn", out n))
            {
                shotno = n;
            }
            if (settings.TryGetValue<int>("res", out n))
            {
                resn = n;
            }
            
            if (settings.TryGetValue<bool>("bep", out b))
            {
                bbeep = b;
            }
            if (settings.TryGetValue<bool>("but", out b))
            {
                boveride= b;
            }
        }

        // Saves the settings to isolated storage
        internal void SaveSettings()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            // Keys here must stay in step with LoadSettings, and each must keep the type it is
            // read back as.
            settings["npc"] = npics;
            settings["ndl"] = ndelay;
            settings["ifl"] = iflash;
            settings["shn"] = shotno;
            settings["res"] = resn;
            settings["bep"] = bbeep;
            settings["but"] = boveride;
            // Writes to isolated storage now rather than leaving the values only in memory.
            settings.Save();

        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// Only 1 and 2 select a sound; any other value plays nothing.
        /// </summary>
        public void beeper(int tbeep)
        {
            if (tbeep == 1)
            {
                beep.Play();
            }
            else if (tbeep == 2)
            {
                beep2.Play();
            }
        }

        /// <summary>
        /// Public so pages can pump the XNA dispatcher, for example from a timer, while sounds are
        /// in use.
        /// </summary>
        public void XNAFrameworkDispatcherService()
        {
            FrameworkDispatcher.Update();
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Guards against double initialization.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The handler sets RootVisual on the first navigation and then unsubscribes itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
