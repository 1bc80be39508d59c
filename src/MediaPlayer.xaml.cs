/*
 * Code-behind for a window that hosts a Windows Media Player control and hides that control's
 * built-in transport controls and context menu once the window loads. Clicking the player switches
 * the window between normal and maximized size. The window refuses to close until the public
 * canclose flag is set to true.
 */
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Interop;
using WMPLib;

namespace MediaGui
{
    public partial class MediaPlayer : Window
    {
       /// <summary>
       /// Read by Window_Closing: while this is false, every close request is cancelled, so other
       /// code must set it to true before Close can take effect.
       /// </summary>
       public  bool canclose=false;
        /// <summary>
        /// Only OnClick changes this flag, so it can drift from WindowState if the window is
        /// resized by other means.
        /// </summary>
        public bool fullscreen = false;

        public MediaPlayer()
        { 
            InitializeComponent();
            // Sends clicks on the hosted player control to OnClick, which handles the size toggle.
            this.activeMediaPlayer.ClickEvent += new AxWMPLib._WMPOCXEvents_ClickEventHandler(OnClick);
           
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A uiMode of "none" shows only the video area. This is set on Loaded, when the hosted
            // control is ready.
            this.activeMediaPlayer.uiMode = "none";
            this.activeMediaPlayer.enableContextMenu = false;
        }


        public void imgAddFolder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling here keeps the window open, so a user's attempt to close it does nothing.
            if (canclose == false)
            {
                e.Cancel = true;
            }
            else
                e.Cancel = false;
        }

        private void lbMediaFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
          
        }

        private void imgaddfile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void imgdeletefile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void imgclean_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

               
                   
            }

        void OnClick(object sender, AxWMPLib._WMPOCXEvents_ClickEvent e)
        {
            // For example, the first click sets the flag to true and maximizes the window, and the
            // next click sets it back to false and restores normal size.
            if (fullscreen == true)
            {
                fullscreen = false;
                this.WindowState = WindowState.Normal;
            }
            else
            {
                fullscreen = true;
                this.WindowState = WindowState.Maximized;

            }
        }

    }
}
