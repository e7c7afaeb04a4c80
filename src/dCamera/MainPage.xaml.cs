/*
 * Settings page for the timed camera: it fills the picker lists, shows the values kept on the App
 * instance, and copies the chosen values back to App either before going to the capture page or
 * when Back is pressed. App's fields act as shared state between pages, and bnewpics decides
 * whether arriving here forwards straight on to the picture page.
 */
using Microsoft.Phone.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Windows.Threading;

namespace dCamera
{
    public partial class MainPage : PhoneApplicationPage, IDisposable
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            // Shot counts 1 to 6, matching the six slots of App.img.
            for (int n = 1; n < 7; ++n)
            {
                repbox.Items.Add(n);
            }
            // Delays 5, 10, 15, 20, 25 and 30, so a saved ndelay is only shown if it is one of
            // these multiples of five.
            for (int n = 5; n < 31; n += 5)
            {
                delaybox.Items.Add(n);
            }
            flashbox.Items.Add("Off");
            flashbox.Items.Add("On");
            flashbox.Items.Add("Auto");
            // Order matters: resn is stored as an index, so 0 means "Max" and 3 means "800".
            resbox.Items.Add("Max");
            resbox.Items.Add("2048");
            resbox.Items.Add("1200");
            resbox.Items.Add("800");
            resbox.SelectedIndex = (Application.Current as App).resn;
            // The repeat and delay boxes are set by value, while the flash and resolution boxes
            // are set by position.
            repbox.SelectedItem = (Application.Current as App).npics;
            delaybox.SelectedItem = (Application.Current as App).ndelay;
            flashbox.SelectedIndex = (Application.Current as App).iflash;
            beepbox.IsChecked = (Application.Current as App).bbeep;
            cbutton.Content = "Camera button \noverrides delay";
            cbutton.IsChecked = (Application.Current as App).boveride;
        }

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// The selected items are unboxed as int because the lists were filled with ints; bloaded
		/// is set true once the page's choices have been copied to App.
		/// </summary>
		private void startbutton_Click(object sender, RoutedEventArgs e)
		{
            (Application.Current as App).bnewpics = false;
            (Application.Current as App).npics = (int)(repbox.SelectedItem);
			(Application.Current as App).ndelay = (int)(delaybox.SelectedItem);
			(Application.Current as App).iflash = flashbox.SelectedIndex;
            (Application.Current as App).bbeep = (bool)beepbox.IsChecked;
            (Application.Current as App).boveride = (bool)cbutton.IsChecked;
            (Application.Current as App).resn = resbox.SelectedIndex;
            (Application.Current as App).bloaded = true;

			NavigationService.Navigate(new Uri("/Page1.xaml", UriKind.Relative));
		}

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs args)
        {
            // BeginInvoke queues the navigation to run after this handler returns, rather than
            // starting a new navigation while this one is still being handled.
            if ((Application.Current as App).bnewpics)
            {
                // whole reason to do this is so we return to Pic1 after
                // returning from the capture page
                try
                {
                    Dispatcher.BeginInvoke(() =>
                    {
                        NavigationService.Navigate(new Uri("/Pic1.xaml", UriKind.Relative));
                        return;
                    });
                }
                catch
                {
                }
            }
        }

        private void helpBut_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).bnewpics = false;
            NavigationService.Navigate(new Uri("/HelpPage1.xaml", UriKind.Relative));
        }

		/// <summary>
		/// Saves the same choices as the start button, then writes them to isolated storage.
		/// </summary>
		void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
		{
            (Application.Current as App).bnewpics = false;
            (Application.Current as App).npics = (int)(repbox.SelectedItem);
			(Application.Current as App).ndelay = (int)(delaybox.SelectedItem);
			(Application.Current as App).iflash = flashbox.SelectedIndex;
            (Application.Current as App).bbeep = (bool)beepbox.IsChecked;
            (Application.Current as App).boveride = (bool)cbutton.IsChecked;
            (Application.Current as App).resn = resbox.SelectedIndex;
			// Each of the six stored picture streams is disposed and its slot cleared, so no
			// pictures are kept after leaving the page.
			for (int n = 0; n < 6; ++n)
			{
				if ((Application.Current as App).img[n] != null)
				{
					(Application.Current as App).img[n].Dispose();
					(Application.Current as App).img[n] = null;
				}
			}
            (Application.Current as App).SaveSettings();
		}		
    }
}
