// Stand-in for the XNA Framework 3.1 sound (Microsoft.Xna.Framework.Audio and .Media). There is no
// sound device: sounds play nothing; songs are silent and last a few seconds. The game loop
// advances the playing song and the player stops (or repeats) when it has played out.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        public bool Play(float volume, float pitch, float pan)
        {
            return true;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
        public TimeSpan Duration { get { return TimeSpan.FromSeconds(3); } }
    }

    public enum MediaState
    {
        Stopped,
        Playing,
    }

    public static class MediaPlayer
    {
        static Song song;
        static TimeSpan position;
        static MediaState state = MediaState.Stopped;

        public static event EventHandler MediaStateChanged;

        public static bool GameHasControl { get { return true; } }
        public static float Volume { get; set; }
        public static bool IsRepeating { get; set; }
        public static MediaState State { get { return state; } }

        public static void Play(Song newSong)
        {
            song = newSong;
            position = TimeSpan.Zero;
            SetState(MediaState.Playing);
        }

        public static void Stop()
        {
            SetState(MediaState.Stopped);
        }

        /// <summary>Called by the game loop each step.</summary>
        internal static void Advance(TimeSpan elapsed)
        {
            if (state != MediaState.Playing) return;
            position += elapsed;
            if (position < song.Duration) return;
            if (IsRepeating) position = TimeSpan.Zero;
            else SetState(MediaState.Stopped);
        }

        static void SetState(MediaState newState)
        {
            if (state == newState) return;
            state = newState;
            if (MediaStateChanged != null)
                MediaStateChanged(null, EventArgs.Empty);
        }
    }
}
