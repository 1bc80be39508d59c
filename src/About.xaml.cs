/*
 * Code-behind for a small dialog window built on CustomWindow, whose only button handler closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;
using CustomControls;
namespace MediaGui
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : CustomWindow
    {
        public About()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
