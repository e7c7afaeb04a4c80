/*
 * Runs Camera-timer on the phone host, one scripted session for each phone.Run call, and checks
 * the text that session wrote: show's page dumps in Describe's form, "sound N ms" lines from
 * SoundEffect.Play, "message caption: text" lines from MessageBox, and "camera picture" lines,
 * along with the files in the Camera Roll. xUnit makes a new class instance, and so a new Phone,
 * for each test. Later Run calls in one test find what earlier ones saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace dCamera.Tests
{
    // Each use of the app, as a person makes it on the phone host.
    public class CameraTimerTests
    {
        readonly Phone phone = new Phone();

        /// <summary>
        /// Counts non-overlapping matches anywhere in the output; Regex.Escape makes characters
        /// such as '*' match literally.
        /// </summary>
        static int Count(string output, string line)
        {
            return Regex.Matches(output, Regex.Escape(line)).Count;
        }

        static string[] Pictures(string output)
        {
            return output.Split('\n').Where(line => line.StartsWith("camera picture")).ToArray();
        }

        /// <summary>
        /// Frame files beside the test binaries, compared byte for byte with what reaches the
        /// Camera Roll.
        /// </summary>
        static string Frame(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "camera", name);
        }

        [Fact]
        public void LaunchShowsFirstStartValuesThenTheSavedOnes()
        {
            // home leaves through Deactivated rather than back's Closing; the second launch must
            // still find 3 and 25.
            string first = phone.Run("show", "select repbox 3", "select delaybox 25", "tap startbutton", "home");
            string second = phone.Run("show");

            // A ListBox prints as its selected item and then all items, so "1 of 1,2,3,4,5,6"
            // means a repeat count of 1.
            Assert.Contains("repbox: 1 of 1,2,3,4,5,6", first);
            Assert.Contains("delaybox: 10 of 5,10,15,20,25,30", first);
            Assert.Contains("flashbox: On of Off,On,Auto", first);
            Assert.Contains("resbox: 2048 of Max,2048,1200,800", first);
            Assert.Contains("beepbox: \"Beep\" checked", first);
            Assert.Contains("overrides delay\" checked", first);
            Assert.Contains("repbox: 3 of", second);
            Assert.Contains("delaybox: 25 of", second);
        }

        [Fact]
        public void HelpShowsAboutAndInfo()
        {
            string output = phone.Run("tap helpBut", "show");

            string about = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "txts", "about.txt"));
            string info = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "txts", "info.txt"));
            Assert.Contains("page HelpPage1", output);
            Assert.Contains("aboutt: \"Camera-timer version 1.1\nReleased January 12, 2012\n\n" + about + "\"", output);
            Assert.Contains("infot: \"" + info + "\"", output);
        }

        [Fact]
        public void TimedCaptureCountsDownBeepsAndTakesThePictures()
        {
            string output = phone.Run("select repbox 2", "select delaybox 5", "tap startbutton", "tap viewit", "show", "wait 6", "show");

            // The trailing newline rules out the " hidden" suffix Describe adds, so the countdown
            // shows 5 and is visible.
            Assert.Contains("ind1: \"5\"\n", output);
            Assert.Equal(6, Count(output, "sound 100 ms"));
            Assert.Equal(0, Count(output, "sound 300 ms"));
            Assert.Equal(new[] { "camera picture 2048x1536 flash On", "camera picture 2048x1536 flash On" }, Pictures(output));
            Assert.Contains("page Pic1", output);
        }

        [Fact]
        public void CameraButtonTakesThePicturesAtOnceOrStartsTheCountdown()
        {
            // cbutton is the "overrides delay" check box: while it is checked, the shutter takes
            // the picture at once, and once it is unchecked the shutter starts the default 10
            // countdown instead.
            string output = phone.Run("tap startbutton", "shutter", "show", "back", "tap cbutton", "tap startbutton", "shutter", "show");

            Assert.Single(Pictures(output));
            Assert.Contains("page Pic1", output);
            Assert.Contains("ApplicationTitle: \"** timer running **\"", output);
            Assert.Contains("ind1: \"10\"\n", output);
        }

        [Fact]
        public void CancelReturnsToTheMainPageWithNoPicture()
        {
            string output = phone.Run("tap startbutton", "back", "show", "tap startbutton", "home", "resume", "show");

            Assert.Equal(2, Count(output, "page MainPage"));
            Assert.Empty(Pictures(output));
            // PhoneStorage.Folder creates the Camera Roll folder on the first save, so its absence
            // means nothing was saved.
            Assert.False(Directory.Exists(phone.CameraRoll("")));
        }

        [Fact]
        public void ReviewShowsTheNewestPictureTurnedAndFlicksToTheOther()
        {
            string output = phone.Run("select repbox 2", "tap startbutton", "shutter", "show", "flick up", "show");

            // After splitting on the page header, element 1 holds the first dump and element 2 the
            // dump after the flick.
            string[] pages = output.Split("page Pic1");
            Assert.Contains("\"Camera-timer - flick to see next\"", pages[1]);
            Assert.Contains("image1: width 711 source 640x360", pages[1]);
            Assert.Contains("image1: width 533 source 640x480", pages[2]);
        }

        [Fact]
        public void DeleteAsksKeepsOnCancelAndReturnsWhenNoneIsLeft()
        {
            // MessageBox.Show reads cancel and ok as its answers, so they never run as commands.
            string output = phone.Run("select repbox 2", "tap startbutton", "shutter", "hold image1", "cancel", "show",
                "hold image1", "ok", "show", "hold image1", "ok", "show", "home");

            // shows[0] is the text before the first dump, and each later element holds one page.
            string[] shows = output.Split("page ");
            Assert.Equal(3, Count(output, "message Camera-timer: Delete this picture?"));
            Assert.Contains("image1: width 711 source 640x360", shows[1]);
            Assert.Contains("image1: width 533 source 640x480", shows[2]);
            Assert.StartsWith("MainPage", shows[3]);
            Assert.False(File.Exists(phone.CameraRoll("0.jpg")));
            Assert.Contains("repbox: 2 of", phone.Run("show"));
        }

        [Fact]
        public void LeavingTheReviewSavesToTheCameraRollCountingOn()
        {
            phone.Run("select repbox 2", "tap startbutton", "shutter", "back");
            phone.Run("tap startbutton", "shutter", "back");

            // The repeat count of 2 is kept for the second launch, so four pictures arrive as
            // 0.jpg to 3.jpg, numbered on across launches, with the frames alternating.
            Assert.Equal(File.ReadAllBytes(Frame("frame1.jpg")), File.ReadAllBytes(phone.CameraRoll("0.jpg")));
            Assert.Equal(File.ReadAllBytes(Frame("frame2.jpg")), File.ReadAllBytes(phone.CameraRoll("1.jpg")));
            Assert.Equal(File.ReadAllBytes(Frame("frame1.jpg")), File.ReadAllBytes(phone.CameraRoll("2.jpg")));
            Assert.Equal(4, Directory.GetFiles(phone.CameraRoll("")).Length);

            // A folder named 4.jpg makes File.Create throw for the next save; the app then shows
            // its message, which ok answers.
            Directory.CreateDirectory(phone.CameraRoll("4.jpg"));
            Assert.Contains("message Camera-timer: A picture could not be saved to the Camera Roll", phone.Run("tap startbutton", "shutter", "back", "ok"));
        }

        [Fact]
        public void SettingsMadeAreKeptAfterBackOutOfTheApp()
        {
            // Each tap flips a check box that starts checked; back on the main page with no back
            // stack closes the app.
            phone.Run("select repbox 4", "select delaybox 20", "select flashbox Auto", "select resbox 800", "tap beepbox", "tap cbutton", "back");
            string output = phone.Run("show");

            Assert.Contains("repbox: 4 of", output);
            Assert.Contains("delaybox: 20 of", output);
            Assert.Contains("flashbox: Auto of", output);
            Assert.Contains("resbox: 800 of", output);
            Assert.Contains("beepbox: \"Beep\" unchecked", output);
            Assert.Contains("overrides delay\" unchecked", output);
        }

        [Fact]
        public void CameraTakesTheChosenResolutionAndFlash()
        {
            string output = phone.Run("select resbox Max", "select flashbox Off", "tap startbutton", "shutter", "back",
                "select resbox 1200", "select flashbox Auto", "tap startbutton", "shutter", "back",
                "select resbox 800", "tap startbutton", "shutter", "back");

            // Max gives 2592x1944, 1200 gives 1024x768 and 800 gives 800x600; the third capture
            // keeps flash Auto from the second.
            Assert.Equal(new[] { "camera picture 2592x1944 flash Off", "camera picture 1024x768 flash Auto", "camera picture 800x600 flash Auto" },
                Pictures(output));
        }

        [Fact]
        public void FocusBeepsOnlyWithBeepOnAndFlashNotOn()
        {
            string output = phone.Run("select delaybox 5", "select flashbox Off", "tap startbutton", "tap viewit", "wait 6", "back",
                "tap beepbox", "tap startbutton", "tap viewit", "wait 6");

            Assert.Equal(2, Pictures(output).Length);
            // Only the first capture, with Beep on and flash Off, plays the 300 ms sound; 6 short
            // sounds is what one 5 s countdown gives in TimedCapture, so the capture with Beep off
            // adds none.
            Assert.Equal(1, Count(output, "sound 300 ms"));
            Assert.Equal(6, Count(output, "sound 100 ms"));
        }
    }
}
