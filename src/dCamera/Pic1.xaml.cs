/*
 * Shows the pictures just taken, which are held in the App's img slots, and writes them to the
 * Camera Roll when the page is left. On arrival the page goes back unless the App flags new
 * pictures, then shows the last picture. With two or more pictures it polls for flicks to change
 * the selection. Holding a picture deletes it. Leaving saves the remaining slots, then disposes
 * and clears them all.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Media.Imaging;



namespace dCamera
{
    public partial class Pic1 : PhoneApplicationPage
    {
        // Variables
        Timer tim;
        /// <summary>
        /// imax is the number of slots getpic cycles through and is fixed on arrival; iselect is
        /// the slot on screen; npics counts the pictures still kept and drops with each delete.
        /// </summary>
        int imax = 0;
        int iselect = 0;
        /// <summary>
        /// bupdate makes each flick act only once: it is set when a flick is handled and cleared
        /// when a poll finds no gesture.
        /// </summary>
        bool bupdate = false;
        public bool btim = false;
        public int npics = 0;

        bool bUpTitle = false;

        // Constructor
        public Pic1()
        {
            InitializeComponent();

            // start gesture sampling
            TouchPanel.EnabledGestures = GestureType.Flick;
        }

        private void PhoneApplicationPage_Loaded_1(object sender, RoutedEventArgs e)
        {
        }

        private void MyTimerCallback2(System.Object state)
        {
 
            // Runs every 20 ms on a thread-pool thread; only Flick gestures were enabled in the
            // constructor.
            if (TouchPanel.IsGestureAvailable)
             {
                GestureSample gs = TouchPanel.ReadGesture();
                switch (gs.GestureType)
                {
                    case GestureType.Flick:
                        { 
                            if(bupdate == false)
                            {
                            bupdate = true;
                            // An upward flick, with a negative vertical delta, steps back; any
                            // other flick steps forward. getpic wraps the index past either end.
                            if (gs.Delta.Y < 0)
                                iselect--;
                            else
                                iselect++;

                            Dispatcher.BeginInvoke(() =>
                            {
                                if (bUpTitle)
                                {
                                    ApplicationTitle.Text = "Camera-timer - pictures are saved on Camera Roll on leaving";
                                    bUpTitle = false;
                                }
 

                                if (btim)
                                    getpic(iselect);

                            }); // end of dispatch

                                                } 
                            

                        }
                        break;

                    default:
                        break;
                }
 

            }
            else
            {
                bupdate = false;
            }



        }


        // when page is navigated to
        protected override void OnNavigatedTo(NavigationEventArgs args)
        {


// pictures are not written to the camera roll until the user exits

            if ((Application.Current as App).bnewpics == false)
            {
                // Arriving without a fresh capture goes straight back, so a sequence is shown and
                // saved only once.
                NavigationService.GoBack();
                return;
            }

            (Application.Current as App).bnewpics = false;
            using (var library = new MediaLibrary())
            {
                imax = (Application.Current as App).npics;
                if (imax < 1)
                {
                    NavigationService.GoBack();
                    return;
                }
                iselect = imax - 1;
                npics = (Application.Current as App).npics;
                if (npics < 2)
                {
                    ApplicationTitle.Text = "Camera-timer - pictures are saved on Camera Roll on leaving";
                    bUpTitle = false;
                }
                else
                {
                    ApplicationTitle.Text = "Camera-timer - flick to see next";
                    bUpTitle = true;
                }
            }

            if (npics > 1)
            {
                //timer controls
                var period = 20;
                bupdate = false;
                btim = true;

                // The polling timer is needed only when there is more than one picture to flick
                // between.
                tim = new Timer(this.MyTimerCallback2, this, period, period);
            }
            getpic(iselect);

        }



        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {


 
            // stop timer
            if (btim == true)
            {
                tim.Dispose();
                btim = false;
            }

            // save the images to the camera roll
              if (npics > 0)
              {
            MediaLibrary mLibrary = new MediaLibrary();
            String sName;
            
            // Slots 0 to 5 are checked whatever imax is; deleted slots are null and are skipped.
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    if ((Application.Current as App).img[i] != null)
                    {

                    // Each picture is named after the App's shotno, and the counter advances only
                    // after a successful save.
                    sName = (Application.Current as App).shotno.ToString() + ".jpg";
 
                    (Application.Current as App).img[i].Seek(0, System.IO.SeekOrigin.Begin);

                    // Rewinding first means the whole stream is written, whatever position
                    // displaying it left.
                    mLibrary.SavePictureToCameraRoll(sName, (Application.Current as App).img[i]);
 
                    (Application.Current as App).shotno++;

                    }
                }
                catch
                {
                    // A failed save is reported and the loop moves on to the next slot.
                    MessageBox.Show("A picture could not be saved to the Camera Roll", "Camera-timer", MessageBoxButton.OK);
                }
            }
            mLibrary.Dispose();
            }


            // free the images
            for (int i = 0; i < 6; i++)
            {
                try
                {
                // Every slot is disposed and emptied even if some saves failed, so the next
                // capture sequence starts with no old pictures.
                if ((Application.Current as App).img[i] != null)
                {
             (Application.Current as App).img[i].Dispose();
            (Application.Current as App).img[i] = null;
                }
                }
                catch
                {

                }
            }
  
            (Application.Current as App).bnewpics = false;
            (Application.Current as App).SaveSettings();
        }

        /// <summary>
        /// Writes each slot's whole buffer to an isolated-storage file named bm plus the slot
        /// index, creating or truncating it; an empty slot gives an empty file.
        /// </summary>
        private void junk()
        {

            String sFname;

            // Get the Isolated Stoage for this application
            IsolatedStorageFile fileIso = IsolatedStorageFile.GetUserStoreForApplication();

            // Try to create a file 

            for (int i = 0; i < 6; i++)
            {
                sFname = "bm" + i.ToString();
 
            IsolatedStorageFileStream stt = fileIso.OpenFile(sFname, FileMode.Create, FileAccess.Write);
 
            if ((Application.Current as App).img[i] != null)
            {
                (Application.Current as App).img[i].Seek(0, System.IO.SeekOrigin.Begin);
                byte[] xx = (Application.Current as App).img[i].GetBuffer();

                stt.Write(xx, 0, xx.Length);
            }
            else
            {
                stt.Close();
            }
            }         
         }


        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }





        // load up the selected picture on to the screen
        private void getpic(int i)
        {

            // Wraps the requested index: past the end goes to 0 and below 0 goes to the last slot.
            // With imax 3, a request for 3 shows slot 0 and a request for -1 shows slot 2.
            if (i >= imax)
                i = 0;
            if (i < 0)
                i = imax - 1;
            
            // Deleted slots are skipped by moving forward, with wraparound, until a filled one is
            // found.
            while ((Application.Current as App).img[i]  == null)
            {

                i++;
                if (i >= imax)
                    i = 0;
                if (i < 0)
                    i = imax - 1;

            }

            iselect = i;

            BitmapImage bp = new BitmapImage();

            bp.SetSource((Application.Current as App).img[i]);

            // Portrait images are turned to landscape. A picture 1200 wide by 1600 high is drawn
            // into a 1600 square and rotated 270 degrees about its centre. It is then moved up by
            // (1600 - 1200) / 2 = 200, so it fills a bitmap 1600 wide by 1200 high.
            if (bp.PixelHeight > bp.PixelWidth)
            {
                var ps = new WriteableBitmap(bp.PixelHeight, bp.PixelWidth); // our rendered content
                var px = Math.Max(bp.PixelHeight, bp.PixelWidth);
                Image example = new Image
                {
                    Width = px,
                    Height = px,
                    Source = bp   // create some image content as our source into ps
                };

                TransformGroup tg = new TransformGroup();
                RotateTransform rt = new RotateTransform();
                rt.Angle = 270;
                rt.CenterX = px / 2;
                rt.CenterY = px / 2;
                tg.Children.Add(rt);
                TranslateTransform tt = new TranslateTransform();
                
                tt.X = -(px - bp.PixelHeight) / 2;
                tt.Y = -(px - bp.PixelWidth) / 2;
                tg.Children.Add(tt);

                ps.Render(example, tg);

                ps.Invalidate();
                image1.Source = ps;
                // The control keeps its height, and its width follows the aspect ratio shown,
                // 1600/1200 in the example above.
                image1.Width = image1.Height * bp.PixelHeight / bp.PixelWidth;

            }
            else
            {
                image1.Source = bp;
                image1.Width = image1.Height * bp.PixelWidth / bp.PixelHeight;
            }


        }



        // Delete the selected picture
        private void image1_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MessageBoxResult resx = MessageBox.Show("Delete this picture?", "Camera-timer", MessageBoxButton.OKCancel);
            if (resx.Equals(MessageBoxResult.OK))
            {

                using (var library = new MediaLibrary())
                {
                    // Deleting only disposes and empties the slot, so the picture is never saved
                    // when leaving. The selection moves back one, and getpic then wraps and skips
                    // empty slots.
                    try
                    {
                        (Application.Current as App).img[iselect].Dispose();
                        (Application.Current as App).img[iselect] = null;
                        iselect--;
                        npics--;
                    }
                    catch
                    {

                    }
                }

                if (npics < 1)
                {
                    NavigationService.GoBack();
                    return;
                }


                getpic(iselect);
            }
        }


    }
}
