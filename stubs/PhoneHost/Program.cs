// Stand-in for the phone: starts Camera-timer as Windows Phone does (App, Launching, the manifest's start page),
// runs its UI thread, and plays a person's part from one command a line (see README.md), each read once the
// phone has settled. It ends when the app exits or the input does.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using dCamera;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace PhoneHost
{
    static class Program
    {
        static PhoneApplicationFrame frame;

        static void Main()
        {
            frame = new App().RootFrame;
            PhoneApplicationService.Current.Launch();
            XElement task = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml")).Descendants("DefaultTask").First();
            frame.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
            Settle();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && !Run(words, (PhoneApplicationPage)frame.Content))
                    return;
                Settle();
            }
        }

        // false once the app has exited
        static bool Run(string[] words, PhoneApplicationPage page)
        {
            switch (words[0])
            {
                case "tap":
                    object element = page.FindName(words[1]);
                    // A tap on a CheckBox only flips IsChecked here and raises no Click, while a
                    // tap on a phone's CheckBox also raises Click and Checked or Unchecked.
                    if (element is CheckBox)
                        ((CheckBox)element).IsChecked = ((CheckBox)element).IsChecked != true;
                    else if (element is ButtonBase)
                        ((ButtonBase)element).RaiseClick();
                    else
                        ((UIElement)element).RaiseTap();
                    break;
                case "hold":
                    ((UIElement)page.FindName(words[1])).RaiseHold();
                    break;
                case "select":
                    ListBox list = (ListBox)page.FindName(words[1]);
                    list.SelectedItem = list.Items.First(item => item.ToString() == words[2]);
                    break;
                case "back":
                    CancelEventArgs e = new CancelEventArgs();
                    page.RaiseBackKeyPress(e);
                    if (e.Cancel)
                        break;
                    if (frame.CanGoBack)
                        frame.GoBack();
                    else
                    {
                        page.NavigatingFrom();
                        PhoneApplicationService.Current.Close();
                        return false;
                    }
                    break;
                case "shutter":
                    CameraButtons.Press();
                    break;
                case "flick":
                    TouchPanel.Add(new GestureSample(GestureType.Flick, new Vector2(0, words[1] == "up" ? -1000 : 1000)));
                    break;
                // Leaving by home keeps the same App and page objects in this host, much as a
                // dormant app is kept on the phone; the phone may instead end a deactivated app's
                // process, which never happens here.
                case "home":
                    page.NavigatingFrom();
                    PhoneApplicationService.Current.Deactivate();
                    break;
                case "resume":
                    PhoneApplicationService.Current.Activate();
                    page.NavigatedTo();
                    break;
                case "wait":
                    DateTime end = DateTime.Now.AddSeconds(double.Parse(words[1]));
                    while (DateTime.Now < end)
                        Dispatcher.UI.RunNext(20);
                    break;
                case "show":
                    Console.WriteLine("page " + page.GetType().Name);
                    foreach (var named in page.Names)
                        Console.WriteLine("  " + named.Key + ": " + Describe(named.Value));
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
            return true;
        }

        static string Describe(object element)
        {
            string state = element switch
            {
                TextBlock text => "\"" + text.Text + "\"",
                CheckBox check => "\"" + check.Content + "\"" + (check.IsChecked == true ? " checked" : " unchecked"),
                PivotItem item => "\"" + item.Header + "\"",
                ContentControl content => "\"" + content.Content + "\"",
                ListBox list => list.SelectedItem + " of " + string.Join(",", list.Items),
                Image image => "width " + image.Width.ToString("0") + " source " + Size(image.Source as BitmapSource),
                _ => ""
            };
            return state + (((UIElement)element).Visibility == Visibility.Collapsed ? " hidden" : "");
        }

        static string Size(BitmapSource picture)
        {
            return picture == null ? "none" : picture.PixelWidth + "x" + picture.PixelHeight;
        }

        // as a person waits for the phone: until nothing is queued on the UI thread, no camera operation
        // is running and no gesture is unread, for 60 ms on end (10 s at most)
        static void Settle()
        {
            DateTime limit = DateTime.Now.AddSeconds(10);
            int quiet = 0;
            while (quiet < 3 && DateTime.Now < limit)
            {
                if (Dispatcher.UI.RunNext(20))
                    quiet = 0;
                else
                    quiet = PhotoCamera.Busy == 0 && !TouchPanel.IsGestureAvailable ? quiet + 1 : 0;
            }
        }
    }
}
