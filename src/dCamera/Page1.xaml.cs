/*
 * Runs a self-timer camera. A tap, hold or shutter key starts a countdown, or shoots at once when
 * the App override flag is set. Each shot asks the camera to focus, captures when focusing
 * completes, and stores the image in the App's img slot for the current count. Each completed
 * capture either starts the next shot or closes the page. camcancel makes late camera events drop
 * out, and App.bnewpics tells the next page that new pictures exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using System.Windows.Navigation;
using System.IO;
using System.Windows.Resources;

namespace dCamera
{
    public sealed partial class Page1 : PhoneApplicationPage,IDisposable
    {
        public Page1()
        {
            InitializeComponent();


            ind1.Visibility = Visibility.Collapsed;
            ind2.Visibility = Visibility.Collapsed;

            (Application.Current as App).bnewpics = false;
            // startit and startbut need bready to be true, and each sets it false; nothing on this
            // page sets it back, so each page instance runs one sequence.
            bready = true;
            nclick = 0;
            ipics = 0;


        }



        /// <summary>
        /// camarmed is set once the camera has initialized and its settings are applied; camcancel
        /// tells the camera callbacks to stop before they store or capture anything.
        /// </summary>
        public bool camarmed = false;
        public bool camcancel = false;

        PhotoCamera cam = new PhotoCamera();
        Timer tim ;
        private VideoBrush viewfinderBrush = new VideoBrush();


        /// <summary>
        /// Releases the camera and detaches its handlers; any exception is swallowed, so closing or
        /// leaving the page still goes ahead.
        /// </summary>
        public void Dispose()
        {
            if (cam != null)
            {
                try
                {
                    viewit.Visibility = Visibility.Collapsed;
                    camarmed = false;
                    cam.Dispose();
                    cam.Initialized -= cam_Initialized;
                    cam.AutoFocusCompleted -= cam_AutoFocusCompleted;
                    cam.CaptureImageAvailable -= cam_CaptureImageAvailable;
                    cam.CaptureCompleted -= cam_CaptureCompleted;
                }
                catch { }
            }

        }

        // Code to execute when the application is navigating away
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Disconnect the button events
            CameraButtons.ShutterKeyHalfPressed -= OnButtonHalfPress;
            CameraButtons.ShutterKeyPressed -= OnButtonFullPress;
            CameraButtons.ShutterKeyReleased -= OnButtonRelease;

            if (tim != null)
            {
                tim.Dispose();
            }

            if (cam != null)
            {
                Dispose();
            }

        }





        /// <summary>
        /// Whether to beep when autofocus completes: only when beeping is on and iflash is not 1.
        /// The override path in startbut also clears it.
        /// </summary>
        bool bburp;

        // Code to execute when the application is navigated to (hosted)
        protected override void OnNavigatedTo(NavigationEventArgs args)
        {
            // If the App reports it has not finished loading, the camera is released and the page
            // goes straight back without hooking the shutter keys.
            if ((Application.Current as App).bloaded == false)
            {
                camclose();
                return;
            }

            // Connect the button events
            CameraButtons.ShutterKeyHalfPressed += OnButtonHalfPress;
            CameraButtons.ShutterKeyPressed += OnButtonFullPress;
            CameraButtons.ShutterKeyReleased += OnButtonRelease;
          
            bburp = (Application.Current as App).bbeep &&  ((Application.Current as App).iflash != 1);            

        }



        /// <summary>
        /// nclick is the number of countdown seconds left; ipics is both the index of the picture
        /// being captured and the img slot it goes into.
        /// </summary>
        int nclick;
        int ipics;
        


        private void startcam()
        {
                camcancel = false;

                // start the camera with new parameters
                cam = new PhotoCamera();

                cam.Initialized += cam_Initialized;
                cam.CaptureImageAvailable += cam_CaptureImageAvailable;
                cam.CaptureCompleted += cam_CaptureCompleted;
                cam.AutoFocusCompleted += cam_AutoFocusCompleted;

                viewfinderBrush.SetSource(cam);
                viewit.Background = viewfinderBrush;
                viewit.Visibility = Visibility.Visible;
        }

        private void stopcam()
        {
            camcancel = true;
        }

        /// <summary>
        /// Camera callbacks post this through the Dispatcher because it touches page elements and
        /// NavigationService on the UI thread.
        /// </summary>
        private void camclose()
        {
            Dispose();
            NavigationService.GoBack();
 
        }

        private void cam_Initialized(object sender, CameraOperationCompletedEventArgs e)
        {
            if (e.Succeeded)
            {
                // Chooses the capture resolution from the App's resn setting: 1 caps the width at
                // 2048, 2 at 1200, 3 at 800, and any other value at 4096.
                IEnumerable<Size> res = cam.AvailableResolutions;
                int ni = res.Count();
                Size s = cam.Resolution;
                int iu = ni -1;

                int wid = 4096;
                int resn = (Application.Current as App).resn;
                switch (resn)
                {
                    case 1:
                        wid = 2048;
                        break;
                    case 2:
                        wid = 1200;
                        break;
                    case 3:
                        wid = 800;
                        break;
                    default:
                        wid = 4096;
                        break;

                }

                // Takes the entry just before the first one wider than the cap; if none is wider,
                // iu stays at the last entry. With widths 640, 1280, 2592 and resn 1, the loop
                // stops at i=2 and picks 1280.
                for (int i = 0; i < ni; i++)
                {
                    s = res.ElementAt(i);
                    if (s.Width > wid)
                    {
                        iu = i - 1;
                        break;
                    }
                }

                // An iu of 0, or -1, leaves the resolution unchanged. With the widths above and
                // resn 2, the loop stops at i=1, so iu is 0 and nothing is set.
                if (iu > 0)
                {
                    s = res.ElementAt(iu);
                    cam.Resolution = s;
                }
                camcancel = false;

                            // iflash above 1 selects automatic flash. Exactly 1 forces the flash
                            // on, with red-eye reduction when it is available. Any other value, or
                            // a mode the camera does not support, turns the flash off.
                            if (cam.IsFlashModeSupported(FlashMode.Auto) && (Application.Current as App).iflash > 1)
                            {
                                cam.FlashMode = FlashMode.Auto;
                            }
                            else if (cam.IsFlashModeSupported(FlashMode.On) && (Application.Current as App).iflash == 1)
                            {
                                if (cam.IsFlashModeSupported(FlashMode.RedEyeReduction))
                                {
                                    cam.FlashMode = FlashMode.RedEyeReduction;
                                }
                                else
                                {
                                    cam.FlashMode = FlashMode.On;
                                }
                            }
                            else
                            {
                                cam.FlashMode = FlashMode.Off;
                            }

                            camarmed = true; 
            }
            else
            {
                camcancel = true;
                Dispatcher.BeginInvoke(() => { camclose(); });
 
            }

        }

        // get the picture
        private void getpic()
        {
            // The timer is disposed before focusing so that no later countdown ticks post more
            // shots.
            try
            {
                if (tim != null)
                {
                    tim.Dispose();
                }
            cam.Focus();
            }
            catch
            {
                // If disposing or focusing throws, the shot is taken directly without focusing,
                // but only once the camera is armed.
                if (camarmed)
                    cam.CaptureImage();
            }
        }
 
        private void cam_AutoFocusCompleted(object sender, CameraOperationCompletedEventArgs e)
        {
            try
            {
                          // A cancelled sequence stops here, so nothing is captured after the back
                          // key or a failure.
                          if(camcancel)
              return;
                
                if (bburp == true)
                {
                    Dispatcher.BeginInvoke(() => { (Application.Current as App).beeper(2); });
                }
                try
                {
                    Dispatcher.BeginInvoke(
                   () =>
                   {
                       cam.CaptureImage();
                   }
                   );
                }
                catch
                {
                }
            }
            catch
            {
                camcancel = true;
                Dispatcher.BeginInvoke(() => { camclose(); });
            }
        }

        private void cam_CaptureImageAvailable(object sender, ContentReadyEventArgs e)
        {


            try
            {

                cam.CancelFocus();

                if (camcancel)
                return;

                try
                {
                    // The stream goes into the App's img slot for the current count, where the
                    // review page reads, saves and disposes it. If the cast fails or ipics is past
                    // the end of the array, the image is dropped.
                    try
                    {
                        (Application.Current as App).img[ipics]  = (MemoryStream)e.ImageStream;
                    }
                    catch
                    {
                        return;
                    }
                }
                catch
                {
                    return;
                }
                                     

            }
            catch
            {
                camcancel = true;
                Dispatcher.BeginInvoke(() => { return;});
            }

        }

 
        private void cam_CaptureCompleted(object sender, CameraOperationCompletedEventArgs e)
        {
            (Application.Current as App).bnewpics = true;

            // With npics 3, the first two completions bring ipics to 1 and 2 and each starts the
            // next shot; the third completion closes the page.
            ipics++;
            if(ipics < (Application.Current as App).npics )
            {
                Dispatcher.BeginInvoke(() => { getpic(); });
            }
            else
            {
                Dispatcher.BeginInvoke(() => { camclose(); });
            }
         
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The back key never navigates by itself. Only an armed camera is cancelled and
            // closed, so back does nothing until initialization finishes.
            e.Cancel = true;
            if(camarmed)
            {
            camcancel = true;
            Dispatcher.BeginInvoke(() => { camclose(); });

            }
            

        }

        private void viewit_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            startit();
        }

        private void viewit_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            startit();
         
        }

        bool bready = true;

        private void startit()
        {

            if (bready == false)
                return;
            bready = false;

            ApplicationTitle.Text = "** timer running **";

            (Application.Current as App).bnewpics = false;
            ipics = 0;
            // Fires every second on a thread-pool thread, starting one second from now, so the
            // callback posts UI changes through the Dispatcher.
            tim = new Timer(MyTimerCallback, this, 1000, 1000);

            // The countdown starts at the App's ndelay seconds and is shown in both indicators.
            nclick = (Application.Current as App).ndelay;

            string s = nclick.ToString();
            ind1.Text = s;
            ind2.Text = s;

            ind1.Visibility = Visibility.Visible;
            ind2.Visibility = Visibility.Visible;
        }
 

 

        // Code to execute when the Loaded event is raised for this page
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            startcam();
        }
 

        private void OnButtonRelease(object sender, EventArgs e)
        {
        }

 

        private void OnButtonHalfPress(object sender, EventArgs e)
        {
            startbut();
        }

        // Called when button is fully pressed
        private void OnButtonFullPress(object sender, EventArgs e)
        {
            startbut();
        }

        // Run start button routine
        private void startbut()
        {
            if (bready == false)
                return;

            // With the App's override flag set, the shutter key skips the countdown and shoots at
            // once with the focus beep off; otherwise it starts the same countdown as a tap.
            if ((Application.Current as App).boveride)
            {
                ApplicationTitle.Text = "** Working **";
                bready = false ;
                bburp = false;
                ipics = 0;

                (Application.Current as App).bnewpics = false;
                Dispatcher.BeginInvoke(() => { getpic(); });
            }
            else
                startit();
        }

 
        /// <summary>
        /// With ndelay 3, the first tick makes nclick 2, beeps and shows 2. The second tick makes
        /// it 1, beeps, then hides the digits and beeps again. The third makes it 0, posts getpic,
        /// and again hides the digits and beeps.
        /// </summary>
        void MyTimerCallback(System.Object state)
        {
                nclick--;

                if (nclick < 1)
                {
                    Dispatcher.BeginInvoke(() => { getpic(); });
                }
                else
                    if ((Application.Current as App).bbeep == true)
                {
                    (Application.Current as App).beeper(1); // delayer beep

                }

                // The posted lambdas read nclick when they run, not when they are posted.
                if (nclick < 2)
                {
                    Dispatcher.BeginInvoke(() =>
                        {
                            ind1.Visibility = Visibility.Collapsed;
                            ind2.Visibility = Visibility.Collapsed;
                            if ((Application.Current as App).bbeep == true)
                            {
                                (Application.Current as App).beeper(1); // delayer beep
                            }
                        });
                }
                else
                {
                    Dispatcher.BeginInvoke(() =>
                        {
                            string s = nclick.ToString();
                            ind1.Text = s;
                            ind2.Text = s;
                        });
                }

        }
  






    }
}
