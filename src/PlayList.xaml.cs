/*
 * Code-behind for a playlist window based on CustomWindow that cancels every close request until
 * its public canclose flag is true.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using CustomControls;
namespace MediaGui
{
    /// <summary>
    /// Interaction logic for PlayList.xaml
    /// </summary>
   
    public partial class PlayList : CustomWindow
    {
        /// <summary>
        /// The owner must set this to true before calling Close; otherwise the window stays open.
        /// </summary>
        public bool  canclose = false ;
        public PlayList()
        {
            this.InitializeComponent();
        } 

          private void CustomWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (canclose ==false)
            {
                
                // A close request while the flag is false leaves the window open.
                e.Cancel = true;
            }
            else
                e.Cancel = false;

            
            

        }



    }
}
