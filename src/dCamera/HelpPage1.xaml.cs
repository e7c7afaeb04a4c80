/*
 * Fills the help page's text blocks from text files packaged with the app. The about text comes
 * first, headed by the App's title and date fields, and is set during construction; the info text
 * is read when the pivot control loads.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Resources;

namespace dCamera
{
    public partial class HelpPage1 : PhoneApplicationPage
    {
 
 
        // Constructor
        public HelpPage1()
        {
            string sFile = "";
            string cr = "\n";

            InitializeComponent();

            sFile = "txts/about.txt";
            StreamResourceInfo streamResourceInfo1 = Application.GetResourceStream(new Uri(sFile, UriKind.Relative));
            string sAbout = new StreamReader(streamResourceInfo1.Stream).ReadToEnd();

            // Two header lines separated by newlines and a blank line come before the file text.
            aboutt.Text = (Application.Current as App).vtitle + cr + (Application.Current as App).vdate + cr + cr + sAbout;
        }


        private void Pivot_Loaded(object sender, RoutedEventArgs e)
        {
            string sFile = "";


            sFile = "txts/info.txt";
            StreamResourceInfo streamResourceInfo1 = Application.GetResourceStream(new Uri(sFile, UriKind.Relative));
            string sData = new StreamReader(streamResourceInfo1.Stream).ReadToEnd();


            infot.Text = sData ;

        }


    }
}
