/*
 * Runs the main control bar of a media player built on the Windows Media Player control, and keeps
 * a video window and a playlist window placed beside it. Button and slider handlers send commands
 * to the control held by the player window. The control's PlayStateChange, MediaChange and
 * CurrentItemChange events update the button images, the labels and the list box selection. The
 * playlist handlers edit a playlist from the control's own playlist collection and then rebuild
 * the numbered labels in mediaFileList, which LoadPlaylist creates when the window loads. Shuffle
 * and repeat choices are saved to the current user's registry on close and restored on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using AxWMPLib;
using WMPLib;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Threading;

namespace MediaGui
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : CustomControls.CustomWindow
    {
        #region fields

        /// <summary>
        /// Drives OnTimer, which moves the position slider only while the control reports the
        /// playing state.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Separate window whose activeMediaPlayer is the control that every playback and playlist
        /// call in this class goes through.
        /// </summary>
        private MediaPlayer player = new MediaPlayer();
        /// <summary>
        /// Visibility flags for the two companion windows, flipped together with their toolbar
        /// icons.
        /// </summary>
        private bool is_playershow = true;
        private bool is_playlistshow = true;
        /// <summary>
        /// Companion window whose buttons and list box are wired to handlers in this class by the
        /// constructor.
        /// </summary>
        private PlayList playlist = new PlayList();
        /// <summary>
        /// Last folder picked in the add-folder dialog.
        /// </summary>
        private string mediaFolder = string.Empty;
        private bool is_Shuffle;
        /// <summary>
        /// Value handed to SetRepeatMode on the next repeat click: 1 while loop is off, 0 while
        /// loop is on. It is also the value saved to the registry.
        /// </summary>
        private int next_modeRepeat;
        /// <summary>
        /// Index of the item this window treats as current, kept in step with the list box
        /// selection; -1 means none.
        /// </summary>
        private int lastMedia = -1;
        /// <summary>
        /// Name looked up in the control's playlist collection when the window loads, and given to
        /// a new playlist when a lookup finds none.
        /// </summary>
        private string myPlaylist = "MyPlayList";
        /// <summary>
        /// Guards that stop the two LocationChanged handlers from moving each other's window back
        /// and forth. move_window starts true, so playlist moves are ignored until the main
        /// window's own handler has run once.
        /// </summary>
        private bool move_playlist = true;
        private bool move_window = true;
        /// <summary>
        /// True when the next click on the play button should start playback instead of pausing.
        /// </summary>
        private bool pause = false;
        /// <summary>
        /// Set by a paused state so that play continues from the current position instead of
        /// restarting the selected item.
        /// </summary>
        private bool need_resume = false;
        /// <summary>
        /// True while the mouse holds the position slider, so OnTimer does not overwrite the value
        /// being dragged.
        /// </summary>
        private bool is_pressBtn = false;
        /// <summary>
        /// When true, the next slider value change seeks the control and then clears this flag.
        /// </summary>
        private bool needmovesplitermedia = false;
        /// <summary>
        /// Numbered labels, one per playlist item in playlist order, used as the list box
        /// ItemsSource.
        /// </summary>
        private List<string> mediaFileList;

        #endregion
        #region Constructor

        /// <summary>
        /// Starts an external helper process, builds the window, wires control and playlist events
        /// to the handlers below and places the window near the bottom of the primary screen.
        /// </summary>
        public MainWindow()
        {

            Process mProcess = new Process();

            try {
                // UseShellExecute is false, so the executable is started directly as a process,
                // not through the shell.
                mProcess.StartInfo.UseShellExecute = false;
                mProcess.StartInfo.FileName = "UpdateApp.exe" ;

                // Five quoted arguments separated by spaces, so each value stays one argument even
                // if it contains spaces.
                String arguments = "\"Dratemex Player\""+ " "
                                + "\"4\""+ " "
                                + "\"3.4.0\""+ " "
                                + "\"updates.example\""+ " "
                                + "\"false\"";
                mProcess.StartInfo.Arguments = arguments ;
                Console.WriteLine(arguments);

                // Any exception from starting the helper, such as the executable not being found,
                // is caught and dropped, so the window is still built.
                mProcess.Start();

            }catch(Exception ex){
                //Ignor it
            }

            InitializeComponent();
            this.timer.Tick += new EventHandler(OnTimer);
            // This TimeSpan constructor takes ticks of 100 ns, so 5000 ticks is half a millisecond
            // between ticks.
            this.timer.Interval = new TimeSpan(5000);
            player.activeMediaPlayer.MediaChange += new AxWMPLib._WMPOCXEvents_MediaChangeEventHandler(player_MediaChange);
            player.activeMediaPlayer.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(player_PlayStateChange);
            player.activeMediaPlayer.CurrentItemChange += new AxWMPLib._WMPOCXEvents_CurrentItemChangeEventHandler(player_CurrentItemChange);
            playlist.imgAddFolder.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imgAddFolder_MouseLeftButtonDown);
            playlist.imgaddfile.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imgaddfile_MouseLeftButtonDown);
            playlist.imgclean.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imgclean_MouseLeftButtonDown);
            playlist.imgdeletefile.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imgdeletefile_MouseLeftButtonDown);
            playlist.lbMediaFiles.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(lbMediaFiles_MouseDoubleClick);
            playlist.LocationChanged += new EventHandler(playlist_LocationChanged);

            System.Windows.Forms.Screen baseScreen = System.Windows.Forms.Screen.PrimaryScreen;

            // Example: on a 1920 by 1080 screen the window goes to Left 660 and Top 780.
            this.Left = baseScreen.Bounds.Width / 2 - 300;
            this.Top = baseScreen.Bounds.Height - 300;
        }

        #endregion
        #region Private Handler

        /// <summary>
        /// Places the video window 430 pixels above this window and the playlist window 325 to the
        /// left and 450 above, then shows both. LoadPlaylist must run before any playlist handler,
        /// because they all call Clear on the list it creates.
        /// </summary>
        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            player.Left = this.Left;
            player.Top = this.Top - 430;
            playlist.Left = this.Left - 325;
            playlist.Top = this.Top - 450;
            playlist.Show();
            player.Show();
            LoadPlaylist();
            LoadSettings();
        }

        private void imgShowPlayer_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles the video window and swaps the icon and tooltip so they describe what the
            // next click will do.
            if (this.is_playershow)
            {
                player.Hide();
                is_playershow = false;
                imgShowPlayer.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/media_player_on.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShowPlayer.ToolTip = "Show Video";
            }
            else
            {
                player.Show();
                is_playershow = true;
                imgShowPlayer.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/media_player_off.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShowPlayer.ToolTip = "Hiden Video";
            }
        }

        /// <summary>
        /// Saves settings first, then sets canclose on each companion window before calling Close
        /// on it.
        /// </summary>
        private void CustomWindow_Closed(object sender, EventArgs e)
        {
            SaveSettings();
            player.canclose = true;
            player.Close();
            playlist.canclose = true;
            playlist.Close();
        }

        /// <summary>
        /// With pause true, a paused item resumes from its position; otherwise the selected list
        /// item is started from the top. With pause false the control is paused. PlayStateChange
        /// then sets the flags again from the state the control reports.
        /// </summary>
        private void imgplay_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int currentSelected = playlist.lbMediaFiles.SelectedIndex;
            if (pause)
            {
                pause = false;
                if (!need_resume)
                {
                    if (currentSelected != -1)
                    {
                        player.activeMediaPlayer.Ctlcontrols.stop();
                        // A list box index can be used as a playlist index because the labels are
                        // built from the playlist in the same order.
                        player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(currentSelected);
                        player.activeMediaPlayer.Ctlcontrols.play();
                        if(lastMedia != (playlist.lbMediaFiles.SelectedIndex)){
                            lastMedia = playlist.lbMediaFiles.SelectedIndex;
                        }
                        
                    }
                }
                else
                {
                    need_resume = false;
                    player.activeMediaPlayer.Ctlcontrols.play();
                }
            }
            else
            {
                pause = true;
                player.activeMediaPlayer.Ctlcontrols.pause();
            }
        }

        private void imgStop_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            player.activeMediaPlayer.Ctlcontrols.stop();
        }

        private void imgprevius_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Shuffle picks a random index from 0 to count minus 1, stops, switches to that item
            // and plays it, then moves the selection to match.
            if(is_Shuffle){
                Random r = new Random();
                lastMedia = r.Next(0, this.player.activeMediaPlayer.currentPlaylist.count);
                this.player.activeMediaPlayer.Ctlcontrols.stop();
                this.player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(lastMedia);
                this.player.activeMediaPlayer.Ctlcontrols.play();
                playlist.lbMediaFiles.SelectedIndex = lastMedia;
            }else{
                // Without shuffle the control steps back, and lastMedia wraps from 0 or -1 to the
                // last list entry. Example: with 5 entries, 0 becomes 4.
                player.activeMediaPlayer.Ctlcontrols.previous();
                if (lastMedia > 0)
                {
                    lastMedia = lastMedia - 1;
                }
                else
                {
                    lastMedia = playlist.lbMediaFiles.Items.Count - 1;
                }
                playlist.lbMediaFiles.SelectedIndex = lastMedia;
           }
        }

        private void imgNext_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same random pick as the previous button when shuffle is on.
            if(is_Shuffle){
                Random r = new Random();
                lastMedia = r.Next(0, this.player.activeMediaPlayer.currentPlaylist.count);
                this.player.activeMediaPlayer.Ctlcontrols.stop();
                this.player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(lastMedia);
                this.player.activeMediaPlayer.Ctlcontrols.play();
                playlist.lbMediaFiles.SelectedIndex = lastMedia;
            }else{
                // Without shuffle, lastMedia moves forward and wraps to 0 past the last playlist
                // item. Example: with 5 items, 4 becomes 0.
                player.activeMediaPlayer.Ctlcontrols.next();
                if (lastMedia < (player.activeMediaPlayer.currentPlaylist.count - 1))
                {
                    lastMedia = lastMedia + 1;
                }
                else
                {
                    lastMedia = 0;
                }
                playlist.lbMediaFiles.SelectedIndex = lastMedia;
            }
        }

        private void imgMute_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reads the control's current mute setting, flips it and shows the matching icon and
            // tooltip.
            if (!player.activeMediaPlayer.settings.mute)
            {
                imgMute.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/mute_on.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                player.activeMediaPlayer.settings.mute = true ;
                imgMute.ToolTip = "Mute on";
            }
            else
            {
                imgMute.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/mute_off.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                player.activeMediaPlayer.settings.mute = false;
                imgMute.ToolTip = "Mute off";
            }
        }

        private void imgRepeat_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetRepeatMode(next_modeRepeat);            
        }

        /// <summary>
        /// Value 0 turns loop off and stores 1 as the next value; 1 or any other value turns loop
        /// on and stores 0. Repeated clicks therefore alternate between the two states.
        /// </summary>
        private void SetRepeatMode(int value)
        {
            switch (value)
            {
                case 0:
                    next_modeRepeat = 1;
                    imgRepeat.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/repeat_off.png"),
                    BitmapCreateOptions.PreservePixelFormat,
                    BitmapCacheOption.Default).Frames[0];
                    player.activeMediaPlayer.settings.setMode("loop", false);
                    imgRepeat.ToolTip = "Repeat Off";
                    break;
                case 1:
                    next_modeRepeat = 0;
                    imgRepeat.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/repeat_all.png"),
                    BitmapCreateOptions.PreservePixelFormat,
                    BitmapCacheOption.Default).Frames[0];
                    player.activeMediaPlayer.settings.setMode("loop", true);
                    imgRepeat.ToolTip = "Repeat On";
                    break;
                default:
                    next_modeRepeat = 0;
                    imgRepeat.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/repeat_all.png"),
                    BitmapCreateOptions.PreservePixelFormat,
                    BitmapCacheOption.Default).Frames[0];
                    player.activeMediaPlayer.settings.setMode("loop", true);
                    imgRepeat.ToolTip = "Repeat On";
                    break;
            }
        }

        private void imgShuffle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only flips the flag and icon; the shuffle behaviour is in the previous, next and
            // item-change handlers.
            if (!is_Shuffle)
            {
                is_Shuffle = true;
                imgShuffle.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/shuflle_on.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShuffle.ToolTip = "Shuflle On";
            }
            else
            {
                is_Shuffle = false;
                imgShuffle.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/shuflle_off.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShuffle.ToolTip = "Shuflle Off";
            }
        }
       
        private void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast drops the fraction, so a slider value of 37.8 sets volume 37 and shows
            // "37".
            int volume = (int)e.NewValue;
            player.activeMediaPlayer.settings.volume = volume ;
            sliderVolume.ToolTip = volume.ToString() ;
        }

        /// <summary>
        /// Marks the slider as held so the timer stops moving it during a drag.
        /// </summary>
        private void sliderMedia_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            is_pressBtn = true;
        }

        private void sliderMedia_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The slider runs from 0 to 1000 parts of the duration. Example: duration 200 s and
            // slider 250 seek to 200 * 250 / 1000 = 50 s.
            player.activeMediaPlayer.Ctlcontrols.currentPosition = player.activeMediaPlayer.currentMedia.duration * sliderMedia.Value / 1000;
            is_pressBtn = false;
        }

        private void OnTimer(Object sender, EventArgs e)
        {
            // Only updates while playing and while the slider is not held.
            if ((player.activeMediaPlayer.playState == WMPPlayState.wmppsPlaying) && (!is_pressBtn))
            {
                if (player.activeMediaPlayer.currentMedia.duration > 0)
                {
                    // Example: position 50 s of 200 s gives 1000 * 50 / 200 = 250. A duration of 0
                    // or less leaves the slider at 0 and avoids dividing by it.
                    sliderMedia.Value = 1000 * player.activeMediaPlayer.Ctlcontrols.currentPosition / player.activeMediaPlayer.currentMedia.duration;
                }
                else
                {
                    sliderMedia.Value = 0;
                }
            }
        }
        private void sliderMedia_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            // Seeks with the same 0 to 1000 scale as the mouse-up handler, and only when the flag
            // has been set.
            if (needmovesplitermedia)
            {
                player.activeMediaPlayer.Ctlcontrols.currentPosition = player.activeMediaPlayer.currentMedia.duration * sliderMedia.Value / 1000;
                needmovesplitermedia = false;
                is_pressBtn = false;
            }
        }

        private void player_MediaChange(object sender, AxWMPLib._WMPOCXEvents_MediaChangeEvent e)
        {
            // Shows the name and duration text of the item the control reports as changed.
            IWMPMedia3 media = (IWMPMedia3)e.item;
            currentStateLabel.Text = "Now Playing: " + media.name;
            textTime.Text = "Duration of Media: " + media.durationString;
        }

        private void player_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            // e.newState is a WMPPlayState code. Only these states touch the button image,
            // the pause flags or the timer. Other codes leave them unchanged.
            switch (e.newState)
            {
                // Stopped and ended both clear need_resume, so the next play click restarts the
                // selected item. Paused sets it, so play continues where it stopped.
                case (int)WMPPlayState.wmppsStopped:
                        pause = true;
                        need_resume = false;
                        imgplay.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/play.png"),
                        BitmapCreateOptions.PreservePixelFormat,
                        BitmapCacheOption.Default).Frames[0];
                        timer.Stop();
                        break;

                case (int)WMPPlayState.wmppsPaused:
                        pause = true;
                        need_resume = true;
                        imgplay.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/play.png"),
                        BitmapCreateOptions.PreservePixelFormat,
                        BitmapCacheOption.Default).Frames[0];
                        timer.Stop();
                        break;

                case (int)WMPPlayState.wmppsPlaying:
                    pause = false;
                        need_resume = false;
                        imgplay.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/pause.png"),
                        BitmapCreateOptions.PreservePixelFormat,
                        BitmapCacheOption.Default).Frames[0];
                        // The timer runs only in the playing state, so the slider stays put in any
                        // other state.
                        timer.Start();
                        break;

                // Only writes the state name to the label; the flags and timer stay unchanged.
                case (int)WMPPlayState.wmppsScanReverse: currentStateLabel.Text = "ScanReverse";
                    break;

                case (int)WMPPlayState.wmppsMediaEnded:
                    pause = true;
                    need_resume = false;
                    imgplay.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/play.png"),
                    BitmapCreateOptions.PreservePixelFormat,
                    BitmapCacheOption.Default).Frames[0];
                    timer.Stop();
                            break;
            }
        }
        
        private void player_CurrentItemChange(object sender, AxWMPLib._WMPOCXEvents_CurrentItemChangeEvent e)
        {
            // Acts only while the control reports it is changing media. It then moves lastMedia
            // and the selection to the next index, wrapping to 0, or to a random index when
            // shuffle is on.
            if (player.activeMediaPlayer.openState == WMPOpenState.wmposMediaChanging)
            {
                if(is_Shuffle){
                    Random r = new Random();
                    lastMedia = r.Next(0, this.player.activeMediaPlayer.currentPlaylist.count);
                    this.player.activeMediaPlayer.Ctlcontrols.stop();
                    this.player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(lastMedia);
                    this.player.activeMediaPlayer.Ctlcontrols.play();
                    playlist.lbMediaFiles.SelectedIndex = lastMedia;
                }else{
                    if (lastMedia < (player.activeMediaPlayer.currentPlaylist.count - 1))
                    {
                        lastMedia = lastMedia + 1;
                    }
                    else
                    {
                        lastMedia = 0;
                    }
                    playlist.lbMediaFiles.SelectedIndex = lastMedia;
                }
            }
        }
        
        /// <summary>
        /// The video window always follows this window. The playlist follows only when the move did
        /// not come from the playlist itself. move_window stays true while the playlist is moved,
        /// so playlist_LocationChanged ignores that move.
        /// </summary>
        private void CustomWindow_LocationChanged(object sender, EventArgs e)
        {
            player.Left = this.Left;
            player.Top = this.Top - 430;

            if (move_playlist)
            {
                move_window = true;
                playlist.Left = this.Left - 325;
                playlist.Top = this.Top - 450;
                move_window = false;
            }
        }

        private void playlist_LocationChanged(object sender, EventArgs e)
        {
            // Moves this window by the same 325 and 450 offsets in reverse. move_playlist stays
            // false meanwhile, so the resulting LocationChanged here does not move the playlist
            // back.
            if (!move_window)
            {
                move_playlist = false;
                this.Left = playlist.Left + 325;
                this.Top = playlist.Top + 450;
                move_playlist = true;
            }
        }

        #endregion
        #region Playlist Handler
        /// <summary>
        /// Reads the position before the dialog opens, so playback can return there after the
        /// playlist is rebuilt.
        /// </summary>
        private void imgAddFolder_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            double resumePosition = player.activeMediaPlayer.Ctlcontrols.currentPosition;
            IWMPPlaylist playList;
            // The playlist to extend is the one in the collection named like the current playlist;
            // if none matches, a new one named myPlaylist is created.
            IWMPPlaylistArray playListArray = player.activeMediaPlayer.playlistCollection.getByName(player.activeMediaPlayer.currentPlaylist.name);
            if (playListArray.count == 0)
            {
                playList = player.activeMediaPlayer.playlistCollection.newPlaylist(myPlaylist);
            }
            else
            {
                playList = playListArray.Item(0);
            }
            
            if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                // The whole chosen folder tree is scanned, and only files with the listed media
                // extensions are appended, in the order GetReadableFiles returns them.
                mediaFolder = folderDialog.SelectedPath;
                DirectoryInfo di = new DirectoryInfo(mediaFolder);

                // The search includes all subfolders the user can read. The extension test ignores
                // case, so a file ending in ".MP3" is added too.
                foreach (FileInfo fi in GetReadableFiles(di))
                {
                    string extension = fi.Extension.ToLowerInvariant();
                    if ((extension == ".wmv") || (extension == ".avi") || 
                        (extension == ".mp3") || (extension == ".wav") ||
                        (extension == ".mpeg") || (extension == ".mpg"))
                    {
                        IWMPMedia media = player.activeMediaPlayer.newMedia(fi.FullName);
                        playList.appendItem(media);
                    }
                }
                // Assigns the extended playlist back to the control, then stops it before
                // reselecting.
                player.activeMediaPlayer.currentPlaylist = playList;
                player.activeMediaPlayer.Ctlcontrols.stop();
                // If an item was current, it is selected again by index and resumed at the saved
                // position. Example: lastMedia 2 at 42.5 s continues the third item at 42.5 s.
                if (lastMedia != -1)
                {
                    player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(lastMedia);
                    player.activeMediaPlayer.Ctlcontrols.currentPosition = resumePosition;
                    player.activeMediaPlayer.Ctlcontrols.play();
                }

                // Rebuilds the labels from the control's playlist. Example: items a, b and c
                // become "1. a", "2. b" and "3. c".
                mediaFileList.Clear();
                for (int i = 0; i < player.activeMediaPlayer.currentPlaylist.count; i++)
                {
                    mediaFileList.Add((i + 1).ToString() + ". " + player.activeMediaPlayer.currentPlaylist.get_Item(i).name);
                }

                if (mediaFileList != null)
                {
                    // Clearing ItemsSource first makes the list box read the same List object
                    // again, since a plain List raises no change notices.
                    playlist.lbMediaFiles.ItemsSource = null;
                    playlist.lbMediaFiles.ItemsSource = mediaFileList;
                    playlist.lbMediaFiles.SelectedIndex = lastMedia;
                }
            }
        }

        private void imgaddfile_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            IWMPPlaylist playList;
            // Same playlist lookup and fallback as the add-folder handler.
            IWMPPlaylistArray playListArray = player.activeMediaPlayer.playlistCollection.getByName(player.activeMediaPlayer.currentPlaylist.name);
            if (playListArray.count == 0)
            {
                playList = player.activeMediaPlayer.playlistCollection.newPlaylist(myPlaylist);
            }
            else
            {
                playList = playListArray.Item(0);
            }
            
            fileDialog.Filter = "All files (*.*)|*.*";
            fileDialog.CheckFileExists = true; // display a warning when user attempts to open nonexistent file
            fileDialog.CheckPathExists = true; // display a warning when user attempts to open a file from nonexistent path
            // Several files may be picked at once, and each one is appended in the order the
            // dialog returns them.
            fileDialog.Multiselect = true;

            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                // Here the position is read after the dialog closes, just before the playlist is
                // changed.
                double resumePosition = player.activeMediaPlayer.Ctlcontrols.currentPosition;
                foreach (String file in fileDialog.FileNames)
                {
                    IWMPMedia media = player.activeMediaPlayer.newMedia(file);
                    playList.appendItem(media);
                }
                this.player.activeMediaPlayer.currentPlaylist = playList;

                // Unlike the folder handler, the control is not stopped first; the current item is
                // set again and resumed at the saved position when lastMedia is set.
                if (lastMedia != -1)
                {
                    player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(lastMedia);
                    player.activeMediaPlayer.Ctlcontrols.currentPosition = resumePosition;
                    player.activeMediaPlayer.Ctlcontrols.play();
                }

                mediaFileList.Clear();
                for (int i = 0; i < player.activeMediaPlayer.currentPlaylist.count; i++)
                {
                    mediaFileList.Add((i + 1).ToString() + ". " + player.activeMediaPlayer.currentPlaylist.get_Item(i).name);
                }

                if (mediaFileList != null)
                {
                    playlist.lbMediaFiles.ItemsSource = null;
                    playlist.lbMediaFiles.ItemsSource = mediaFileList;
                    playlist.lbMediaFiles.SelectedIndex = lastMedia;
                }
            }
        }

        /// <summary>
        /// Empties the playlist found by the usual lookup, empties the labels, and resets lastMedia
        /// to -1 so no item counts as current.
        /// </summary>
        private void imgclean_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IWMPPlaylist playList;
            IWMPPlaylistArray playListArray = player.activeMediaPlayer.playlistCollection.getByName(player.activeMediaPlayer.currentPlaylist.name);
            if (playListArray.count == 0)
            {
                playList = player.activeMediaPlayer.playlistCollection.newPlaylist(myPlaylist);
            }
            else
            {
                playList = playListArray.Item(0);
            }
            playList.clear();
            player.activeMediaPlayer.currentPlaylist = playList;

            mediaFileList.Clear();
            if (mediaFileList != null)
            {
                playlist.lbMediaFiles.ItemsSource = null;
                playlist.lbMediaFiles.ItemsSource = mediaFileList;
                lastMedia = -1;
            }
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it removes the selected item from the
        /// playlist, rebuilds the labels and moves the selection and lastMedia to the first entry.
        /// </summary>
        private void imgdeletefile_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int currentSelected = playlist.lbMediaFiles.SelectedIndex;
            if (currentSelected != -1)
            {
                IWMPPlaylist playList;
                IWMPPlaylistArray playListArray = player.activeMediaPlayer.playlistCollection.getByName(player.activeMediaPlayer.currentPlaylist.name);
                if (playListArray.count == 0)
                {
                    playList = player.activeMediaPlayer.playlistCollection.newPlaylist(myPlaylist);
                }
                else
                {
                    playList = playListArray.Item(0);
                }
                // The item is fetched from the control's current playlist by the list index and
                // then removed from the looked-up playlist.
                IWMPMedia mediaDelete = player.activeMediaPlayer.currentPlaylist.get_Item(currentSelected);
                playList.removeItem(mediaDelete);
                player.activeMediaPlayer.currentPlaylist = playList;

                mediaFileList.Clear();
                for (int i = 0; i < player.activeMediaPlayer.currentPlaylist.count; i++)
                {
                    mediaFileList.Add((i + 1).ToString() + ". " + player.activeMediaPlayer.currentPlaylist.get_Item(i).name);
                }

                if (mediaFileList != null)
                {
                    playlist.lbMediaFiles.ItemsSource = null;
                    playlist.lbMediaFiles.ItemsSource = mediaFileList;
                    lastMedia = 0;
                    playlist.lbMediaFiles.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Plays the double-clicked entry from the start and makes it the current index.
        /// </summary>
        private void lbMediaFiles_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int currentSelected = playlist.lbMediaFiles.SelectedIndex;
            if (currentSelected != -1)
            {
                lastMedia = currentSelected;
                player.activeMediaPlayer.Ctlcontrols.stop();
                player.activeMediaPlayer.Ctlcontrols.currentItem = player.activeMediaPlayer.currentPlaylist.get_Item(currentSelected);
                player.activeMediaPlayer.Ctlcontrols.play();
            }
        }

        /// <summary>
        /// Unlike the other handlers, looks the playlist up by the fixed name myPlaylist, and
        /// creates it if it is missing.
        /// </summary>
        void LoadPlaylist()
        {
            IWMPPlaylist playList;
            IWMPPlaylistArray playListArray = player.activeMediaPlayer.playlistCollection.getByName(myPlaylist);
            if (playListArray.count == 0)
            {
                playList = player.activeMediaPlayer.playlistCollection.newPlaylist(myPlaylist);
            }
            else
            {
                playList = playListArray.Item(0);
            }
            player.activeMediaPlayer.currentPlaylist = playList;

            // Creates the label list that every playlist handler later clears and refills.
            mediaFileList = new List<string>();

            for (int i = 0; i < player.activeMediaPlayer.currentPlaylist.count; i++)
            {
                mediaFileList.Add((i + 1).ToString() + ". " + player.activeMediaPlayer.currentPlaylist.get_Item(i).name);
            }

            if (mediaFileList != null)
            {
                playlist.lbMediaFiles.ItemsSource = null;
                playlist.lbMediaFiles.ItemsSource = mediaFileList;
                // Selects the first entry after loading.
                playlist.lbMediaFiles.SelectedIndex = 0;
            }
        }               
        
        /// <summary>
        /// Toggles the playlist window the same way the video toggle handles the video window.
        /// </summary>
        private void imgplaylist_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (is_playlistshow)
            {
                playlist.Hide();
                is_playlistshow = false;
                imgplaylist.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/play_list_on.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgplaylist.ToolTip = "Show PlayList";
            }
            else
            {
                playlist.Show();
                is_playlistshow = true;
                imgplaylist.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/play_list_off.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0]; 
                imgplaylist.ToolTip = "Hiden PlayList";
            }
        }

        /// <summary>
        /// Shows the video window first if it is hidden, keeping its icon in step, then sets
        /// fullscreen and maximizes it.
        /// </summary>
        private void imgfullscreen_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!is_playershow)
            {
                player.Show();
                is_playershow = true;
                imgShowPlayer.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/media_player_off.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShowPlayer.ToolTip = "Hiden Video";
            }
            player.fullscreen = true;
            player.WindowState = System.Windows.WindowState.Maximized;

        }

        /// <summary>
        /// Values are stored as strings: shuffle as the text of the bool, repeat as the next-mode
        /// number 0 or 1.
        /// </summary>
        private void SaveSettings()
        {
            WriteToRegistry("SOFTWARE\\My Player\\", "Shuflle", is_Shuffle.ToString());
            WriteToRegistry("SOFTWARE\\My Player\\", "Repeat", next_modeRepeat.ToString());
        }

        private void LoadSettings()
        {
            // Compares with true.ToString(), which is how SaveSettings wrote it; a missing value
            // reads as null and leaves shuffle off.
            if (ReadFromRegistry("SOFTWARE\\My Player\\", "Shuflle") == true.ToString())
            {
                is_Shuffle = true;
                imgShuffle.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/shuflle_on.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShuffle.ToolTip = "Shuflle On";
            }
            else
            {
                is_Shuffle = false;
                imgShuffle.Source = new System.Windows.Media.Imaging.PngBitmapDecoder(new Uri(@"pack://application:,,,/Dratemex Player;component/Image/shuflle_off.png"),
                BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.Default).Frames[0];
                imgShuffle.ToolTip = "Shuflle Off";
            }

            // A saved "1" means loop was off at close, so SetRepeatMode(0) turns it off again. Any
            // other value, including none on a first run, turns loop on.
            if (ReadFromRegistry("SOFTWARE\\My Player\\", "Repeat") == "1")
            {
                SetRepeatMode(0);
            }
            else
            {
                SetRepeatMode(1);
            }

            // Setting the slider raises its ValueChanged handler, which writes the same volume
            // back and sets the tooltip.
            sliderVolume.Value = player.activeMediaPlayer.settings.volume;
        }

        // The files of a folder and of every subfolder below it. A subfolder the user may not read
        // is skipped, so it does not stop the files of the others from being added.
        private static List<FileInfo> GetReadableFiles(DirectoryInfo di)
        {
            List<FileInfo> files = new List<FileInfo>();
            try
            {
                // Adds this folder's files before descending into each subfolder in turn, so a
                // folder's own files come before those of its subfolders.
                files.AddRange(di.GetFiles());
                foreach (DirectoryInfo subFolder in di.GetDirectories())
                {
                    files.AddRange(GetReadableFiles(subFolder));
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            return files;
        }

        private string ReadFromRegistry(string path, string keyName)
        {
            // CreateSubKey opens the subkey or creates it if absent. GetValue returns null for a
            // missing name, and the cast lets that null through.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path);
            string value = (string)key.GetValue(keyName);
            key.Close();
            return value;
        }

        private void WriteToRegistry(string path, string keyName, string value)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path);
            // SetValue with a string stores a string value, which ReadFromRegistry can cast back.
            key.SetValue(keyName, value);
            key.Close();
        }

        private void imgabout_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens a new About window each time without blocking this one.
            About about = new About();
            about.Show();
        }

        #endregion
    }
}
