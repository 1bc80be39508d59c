// Stand-in for the WMPLib types of the Windows Media Player COM component, which can't be had
// here: the types that the player names, with only the members that it calls. Playlists and
// media are kept in memory; nothing is read from a file or decoded.
using System.Collections.Generic;
using System.IO;

namespace WMPLib
{
    /// <summary>
    /// Only some of the real WMPPlayState values are declared here; states such as buffering,
    /// waiting or transitioning are absent, so this stub never reports them.
    /// </summary>
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsScanReverse = 5,
        wmppsMediaEnded = 8
    }

    public enum WMPOpenState
    {
        wmposUndefined = 0,
        wmposMediaChanging = 8
    }

    public interface IWMPMedia
    {
        string name { get; }
        double duration { get; }
        string durationString { get; }
    }

    public interface IWMPMedia3 : IWMPMedia
    {
    }

    public interface IWMPPlaylist
    {
        string name { get; }
        int count { get; }
        IWMPMedia get_Item(int index);
        void appendItem(IWMPMedia media);
        void removeItem(IWMPMedia media);
        void clear();
    }

    public interface IWMPPlaylistArray
    {
        int count { get; }
        IWMPPlaylist Item(int index);
    }

    public interface IWMPPlaylistCollection
    {
        IWMPPlaylistArray getByName(string name);
        IWMPPlaylist newPlaylist(string name);
    }

    public interface IWMPControls
    {
        IWMPMedia currentItem { get; set; }
        double currentPosition { get; set; }
        void play();
        void pause();
        void stop();
        void next();
        void previous();
    }

    public interface IWMPSettings
    {
        bool mute { get; set; }
        int volume { get; set; }
        void setMode(string mode, bool on);
    }

    internal class Media : IWMPMedia3
    {
        public Media(string path)
        {
            name = Path.GetFileNameWithoutExtension(path);
        }

        public string name { get; }
        /// <summary>
        /// This stub always reports a duration of 0 and a durationString of "00:00", whereas the
        /// real media object gives the length of the opened file.
        /// </summary>
        public double duration => 0;
        public string durationString => "00:00";
    }

    internal class Playlist : IWMPPlaylist
    {
        private readonly List<IWMPMedia> items = new List<IWMPMedia>();

        public Playlist(string name)
        {
            this.name = name;
        }

        public string name { get; }
        public int count => items.Count;
        public IWMPMedia get_Item(int index) => items[index];
        public void appendItem(IWMPMedia media) => items.Add(media);
        public void removeItem(IWMPMedia media) => items.Remove(media);
        public void clear() => items.Clear();
    }

    internal class PlaylistArray : IWMPPlaylistArray
    {
        private readonly List<IWMPPlaylist> found;

        public PlaylistArray(List<IWMPPlaylist> found)
        {
            this.found = found;
        }

        public int count => found.Count;
        public IWMPPlaylist Item(int index) => found[index];
    }

    internal class PlaylistCollection : IWMPPlaylistCollection
    {
        private readonly List<IWMPPlaylist> kept = new List<IWMPPlaylist>();

        public IWMPPlaylistArray getByName(string name) => new PlaylistArray(kept.FindAll(p => p.name == name));

        public IWMPPlaylist newPlaylist(string name)
        {
            Playlist playlist = new Playlist(name);
            kept.Add(playlist);
            return playlist;
        }
    }

    internal class Settings : IWMPSettings
    {
        private readonly HashSet<string> modes = new HashSet<string>();

        public bool mute { get; set; }
        public int volume { get; set; } = 50;
        internal bool loop => modes.Contains("loop");

        public void setMode(string mode, bool on)
        {
            if (on)
                modes.Add(mode);
            else
                modes.Remove(mode);
        }
    }
}
