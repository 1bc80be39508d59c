using System.Windows;

namespace CustomControls
{
    /// <summary>
    /// The base of the player's control bar, playlist and About windows.
    /// </summary>
    public class CustomWindow : Window
    {
    }
}
