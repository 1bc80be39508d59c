// Stand-in for AxWMPLib.AxWindowsMediaPlayer, the Windows Forms wrapper of the Windows Media
// Player ActiveX control, which can't be had here. It plays no sound and shows no picture: it
// keeps the player's state, so that the player's code runs on it, and raises the control's
// events as that state changes.
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_MediaChangeEventHandler(object sender, _WMPOCXEvents_MediaChangeEvent e);
    public delegate void _WMPOCXEvents_CurrentItemChangeEventHandler(object sender, _WMPOCXEvents_CurrentItemChangeEvent e);
    public delegate void _WMPOCXEvents_ClickEventHandler(object sender, _WMPOCXEvents_ClickEvent e);

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public class _WMPOCXEvents_MediaChangeEvent
    {
        public object item;

        public _WMPOCXEvents_MediaChangeEvent(object item)
        {
            this.item = item;
        }
    }

    public class _WMPOCXEvents_CurrentItemChangeEvent
    {
    }

    public class _WMPOCXEvents_ClickEvent
    {
    }

    public class AxWindowsMediaPlayer : Control, IWMPControls
    {
        private readonly Settings playerSettings = new Settings();
        private IWMPPlaylist playlist;
        private IWMPMedia media;
        private WMPPlayState state;
        private double position;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_MediaChangeEventHandler MediaChange;
        public event _WMPOCXEvents_CurrentItemChangeEventHandler CurrentItemChange;
        public event _WMPOCXEvents_ClickEventHandler ClickEvent;

        public string uiMode { get; set; }
        public bool enableContextMenu { get; set; }
        public IWMPPlaylistCollection playlistCollection { get; } = new PlaylistCollection();
        public IWMPSettings settings => playerSettings;
        public IWMPControls Ctlcontrols => this;
        public IWMPMedia currentMedia => media;
        public WMPPlayState playState => state;
        // Nothing plays to an end here, so the control never moves to another item by itself.
        public WMPOpenState openState => WMPOpenState.wmposUndefined;

        public IWMPMedia newMedia(string path) => new Media(path);

        /// <summary>
        /// As with the real control's autoStart on, a list with items starts playing its first one.
        /// </summary>
        public IWMPPlaylist currentPlaylist
        {
            get { return playlist; }
            set
            {
                playlist = value;
                if (value.count > 0)
                {
                    SetMedia(value.get_Item(0));
                    SetState(WMPPlayState.wmppsPlaying);
                }
                else
                {
                    media = null;
                    Ctlcontrols.stop();
                }
            }
        }

        IWMPMedia IWMPControls.currentItem
        {
            get { return media; }
            set { SetMedia(value); }
        }

        double IWMPControls.currentPosition
        {
            get { return position; }
            set { position = value; }
        }

        void IWMPControls.play()
        {
            if (media == null && playlist != null && playlist.count > 0)
                SetMedia(playlist.get_Item(0));
            if (media != null)
                SetState(WMPPlayState.wmppsPlaying);
        }

        void IWMPControls.pause()
        {
            if (state == WMPPlayState.wmppsPlaying)
                SetState(WMPPlayState.wmppsPaused);
        }

        void IWMPControls.stop()
        {
            position = 0;
            SetState(WMPPlayState.wmppsStopped);
        }

        void IWMPControls.next()
        {
            Step(1);
        }

        void IWMPControls.previous()
        {
            Step(-1);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ClickEvent?.Invoke(this, new _WMPOCXEvents_ClickEvent());
        }

        /// <summary>
        /// Moves to the neighbouring item of the current playlist. Past either end it wraps round
        /// when the "loop" mode is on, else it stays.
        /// </summary>
        private void Step(int step)
        {
            int count = playlist.count;
            int index = -1;
            for (int i = 0; i < count; i++)
            {
                if (playlist.get_Item(i) == media)
                    index = i;
            }
            index += step;
            if (index < 0 || index >= count)
            {
                if (!playerSettings.loop || count == 0)
                    return;
                index = index < 0 ? count - 1 : 0;
            }
            SetMedia(playlist.get_Item(index));
        }

        private void SetMedia(IWMPMedia value)
        {
            media = value;
            position = 0;
            MediaChange?.Invoke(this, new _WMPOCXEvents_MediaChangeEvent(value));
            CurrentItemChange?.Invoke(this, new _WMPOCXEvents_CurrentItemChangeEvent());
        }

        private void SetState(WMPPlayState value)
        {
            if (state == value)
                return;
            state = value;
            PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)value));
        }
    }
}
